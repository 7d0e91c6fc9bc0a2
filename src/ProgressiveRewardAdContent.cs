/*
 * Drives one slot of a progressive reward strip. Setup puts the slot in Idle, Disabled or
 * Collected by comparing its 0-based index with the 1-based current prize position, and fills in
 * the prize label and icon. Animate starts either the Disabled-to-Idle or the Idle-to-Collected
 * animation. Update then polls the animator's base layer each frame until the target state is
 * reached, fading the greyscale materials on the way. Collecting pays currency prizes at the start
 * of the animation; at its end it opens a box for bag prizes and tells the free-coins popup it may
 * continue. Setup must run before Animate, because the prize item and the popup reference come
 * from it.
 */
using System.Collections.Generic;
using golf;
using UnityEngine;
using UnityEngine.UI;

public class ProgressiveRewardAdContent : MonoBehaviour
{
    /// <summary>
    /// Setup makes the currently offered prize Idle, a prize before it Collected, and a prize after
    /// it Disabled.
    /// </summary>
    public enum State
    {
        Idle,
        Collected,
        Disabled
    }

    /// <summary>
    /// Stop means no animation is being watched; the other values tell Update which animator state
    /// ends the running transition.
    /// </summary>
    public enum AnimatedTransition
    {
        Stop,
        IdleToCollected,
        DisabledToIdle
    }

    public Text LogoNumber;
    public Image PrizeIcon;
    public Text AmountText;
    public Text DescriptionText;
    public Image[] GrayScaleMatsImages;
    public Text CollectText;
    public Text FreeText;
    public Text CollectedText;
    public GameObject shineEffect;
    public Animator animator;
    public ParticleSystem collectFxPrefab;
    public GameObject collectFxPlaceholder;
    public ParticleSystem resetFxPrefab;
    public GameObject resetFxPlaceholder;

    /// <summary>
    /// Set by SetItemData and read by both collect feedback methods, so those methods need Setup to
    /// have run first.
    /// </summary>
    private item_won myPrizeItem = null;

    private State currentState = State.Idle;
    private AnimatedTransition currentTransition = AnimatedTransition.Stop;
    private float transitionStartTime = -1f;
    /// <summary>
    /// Per-instance copies of the GrayScaleMatsImages materials, created on the first
    /// SetGreyscaleLevel call and destroyed in Destroy.
    /// </summary>
    private Material[] grayScaleMats;
    private ParticleSystem collectFxParticleSystem;
    private ParticleSystem resetFxParticleSystem;

    private UIFreeCoinsPopup freeCoinsPopupRef;

    /// <summary>
    /// Items from the last Animate call, handed to the box manager when a bag prize finishes
    /// collecting.
    /// </summary>
    private List<item_won> wonItems;

    public void Setup(int prizePosition, int positionIdx, item_won thisItemData, int thisPrizeTypeOccurrence, bool showResetParticles = false)
    {
        freeCoinsPopupRef = UIManager.Instance.Get<UIFreeCoinsPopup>();

        // prizePosition is 1-based and positionIdx is 0-based. With prizePosition 3, index 2
        // becomes Idle, index 4 becomes Disabled and index 0 becomes Collected.
        if (prizePosition - 1 == positionIdx)
        {
            SetState(State.Idle);
        }
        else if (prizePosition - 1 < positionIdx)
        {
            SetState(State.Disabled);
        }
        else
        {
            SetState(State.Collected);
        }

        SetItemData(positionIdx, thisItemData, thisPrizeTypeOccurrence);

        // Reset particles are parented to their placeholder and zeroed locally, so they play at
        // the placeholder's position.
        if (showResetParticles && resetFxPrefab != null)
        {
            //Add FX
            resetFxParticleSystem = Instantiate(resetFxPrefab, resetFxPlaceholder.transform);
            resetFxParticleSystem.transform.localPosition = Vector3.zero;
            resetFxParticleSystem.transform.localRotation = Quaternion.identity;
        }
    }

    public State GetCurrentState()
    {
        return currentState;
    }

    public void Animate(int prizePosition, int positionIdx, List<item_won> wonItems)
    {
        // Stored even when no transition starts, so CollectFeedbackEnd always sees the latest
        // list.
        this.wonItems = wonItems;

        // Only two moves are animated: the slot that just became current goes from Disabled to
        // Idle, and the slot just passed goes from Idle to Collected. Every other combination
        // leaves the slot as it is.
        if (currentState == State.Disabled && prizePosition - 1 == positionIdx)
        {
            animator.Play("Enabling");
            currentTransition = AnimatedTransition.DisabledToIdle;
            transitionStartTime = TimeManager.time;
        }

        else if (currentState == State.Idle && prizePosition - 1 > positionIdx)
        {
            animator.Play("Collecting");
            if (shineEffect != null)
            {
                shineEffect.SetActive(false);
            }
            currentTransition = AnimatedTransition.IdleToCollected;
            // Currency is paid here, at the start of the animation, not when Update sees the
            // animation finish.
            CollectFeedbackStart();
            transitionStartTime = TimeManager.time;
        }
    }

