// Stand-in for the UnityEngine.Networking namespace (Unity engine), which the game imports and uses none of.
namespace UnityEngine.Networking
{
    static class NamespaceHolder
    {
    }
}
