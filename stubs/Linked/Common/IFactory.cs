// Stand-in for the studio's Common library: marks a maker of UI objects (see IGettable).
namespace Common
{
    public interface IFactory
    {
    }
}