    /// <summary>
    /// Only the spawned effects and material copies are destroyed, not this component's GameObject.
    /// </summary>
    public void Destroy()
    {
        // Destroy with an argument resolves to UnityEngine.Object.Destroy, not to this
        // parameterless method.
        if (collectFxParticleSystem != null)
        {
            Destroy(collectFxParticleSystem.gameObject);
        }

        if (resetFxParticleSystem != null)
        {
            Destroy(resetFxParticleSystem.gameObject);
        }

        if (grayScaleMats != null)
        {
            // The clones belong to this component, so they are destroyed here; the images'
            // original materials are not touched.
            for (int idx = 0; idx < grayScaleMats.Length; ++idx)
            {
                Destroy(grayScaleMats[idx]);
            }
        }
    }

    void CollectFeedbackStart()
    {
        GameAudioManager.Instance.PlaySound("menu_button_collect");

        // The collect effect is created once and replayed on later collects.
        if (collectFxParticleSystem == null)
        {
            collectFxParticleSystem = Instantiate(collectFxPrefab, collectFxPlaceholder.transform);
            collectFxParticleSystem.transform.localPosition = Vector3.zero;
            collectFxParticleSystem.transform.localRotation = Quaternion.identity;
        }
        collectFxParticleSystem.Play();

        if (ProductIdsMapper.ProductIsHardCurrency(myPrizeItem.items_id) || ProductIdsMapper.ProductIsSoftCurrency(myPrizeItem.items_id))
        {
            // The balance is read before adding, so the feedback can count up from the old value.
            // It is cast to int for AddCurrency.
            if (ProductIdsMapper.ProductIsHardCurrency(myPrizeItem.items_id))
            {
                ulong currBucks = PlayerData.Instance.CurrenciesData.HardCurrency;
                UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency((int)currBucks, myPrizeItem.quantity, UICurrency.CurrencyTypes.Hard, collectFxPlaceholder.transform.position);
                PlayerData.Instance.CurrenciesData.AddHardCurrency(myPrizeItem.quantity);
            }
            else
            {
                ulong currBucks = PlayerData.Instance.CurrenciesData.SoftCurrency;
                UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency((int)currBucks, myPrizeItem.quantity, UICurrency.CurrencyTypes.Soft, collectFxPlaceholder.transform.position);
                PlayerData.Instance.CurrenciesData.AddSoftCurrency(myPrizeItem.quantity);
            }

            // DontRequireReceiver lets the broadcast pass over UI objects that have no
            // UpdateInterface method.
            UIManager.Instance.BroadcastMessage("UpdateInterface", SendMessageOptions.DontRequireReceiver);
        }
    }
    void CollectFeedbackEnd()
    {
        // Only bag prizes with a non-empty wonItems list open a box; currency prizes were already
        // paid in CollectFeedbackStart.
        if (ProductIdsMapper.ProductIsTimedBag(myPrizeItem.items_id) || ProductIdsMapper.ProductIsBag(myPrizeItem.items_id))
        {
            if (wonItems != null && wonItems.Count > 0)
            {
                UIManager.Instance.Hide<UIFreeCoinsPopup>();
                Manager<BoxesManager>.Instance.OpenBox(BoxCategory.timedCommon, UIOpenBoxPage.FromPrizeSituation.ProgressiveReward);
                Manager<BoxesManager>.Instance.OnProgressiveChestResponse(wonItems);
            }
        }

        // Tells the UIFreeCoinsPopup it can do the transition
        freeCoinsPopupRef.OnProgressiveRewardCollectAnimationEnded();
    }

    void Update()
    {
        // Transitions finish by polling layer 0 of the animator each frame until the named target
        // state is current.
        if (currentTransition == AnimatedTransition.IdleToCollected)
        {
            AnimatorStateInfo collectedStateInfo = animator.GetCurrentAnimatorStateInfo(0);
            if (collectedStateInfo.IsName("Collected"))
            {
                currentState = State.Collected;
                // Stop is set before CollectFeedbackEnd, so this branch runs only once per
                // collect.
                currentTransition = AnimatedTransition.Stop;

                CollectFeedbackEnd();
            }
        }
        else if (currentTransition == AnimatedTransition.DisabledToIdle)
        {
            AnimatorStateInfo enablingStateInfo = animator.GetCurrentAnimatorStateInfo(0);
            if (enablingStateInfo.IsName("Idle"))
            {
                currentState = State.Idle;
                if (shineEffect != null)
                {
                    shineEffect.SetActive(true);
                }
                currentTransition = AnimatedTransition.Stop;
                // Greyscale is snapped to 0 here, so no fade remainder from the last Enabling
                // frame is left.
                SetGreyscaleLevel(0f);
            }
            else if (enablingStateInfo.IsName("Enabling"))
            {
                // The level fades from 1 toward 0 as the Enabling clip plays: at normalizedTime
                // 0.25 the level is 0.75.
                SetGreyscaleLevel(1f - enablingStateInfo.normalizedTime);
            }
        }
    }

