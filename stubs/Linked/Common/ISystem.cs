// Stand-in for the studio's Common library: marks a system of UI objects.
namespace Common
{
    public interface ISystem
    {
    }
}
