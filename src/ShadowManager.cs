/*
 * Uses a projector shadow for the local player and a blob shadow for every other ball. In the
 * non-dynamic mode, it switches off real-time shadows on the first light it finds. For non-player
 * balls, it also keeps the blob on the ground beneath the ball by raycasting each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShadowManager : MonoBehaviour
{
    public GameObject ShadowProjectorGO;
    public Projector ShadowProjector;

    public GameObject ShadowBlobGO;

    public List<Projector> blobShadowList;

    public int cullingDistance = 5;

    public float offset = 0.01f;

    public bool IsDynamicShadow;
    public LayerMask shadowRayLayermask;

    private bool isPlayer;
    private GolfPlayer player;
    private Light currentEnvLight;
    private void Awake()
    {
        player = GetComponentInParent<GolfPlayer>();
    }
    // Use this for initialization
    void Start()
    {
        isPlayer = player.IsPlayer();

        if (isPlayer)
        {
            ShadowProjectorGO.SetActive(true);
            ShadowBlobGO.SetActive(false);
        }
        else
        {
            ShadowBlobGO.SetActive(true);
            ShadowProjectorGO.SetActive(false);
        }
    }

    private void Update()
    {
        if (GameManager.Instance == null)
        {
            return;
        }

        if (!IsDynamicShadow)
        {
            if (currentEnvLight == null)
            {
                // The search repeats each frame until a light exists; its shadows are then
                // switched off once.
                currentEnvLight = GameObject.FindObjectOfType<Light>();


                if (currentEnvLight == null)
                {
                    return;
                }

                // first, deactivate the real light
                currentEnvLight.shadows = LightShadows.None;
            }

            if (isPlayer)
            {
                // The player's projector is hidden while the ball is in the hole.
                ShadowProjectorGO.SetActive(!player.IsInHole);
            }

            RaycastHit hit;
            if (!isPlayer)
            {
                // The ray goes 100 units down, ignores triggers and only hits shadowRayLayermask.
                // The hit point is lifted by offset so the blob sits just above the surface. With
                // no hit, the blob keeps its last position.
                if(Physics.Raycast(transform.position, Vector3.down, out hit, 100f, shadowRayLayermask, QueryTriggerInteraction.Ignore))
                {
                    Vector3 localPoint = transform.InverseTransformPoint(hit.point);
                    ShadowBlobGO.transform.localPosition = localPoint + Vector3.up * offset;
                }
            }
        }
        else
        {
            // do nothing, since we are on the 'real' shadow mode
        }
    }

    /// <summary>
    /// Enable and Disable toggle the whole object together with the projector child.
    /// </summary>
    public void Enable()
    {
        gameObject.SetActive(true);
        ShadowProjectorGO.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
        ShadowProjectorGO.SetActive(false);
    }
}
