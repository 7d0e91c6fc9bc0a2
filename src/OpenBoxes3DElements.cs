/*
 * Scene references for the 3D box and card placement transforms.
 */
using UnityEngine;

public class OpenBoxes3DElements : MonoBehaviour
{
  public Box3d Box3DRef;
  public Transform CardsPositions;
  public Transform CardsRoot;
}
