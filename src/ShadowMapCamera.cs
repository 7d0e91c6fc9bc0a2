/*
 * Sets up an orthographic camera that renders only caster layers, through a replacement shader,
 * against a white background. It pairs this with an orthographic projector whose ignored layers
 * are set from the receiver and caster masks. Each late update it either aligns with the
 * directional light above the receiver or applies a fixed local pose. It then publishes a global
 * shadow color derived from strength.
 */
using UnityEngine;

[RequireComponent( typeof(Camera))]
[RequireComponent( typeof(Projector))]

public class ShadowMapCamera : MonoBehaviour {

    public LayerMask casters;
    public LayerMask receivers;
    public Light dirLight;
    public Shader shadow;


    protected Camera cam;
    protected Projector projector;
    protected int frameCount;

    protected Renderer[] castersList;

    public Transform receiverPosition;


    // we should make our light direction and position to be same as directional light
    public bool UseLigtPosition = false;

    [Range(0,1)]
    public float strength = 0.5f;

    public float extraSpace = 1.0f;


    public Vector3 ProjecotrfixedRotation = new Vector3(128.714f,136.833f,0f);
    public Vector3 ProjecotrFixedPosition = new Vector3(1.711489f, 2.871134f, -1.824684f);

    void Awake()
    {
        if (StageManager.Instance)
        {
            // The hole-loaded callback is subscribed only if StageManager exists when Awake runs.
            StageManager.Instance.AllHolesLoaded += allHoleLoaded;
        }

        cam = gameObject.GetComponent<Camera>();
        cam.cullingMask = casters;
        cam.clearFlags = CameraClearFlags.SolidColor;
        cam.backgroundColor = Color.white;
        cam.orthographic = true;

        projector = gameObject.GetComponent<Projector>();
        // The projector ignores every layer that is not a receiver, and also every caster layer
        // even if it is a receiver, so shadows do not land on their casters.
        projector.ignoreLayers = ~receivers | casters;
        projector.orthographic = true;

        frameCount = 0;

    }

    void OnEnable()
    {
        cam.SetReplacementShader(shadow, "RenderType");
    }

    public void allHoleLoaded(bool success)
    {
        if (!success)
        {
            return;
        }

        if (EnvData.CurrentEnvData)
        {
            // After all holes load, the environment's main light replaces any light already
            // assigned.
            dirLight = EnvData.CurrentEnvData.MainLight;
        }
    }

    void LateUpdate()
    {
        if (GameManager.Instance == null)
        {
            return;
        }

        if (GameManager.Instance.ThePlayer.CurrentHole == null)
        {
            return;
        }

        if (dirLight == null)
        {
            // With no light yet, the current hole's light is used as a fallback.
            dirLight = GameManager.Instance.ThePlayer.CurrentHole.DirLight;
        }

        if (dirLight == null)
        {
            return;
        }

        Transform dirTransform = dirLight.transform;

        if (UseLigtPosition)
        {
            transform.rotation = dirTransform.rotation;
            // The camera sits at the receiver, moved along its new forward axis by extraSpace.
            transform.position = receiverPosition.position + transform.forward * extraSpace;
        }
        else
        {
            // fixed shadow, i think since the level layout is related
            transform.localEulerAngles = ProjecotrfixedRotation;
            transform.localPosition = ProjecotrFixedPosition;
        }

        // Color multiplication scales alpha too: strength 0.5 gives (0.5, 0.5, 0.5, 0.5), and
        // strength 1 gives fully transparent black.
        Shader.SetGlobalColor("_ShadowColor", Color.white * (1 - strength));
    }
}
