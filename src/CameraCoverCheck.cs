/*
 * Finds the objects on one physics layer that sit between this camera and its target, overlap the
 * camera, or (optionally) lie just above the target, and tells each one when it starts and stops
 * covering. Each Update clears the IsCovering flag on every tracked CameraCoverObject and then
 * re-marks whatever the three physics checks hit. It then walks the list: marked objects get
 * OnTargetBeeinCovered, and unmarked ones get OnTargetBeeinView and leave the list. The target
 * comes from a GameCamera on the same object, fetched in Start or later in Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraCoverCheck : MonoBehaviour
{
    Camera mainCamera;
    /// <summary>
    /// Start rebuilds this from LayerMaskIndex, so a value set in the inspector is replaced; index
    /// 18 gives 1 &lt;&lt; 18 = 262144, a mask of that single layer.
    /// </summary>
    public LayerMask transparentObjLayerMask;
    [SerializeField]
    int LayerMaskIndex = 18; // Default: 18
    public Transform target;

    [Tooltip("check and hide object above the target also if dont cover the camera (tunnel)")]
    public bool ChekAboveTarget;

    /// <summary>
    /// The Contains checks keep each object in the list only once. An entry stays across frames and
    /// is dropped in Update's final pass on the first frame that no check marks it.
    /// </summary>
    public List<CameraCoverObject> objectToSetTransparent = new List<CameraCoverObject>(); // this list willl only conatain the object for the current update call!!


    private void Start()
    {
        transparentObjLayerMask = 1 << LayerMaskIndex;
        mainCamera = GetComponent<Camera>();
        GameCamera getGameCam = GetComponent<GameCamera>();
        if (getGameCam && getGameCam.TargetPlayer)
        {
            target = GetComponent<GameCamera>().TargetPlayer.transform;
        }
    }

    private void Update()
    {
        if (mainCamera == null)
        {
            return;
        }
        // Until a target exists, each frame only tries to take it from GameCamera and then
        // returns, so cover checks start on the frame after it is found.
        if (target == null)
        {
            GameCamera getGameCamera = GetComponent<GameCamera>();
            if (getGameCamera == null)
            {
                return;
            }
            if (getGameCamera.TargetPlayer != null)
            {
                target = getGameCamera.TargetPlayer.transform;
            }
            return;
        }

        // The camera-to-target distance caps the ray below, so colliders behind the target are not
        // reported.
        var distance = Vector3.Distance(target.position, this.transform.position);

        Vector3 screenPos = mainCamera.WorldToScreenPoint(target.position);
        // Projecting the target to the screen and back gives a ray from the camera through the
        // point where the target is drawn.
        Ray ray = mainCamera.ScreenPointToRay(screenPos);


        //set all the object to non covering and check it again based on the ray cast and if the raycast hit it it will stay in objectToSetTransparent
        for (int i = 0; i < objectToSetTransparent.Count; i++)
        {
            // Every tracked entry starts the frame as not covering; only the checks below can set
            // it again.
            if (objectToSetTransparent[i] != null)
                objectToSetTransparent[i].IsCovering = false;
        }

        //check objects overlapping the camera
        Collider[] overlaps = Physics.OverlapSphere(transform.position, 0.1f, transparentObjLayerMask, QueryTriggerInteraction.Collide);
        // Only the first collider found within 0.1 units of the camera is used, and trigger
        // colliders count because of QueryTriggerInteraction.Collide.
        if (overlaps.Length > 0)
        {
            if (overlaps[0] == null)
                return;
            CameraCoverObject overlapCoverOB = overlaps[0].gameObject.GetComponent<CameraCoverObject>();

            if (overlapCoverOB)
            {
                overlapCoverOB.IsCovering = true;
                if (objectToSetTransparent.Contains(overlapCoverOB) == false)
                {
                    objectToSetTransparent.Add(overlapCoverOB);
                }
            }
        }

        //check hit between camera and target
        if (Physics.Raycast(ray, out RaycastHit hitFirst, distance, transparentObjLayerMask, QueryTriggerInteraction.Collide))
        {
            if (hitFirst.collider == null)
                return;
            CameraCoverObject getCameraCoverOB = hitFirst.collider.gameObject.GetComponent<CameraCoverObject>();

            if (getCameraCoverOB)
            {
                getCameraCoverOB.IsCovering = true;
                Debug.Log(getCameraCoverOB.name + " IsCovering " + getCameraCoverOB.IsCovering);
                if (objectToSetTransparent.Contains(getCameraCoverOB) == false)
                {
                    objectToSetTransparent.Add(getCameraCoverOB);
                }
            }
        }

        //check for objects above the target. for tunnel
        if (Physics.Raycast(target.position, Vector3.up * 100, out RaycastHit hit, 10, transparentObjLayerMask, QueryTriggerInteraction.Collide) && ChekAboveTarget)
        {
            if (hit.collider == null)
                return;

            CameraCoverObject getCameraCoverOB = hit.collider.gameObject.GetComponent<CameraCoverObject>();

            if (getCameraCoverOB)
            {
                getCameraCoverOB.IsCovering = true;
                if (objectToSetTransparent.Contains(getCameraCoverOB) == false)
                {
                    objectToSetTransparent.Add(getCameraCoverOB);
                }
            }
        }


        //this part means:  if false: the object don't cover the target anymore. if true: the object still covering, but the raycast fail this time
        for (int i = objectToSetTransparent.Count - 1; i >= 0; i--)
        {
            // The loop runs backwards, so removing entry i leaves the indices of the entries still
            // to visit unchanged; null entries are skipped and stay in the list.
            CameraCoverObject obj = objectToSetTransparent[i];
            if(obj == null)
            {
                continue;
            }
            if (obj.IsCovering)
            {
                obj.OnTargetBeeinCovered();
            }
            else
            {
                obj.OnTargetBeeinView();
                objectToSetTransparent.Remove(obj);
            }
        }
    }
}
