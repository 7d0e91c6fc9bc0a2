// Stand-in for the studio's Common library: the draw-order offset of a UI object.
public interface IOffset
{
    OffsetType BaseOffset { get; }

    int Offset { get; set; }
}
