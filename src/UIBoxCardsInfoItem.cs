/*
 * Shows the cards a box gives for its VIP or premium tier, with a count label and a localized
 * description. Setup fills placeholder slots with card prefab instances and keeps them in a list,
 * and DestroyCards destroys and empties that list. Setup starts a new list, so DestroyCards must
 * run before a second Setup if the earlier cards are to be removed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIBoxCardsInfoItem : MonoBehaviour
{
    public static Color[] cardColors = { new Color(0f, 0f, 0f, 0f), new Color(142f / 255f, 224f / 255f, 254f / 255f), new Color(253f / 255f, 220f / 255f, 0f) };
    public UICardItem cardItemPrefab;

    public List<Transform> cardsPlaceHolders;

    public Text tfAmount;

    public Text tfDesc;

    private List<UICardItem> cards;

    public void Setup(BoxConfig data, bool vip)
    {
        cards = new List<UICardItem>();
        int amountCards = vip ? data.VipCards : data.PremiumCards;
        for (int i = 0; i < cardsPlaceHolders.Count; i++)
        {
            // Only the first amountCards slots get a card. For example, 3 cards in 5 slots fill
            // slots 0 to 2, and a count above the slot total fills every slot.
            if (i < amountCards)
            {
                UICardItem cardInstance = Instantiate(cardItemPrefab, cardsPlaceHolders[i]);
                cardInstance.transform.localPosition = Vector3.zero;
                if (vip)
                {
                    cardInstance.SetVipEffect();
                }
                else {
                    cardInstance.SetPremiumEffect();
                }
                cardInstance.SetAllParticles(false);
                cards.Add(cardInstance);
            }
        }
        tfAmount.text = "x" + amountCards;
        // The key comes from tier and count. A VIP box with 1 card gives card_vip_singular, and a
        // premium box with 3 cards gives card_premium_plural.
        string toLocalize = "card_" + (vip ? "vip_" : "premium_") + (amountCards == 1 ? "singular" : "plural");
        tfDesc.text = LocalizationManager.Instance.GetLocaleString(toLocalize);
    }

    public void DestroyCards()
    {
        if (cards == null)
        {
            return;
        }
        for (int i = 0; i < cards.Count; i++)
        {
            Destroy(cards[i].gameObject);
            cards[i] = null;
        }
        cards.Clear();
    }
}
