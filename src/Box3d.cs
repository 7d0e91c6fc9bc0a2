/*
 * Presents a 3D box model for a box category and runs its appear, tap and open sequence. Setup
 * looks up the category's BoxData and reuses the current model when the category is unchanged.
 * Otherwise it swaps in a fresh instance with its animator controller and an optional hidden open
 * effect, then plays Appear. SetPage must supply the UI page and Setup must run before OnTap.
 * OnTap plays Open, asks the page to open the box and shows the effect.
 */
using System;
using UnityEngine;

public class Box3d : MonoBehaviour
{
  [SerializeField]
  private GameObject tapToOpen;
  [SerializeField]
  private Transform spawnTr;
  private GameObject boxMdl;
  private UIOpenBoxPage uiPage;
  private bool isTimed;
  private GameObject fxOpen;
  private Animator anim;
  private BoxCategory category;

  public Transform SpawnStartTr
  {
    get
    {
      return this.spawnTr;
    }
  }

  public void Setup(BoxCategory category)
  {
    this.tapToOpen.SetActive(true);
    this.isTimed = category == BoxCategory.timedCommon || category == BoxCategory.timedPremium || category == BoxCategory.timedVip;
    // The database key is the enum name, so BoxCategory.timedVip looks up "timedVip".
    BoxData dataOfType = DatabaseHandler.GetDatabaseOfType<BoxDatabase>().Get<BoxData>(category.ToString());
    // Stays true when a new model must be built: either there is no model yet, or the category
    // differs from last time.
    bool flag = true;
    if ((UnityEngine.Object) this.boxMdl != (UnityEngine.Object) null)
    {
      if (this.category == category)
      {
        flag = false;
      }
      else
      {
        // Removed at once rather than at frame end, so the old model is gone before its
        // replacement is created below.
        UnityEngine.Object.DestroyImmediate((UnityEngine.Object) this.boxMdl);
      }
    }
    this.category = category;
    if (flag)
    {
      this.boxMdl = UnityEngine.Object.Instantiate<GameObject>(dataOfType.boxMdl, this.transform, false);
      this.boxMdl.transform.localPosition = Vector3.zero;
      this.boxMdl.transform.localScale = Vector3.one;
      this.boxMdl.transform.localRotation = Quaternion.identity;
      if ((UnityEngine.Object) this.fxOpen != (UnityEngine.Object) null)
      {
        UnityEngine.Object.Destroy((UnityEngine.Object) this.fxOpen);
        this.fxOpen = (GameObject) null;
      }
      if ((UnityEngine.Object) dataOfType.FxOpen != (UnityEngine.Object) null)
      {
        // Parented to the model so it sits on the box and goes away with it; it stays off until
        // OnTap.
        this.fxOpen = UnityEngine.Object.Instantiate<GameObject>(dataOfType.FxOpen, this.boxMdl.transform);
        this.fxOpen.transform.localPosition = Vector3.zero;
        this.fxOpen.transform.localRotation = Quaternion.identity;
        this.fxOpen.transform.localScale = Vector3.one;
        this.fxOpen.SetActive(false);
      }
      this.boxMdl.GetComponent<Animator>().runtimeAnimatorController = dataOfType.runtimeAnimatorController;
    }
    else if ((UnityEngine.Object) this.fxOpen != (UnityEngine.Object) null)
      this.fxOpen.SetActive(false);
    // Reactivated every time because DestroyWithEffect only hides the model, and a same-category
    // Setup reuses it.
    this.boxMdl.SetActive(true);
    this.anim = this.boxMdl.GetComponent<Animator>();
    this.anim.Play("Appear");
    this.tapToOpen.GetComponent<OnTapEvent>().SetCamera(GameManager.Instance.Elements3DRef.Cam);
    Manager<UICamera3DManager>.Instance.OnBoxAppear();
    GameAudioManager.Instance.PlaySound("menu_box_appear", false);
  }

  public void SetPage(UIOpenBoxPage page)
  {
    this.uiPage = page;
  }

  public void OnSpawn()
  {
  }

  public void DestroyWithEffect()
  {
    this.boxMdl.SetActive(false);
  }

  public void OnTap()
  {
    this.tapToOpen.SetActive(false);
    Manager<UICamera3DManager>.Instance.OnBoxOpen();
    this.anim.Play("Open");
    this.uiPage.OpenBox();
    GameAudioManager.Instance.PlaySound("menu_box_open", false);
    if (!((UnityEngine.Object) this.fxOpen != (UnityEngine.Object) null))
      return;
    this.fxOpen.SetActive(true);
    this.fxOpen.GetComponent<ParticleSystem>().Play();
  }
}