    public void Signal_OnCollectRelease()
    {
        // Presses are ignored unless this slot is the current one and no animation is running.
        if (currentState != State.Idle || currentTransition != AnimatedTransition.Stop)
        {
            return;
        }

        GameAudioManager.Instance.PlaySound("collect_coins");
        // The claim itself is handed to the popup; this slot's state is not changed here.
        freeCoinsPopupRef.CollectProgressiveReward();

    }


    void SetState(State state)
    {
        // Jumps straight to the state's animator clip, greyscale level and shine visibility, with
        // no transition.
        currentState = state;

        switch (currentState)
        {
            case State.Idle:
                {
                    animator.Play("Idle");
                    SetGreyscaleLevel(0f);
                    if (shineEffect != null)
                    {
                        shineEffect.SetActive(true);
                    }
                }
                break;

            case State.Disabled:
                {
                    animator.Play("Disabled");
                    SetGreyscaleLevel(1f);
                    if (shineEffect != null)
                    {
                        shineEffect.SetActive(false);
                    }
                }
                break;

            case State.Collected:
                {
                    animator.Play("Collected");
                    SetGreyscaleLevel(0f);
                    if (shineEffect != null)
                    {
                        shineEffect.SetActive(false);
                    }
                }
                break;

            default:
                break;
        }

        // Any transition that Update was waiting on is cancelled.
        currentTransition = AnimatedTransition.Stop;
    }

    void SetItemData(int positionIdx, item_won thisItemData, int thisPrizeTypeOccurrence)
    {
        myPrizeItem = thisItemData;

        // The shown number is 1-based: index 0 reads 1.
        LogoNumber.text = (positionIdx + 1).ToString();
        AmountText.text = "x" + myPrizeItem.quantity.ToString();

        CollectText.text = LocalizationManager.Instance.GetLocaleString("video_ads_progressive_btn_title");
        FreeText.text = LocalizationManager.Instance.GetLocaleString("ads_career_bt_confirm");
        CollectedText.text = LocalizationManager.Instance.GetLocaleString("video_ads_progressive_btn_collected");

        if (ProductIdsMapper.ProductIsHardCurrency(myPrizeItem.items_id))
        {
            // The occurrence is shifted to 1-based and clamped at 0. Occurrence 0 looks up
            // sp_HardCurrency_1 and occurrence 2 looks up sp_HardCurrency_3. When that sprite is
            // missing, the _1 sprite is used instead.
            int occurence = System.Math.Max(thisPrizeTypeOccurrence + 1, 0);
            Sprite s = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_HardCurrency_" + occurence);

            if (s != null)
            {
                PrizeIcon.sprite = s;
            }
            else
            {
                PrizeIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_HardCurrency_" + 1);
            }

            PrizeIcon.rectTransform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        else if (ProductIdsMapper.ProductIsSoftCurrency(myPrizeItem.items_id))
        {
            // Same lookup and _1 fallback as the hard-currency branch.
            int occurence = System.Math.Max(thisPrizeTypeOccurrence + 1, 0);
            Sprite s = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_SoftCurrency_" + occurence);

            if (s != null)
            {
                PrizeIcon.sprite = s;
            }
            else
            {
                PrizeIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_SoftCurrency_" + 1);
            }

            PrizeIcon.rectTransform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        else
        {
            // Every prize that is not currency shows the box sprite at full scale.
            Sprite s = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_BoxTimedCommon");
            PrizeIcon.sprite = s;

            PrizeIcon.rectTransform.localScale = Vector3.one;
        }
    }

    void SetGreyscaleLevel(float level)
    {
        // Initial state for greyscale mats
        if (grayScaleMats == null)
        {
            // Each image gets its own material copy, so setting _EffectAmount does not change a
            // material shared with other images.
            grayScaleMats = new Material[GrayScaleMatsImages.Length];
            for(int idx = 0; idx < GrayScaleMatsImages.Length; ++idx)
            {
                Material newMat = Instantiate(GrayScaleMatsImages[idx].material);
                GrayScaleMatsImages[idx].material = newMat;
                grayScaleMats[idx] = newMat;
            }
        }

        int matsCount = grayScaleMats.Length;
        for(int idx = 0; idx < matsCount; ++idx)
        {
            // SetState passes 1 for Disabled and 0 for Idle and Collected; Update passes values in
            // between during Enabling.
            grayScaleMats[idx].SetFloat("_EffectAmount", level);
        }
    }
}
