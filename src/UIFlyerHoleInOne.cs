/// <summary>
/// "Hole in one" banner: the local player holed the first shot.
/// </summary>
public class UIFlyerHoleInOne : UIFlyer
{
}
