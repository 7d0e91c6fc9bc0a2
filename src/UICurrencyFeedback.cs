/*
 * Popup that flies pooled currency icons between a screen point and the header's soft or hard
 * counter. AddCurrency and BetCurrency pick an icon count from the amount and build one
 * UICurrencyAnimationData shared with the header. They then call Spawn, which places a burst
 * effect and starts a coroutine releasing one icon per delay. Each icon comes back through
 * CurrencyArrived, which credits the header and returns the icon to its pool. The header reference
 * is taken when the popup is shown, so both entry points need the popup shown first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICurrencyFeedback : UIPopup
{
  [SerializeField]
  private GameObject FeedbackEffect;
  [SerializeField]
  private GameObject FeedbackEffectHardCurr;
  [SerializeField]
  private GameObject SoftCurrencyPrefab;
  [SerializeField]
  private GameObject HardCurrencyPrefab;
  public float SpeedMin = 2f;
  public float SpeedMax = 4f;
  public float SpeedMultiplier = 4f;
  public float PosSpreadMin = 5f;
  public float PosSpreadMax = 10f;
  [SerializeField]
  private Color CollColor = Color.white;
  [SerializeField]
  private string hardCurrSoundName = "menu_money_in";
  [SerializeField]
  private string softCurrSoundName = "menu_money_out";
  private Coroutine tweenColorCoroutine;
  private QueuePool<UICurrency> softCurrencyPool;
  private QueuePool<UICurrency> hardCurrencyPool;
  private Vector3 finalDestination;
  private bool overrideFinalDest;
  private UIHeader uiHeader;
  private int currentAnimID;
  /// <summary>
  /// Caps the icons per animation and is the size given to each pool; the count tables top out at
  /// 14, below this cap.
  /// </summary>
  private static int MaxAmount = 15;

  protected override void Awake()
  {
    // Prefabs are switched off before pooling; SpawnCurrency turns each icon on only after it is
    // placed.
    this.SoftCurrencyPrefab.SetActive(false);
    this.HardCurrencyPrefab.SetActive(false);
    this.softCurrencyPool = new QueuePool<UICurrency>(this.SoftCurrencyPrefab.GetComponent<UICurrency>(), this.transform, UICurrencyFeedback.MaxAmount);
    this.hardCurrencyPool = new QueuePool<UICurrency>(this.HardCurrencyPrefab.GetComponent<UICurrency>(), this.transform, UICurrencyFeedback.MaxAmount);
    this.FeedbackEffect.SetActive(false);
    this.FeedbackEffectHardCurr.SetActive(false);
  }

  protected override void InvokeShowStart()
  {
    base.InvokeShowStart();
    this.uiHeader = UIManager.Instance.Get<UIHeader>();
  }

  public override void PlayHideSound()
  {
  }

  public override void PlayShowSound()
  {
  }

  public override void OnBackButton()
  {
  }

  public void CollectedColor(Image image)
  {
    // Stops any earlier tween so only one color tween runs at a time.
    if (this.tweenColorCoroutine != null)
      this.StopCoroutine(this.tweenColorCoroutine);
    this.tweenColorCoroutine = this.StartCoroutine(this.TweenColor(image));
  }

  public void AddCurrency(int startTotal, int amountToAdd, UICurrency.CurrencyTypes currencyType, Vector3 startPosition)
  {
    // Each call gets a new ID, stored in its animation data.
    ++this.currentAnimID;
    int num1 = 4;
    if (currencyType == UICurrency.CurrencyTypes.Hard)
    {
      // Hard amounts of 1 to 3 get one icon per unit; amounts of 4 to 199, zero and negatives keep
      // the default 4.
      if (amountToAdd > 0 && amountToAdd <= 3)
        num1 = amountToAdd;
      else if (amountToAdd >= 200 && amountToAdd < 520)
        num1 = 4;
      else if (amountToAdd >= 520 && amountToAdd < 1100)
        num1 = 5;
      else if (amountToAdd >= 1100 && amountToAdd < 2500)
        num1 = 6;
      else if (amountToAdd >= 2500 && amountToAdd < 8000)
        num1 = 7;
      else if (amountToAdd >= 8000 && amountToAdd < 20000)
        num1 = 8;
      else if (amountToAdd >= 20000)
        num1 = 10;
    }
    else
    {
      // Soft thresholds are in thousands: anything under 20000 gets 5 icons, and 60000 falls in
      // the 55000 to 115000 band, which gets 8.
      int num2 = 1000;
      num1 = 5;
      if (amountToAdd >= 20 * num2 && amountToAdd < 55 * num2)
        num1 = 7;
      else if (amountToAdd >= 55 * num2 && amountToAdd < 115 * num2)
        num1 = 8;
      else if (amountToAdd >= 115 * num2 && amountToAdd < 260 * num2)
        num1 = 9;
      else if (amountToAdd >= 260 * num2 && amountToAdd < 800 * num2)
        num1 = 10;
      else if (amountToAdd >= 800 * num2 && amountToAdd < 20 * num2 * num2)
        num1 = 11;
      else if (amountToAdd >= 20 * num2 * num2)
        num1 = 14;
    }
    if (num1 > UICurrencyFeedback.MaxAmount)
      num1 = UICurrencyFeedback.MaxAmount;
    UICurrencyAnimationData animData = new UICurrencyAnimationData();
    animData.AnimationID = this.currentAnimID;
    animData.AnimCurrencyType = currencyType;
    animData.TotalBeforeAdding = (ulong) startTotal;
    animData.AmountToAdd = (ulong) amountToAdd;
    animData.CurrentTotalDuringAnim = animData.TotalBeforeAdding;
    animData.CurrencyObjectsNumber = num1;
    // Each icon's integer share: 60000 soft over 8 icons is 7500 each, while 7 hard over 4 icons
    // is 1 each with 3 left over. The count is at least 1 here, so the division is always defined.
    animData.PartialToAdd = amountToAdd / animData.CurrencyObjectsNumber;
    Vector3 endPosition = currencyType == UICurrency.CurrencyTypes.Hard ? this.uiHeader.GetHardCurrencyPosition() : this.uiHeader.GetSoftCurrencyPosition();
    // The header receives the data before any icon can arrive and report against it.
    this.uiHeader.SetupCurrencyAnim(currencyType, animData);
    this.Spawn(animData, currencyType, startPosition, endPosition, 0.05f, num1);
  }

  /// <summary>
  /// Mirror of AddCurrency: icons fly from the header counter to endPosition, and the amount is
  /// kept in the AmountToAdd field. The soft table sits lower, and amounts under 20000 keep 4
  /// icons.
  /// </summary>
  public void BetCurrency(int startTotal, int amountToRemove, UICurrency.CurrencyTypes currencyType, Vector3 endPosition)
  {
    ++this.currentAnimID;
    int num1 = 4;
    if (currencyType == UICurrency.CurrencyTypes.Hard)
    {
      // Unlike AddCurrency there is no per-unit case, so every hard amount under 200 gets 4 icons.
      if (amountToRemove >= 200 && amountToRemove < 520)
        num1 = 4;
      else if (amountToRemove >= 520 && amountToRemove < 1100)
        num1 = 5;
      else if (amountToRemove >= 1100 && amountToRemove < 2500)
        num1 = 6;
      else if (amountToRemove >= 2500 && amountToRemove < 8000)
        num1 = 7;
      else if (amountToRemove >= 8000 && amountToRemove < 20000)
        num1 = 8;
      else if (amountToRemove >= 20000)
        num1 = 10;
    }
    else
    {
      int num2 = 1000;
      if (amountToRemove >= 20 * num2 && amountToRemove < 55 * num2)
        num1 = 5;
      else if (amountToRemove >= 55 * num2 && amountToRemove < 115 * num2)
        num1 = 6;
      else if (amountToRemove >= 115 * num2 && amountToRemove < 260 * num2)
        num1 = 7;
      else if (amountToRemove >= 260 * num2 && amountToRemove < 800 * num2)
        num1 = 8;
      else if (amountToRemove >= 800 * num2 && amountToRemove < 20 * num2 * num2)
        num1 = 9;
      else if (amountToRemove >= 20 * num2 * num2)
        num1 = 12;
    }
    if (num1 > UICurrencyFeedback.MaxAmount)
      num1 = UICurrencyFeedback.MaxAmount;
    UICurrencyAnimationData animData = new UICurrencyAnimationData();
    animData.AnimationID = this.currentAnimID;
    animData.AnimCurrencyType = currencyType;
    animData.TotalBeforeAdding = (ulong) startTotal;
    animData.AmountToAdd = (ulong) amountToRemove;
    animData.CurrentTotalDuringAnim = animData.TotalBeforeAdding;
    animData.CurrencyObjectsNumber = num1;
    animData.PartialToAdd = amountToRemove / animData.CurrencyObjectsNumber;
    Vector3 startPosition = currencyType == UICurrency.CurrencyTypes.Hard ? this.uiHeader.GetHardCurrencyPosition() : this.uiHeader.GetSoftCurrencyPosition();
    this.uiHeader.SetupCurrencyAnim(currencyType, animData);
    this.Spawn(animData, currencyType, startPosition, endPosition, 0.05f, num1);
  }

  public void Spawn(UICurrencyAnimationData animData, UICurrency.CurrencyTypes type, Vector3 spawnPos, Vector3 EndPos, float delayBetweenSpawn, int iObjectsCount)
  {
    // finalDestination and overrideFinalDest are single fields read by every later SpawnCurrency.
    // A new call therefore redirects icons still spawning from an earlier one, and the flag, once
    // set here and never cleared, also applies to the overload below.
    this.finalDestination = EndPos;
    this.overrideFinalDest = true;
    this.FeedbackEffect.SetActive(false);
    this.FeedbackEffectHardCurr.SetActive(false);
    if (type == UICurrency.CurrencyTypes.Hard)
    {
      this.FeedbackEffectHardCurr.SetActive(true);
      this.FeedbackEffectHardCurr.transform.position = spawnPos;
    }
    else
    {
      this.FeedbackEffect.SetActive(true);
      this.FeedbackEffect.transform.position = spawnPos;
    }
    this.SpawnSound(type);
    this.StartCoroutine(this.SpawnDelayed(animData, type, spawnPos, delayBetweenSpawn, iObjectsCount));
  }

  public void Spawn(UICurrencyAnimationData animData, UICurrency.CurrencyTypes type, Vector3 spawnPos, float delayBetweenSpawn, int iObjectsCount)
  {
    if (type == UICurrency.CurrencyTypes.Hard)
    {
      // Toggled off and then on so the effect's enable-time behaviour runs again, even when it is
      // already active.
      this.FeedbackEffectHardCurr.SetActive(false);
      this.FeedbackEffectHardCurr.SetActive(true);
      this.FeedbackEffectHardCurr.transform.position = spawnPos;
    }
    else
    {
      this.FeedbackEffect.SetActive(false);
      this.FeedbackEffect.SetActive(true);
      this.FeedbackEffect.transform.position = spawnPos;
    }
    this.SpawnSound(type);
    this.StartCoroutine(this.SpawnDelayed(animData, type, spawnPos, delayBetweenSpawn, iObjectsCount));
  }

  public void StopFeedbackAnimation()
  {
    // Halts the spawn and color coroutines, returns every icon to both pools and hides the popup.
    this.StopAllCoroutines();
    this.hardCurrencyPool.ReleaseAllItems();
    this.softCurrencyPool.ReleaseAllItems();
    UIManager.Instance.Hide<UICurrencyFeedback>();
  }

  public void CurrencyArrived(UICurrency uiCurr)
  {
    // Credits the icon's animation data to the header and returns the icon to the pool matching
    // its type.
    if (uiCurr.IsHardCurrency())
    {
      UIManager.Instance.Get<UIHeader>().AddHardCurrencyOnArrive(uiCurr.AnimationData);
      this.hardCurrencyPool.ReleaseItem(uiCurr);
    }
    else
    {
      UIManager.Instance.Get<UIHeader>().AddSoftCurrencyOnArrive(uiCurr.AnimationData);
      this.softCurrencyPool.ReleaseItem(uiCurr);
    }
  }

  private IEnumerator TweenColor(Image image)
  {
    yield return (object) new WaitForSeconds(0.76f);
    while (image.color != this.CollColor)
    {
      if ((Object) image == (Object) null)
        yield break;
      // After the 0.76 s delay, each frame closes 5.5 × deltaTime of the remaining gap, about 9%
      // at 60 fps; the loop ends only when the color equals CollColor exactly.
      image.color = Color.LerpUnclamped(image.color, this.CollColor, Time.deltaTime * 5.5f);
      yield return (object) new WaitForEndOfFrame();
    }
  }

  private IEnumerator SpawnDelayed(UICurrencyAnimationData animData, UICurrency.CurrencyTypes type, Vector3 spawnPos, float delayBetweenSpawn, int iObjectsCount)
  {
    // One icon per delay: with the 0.05 s delay used here, 8 icons are all out within about 0.35
    // s.
    for (int i = 0; i < iObjectsCount; ++i)
    {
      this.SpawnCurrency(spawnPos, type, animData);
      yield return (object) new WaitForSeconds(delayBetweenSpawn);
    }
  }

  private void SpawnSound(UICurrency.CurrencyTypes type)
  {
  }

  private void SpawnCurrency(Vector3 spawnPos, UICurrency.CurrencyTypes type, UICurrencyAnimationData animationData)
  {
    // Every icon is placed at z = -0.5, whatever z the caller passed.
    spawnPos.z = -0.5f;
    UICurrency objFromPool = (UICurrency) null;
    if (type == UICurrency.CurrencyTypes.Hard)
    {
      objFromPool = this.hardCurrencyPool.GetItemFromPool();
      objFromPool.Setup(UICurrency.CurrencyTypes.Hard, this, spawnPos, animationData);
    }
    else
    {
      objFromPool = this.softCurrencyPool.GetItemFromPool();
      objFromPool.Setup(UICurrency.CurrencyTypes.Soft, this, spawnPos, animationData);
    }
    // When the flag is set, the stored destination overwrites the icon's destination field after
    // Setup.
    if (this.overrideFinalDest)
      objFromPool.destination = this.finalDestination;
    objFromPool.transform.position = spawnPos;
    // A radius per axis is drawn from PosSpreadMin to PosSpreadMax, then the offset is uniform
    // within ± that radius. With radius 7, x lands anywhere in -7 to 7, including inside
    // PosSpreadMin.
    float num1 = Random.Range(this.PosSpreadMin, this.PosSpreadMax);
    float num2 = Random.Range(this.PosSpreadMin, this.PosSpreadMax);
    Vector3 vector3 = new Vector3(Random.Range(-num1, num1), Random.Range(-num2, num2), 0.0f);
    objFromPool.transform.position += vector3;
    // Activated last, after destination and position are set.
    objFromPool.gameObject.SetActive(true);
  }
}
