// Stand-in for the studio's Common library: hands out UI objects by type.
namespace Common
{
    public interface IGettable
    {
        K Get<K>() where K : UIObject;
    }
}
