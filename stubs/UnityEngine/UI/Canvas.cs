// Stand-in for UnityEngine.Canvas and CanvasGroup (Unity engine): state only.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
        public bool interactable { get; set; } = true;
    }
}
