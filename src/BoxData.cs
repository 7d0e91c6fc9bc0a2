using UnityEngine;

/// <summary>
/// How a box category looks: the 3D model, its open effect and animator, and the slot icon.
/// </summary>
public class BoxData : ScriptableObject
{
    public GameObject boxMdl;
    public GameObject FxOpen;
    public RuntimeAnimatorController runtimeAnimatorController;
    public Sprite icon;
}
