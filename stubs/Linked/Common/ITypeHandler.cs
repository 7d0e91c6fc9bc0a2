// Stand-in for the studio's Common library: tells whether a system handles a UI type.
namespace Common
{
    public interface ITypeHandler
    {
        bool HandlesTypeOf<K>() where K : UIObject;
    }
}
