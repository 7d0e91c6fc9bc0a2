/*
 * Shows one slot in the matchmaking list. The slot displays either a found player, with nickname,
 * avatar and colors that mark the local player, or a searching placeholder with a spinning icon.
 * Setup picks the layout and records the slot's user id. UpdateSprite and PlayEnterAnim let the
 * caller fill in the avatar and replay the entry animation later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMatchmakingInfo : MonoBehaviour
{
    [SerializeField]
    private Animation enteringAnim = null;

    [SerializeField]
    private Text tfNumber = null;

    [SerializeField]
    private Text tfNickname = null;

    [SerializeField]
    private Text tfSearching = null;

    [SerializeField]
    private GameObject PlayerFoundGo = null;

    [SerializeField]
    private GameObject PlayerNotYetFoundGo = null;

    [SerializeField]
    private GameObject LoadingIcon = null;

    [SerializeField]
    private Image AvatarImage = null;

    [SerializeField]
    private Image AvatarFrame = null;

    [SerializeField]
    private List<Graphic> ThePlayerColoredParts = null;

    [SerializeField]
    private Color ThePlayerColor = Color.green;

    [SerializeField]
    private Color OtherPlayersColor = Color.white;

    private string userId;
    public string UserID
    {
        get
        {
            return userId;
        }
    }

    /// <summary>
    /// iPos is zero-based and shown one-based, so slot 0 reads "1". userId defaults to empty for
    /// slots without a player yet.
    /// </summary>
    public void Setup(int iPos, string strName, bool hasFoundPlayer, string userId = "", bool bIsYou = false)
    {
        tfNumber.text = (iPos + 1).ToString();
        this.userId = userId;
        if (hasFoundPlayer)
        {
            PlayerFoundGo.SetActive(true);
            PlayerNotYetFoundGo.SetActive(false);

            foreach (Graphic coloredPart in ThePlayerColoredParts)
            {
                // Only the local player's slot gets the highlight color; all others get the shared
                // color.
                coloredPart.color = bIsYou ? ThePlayerColor : OtherPlayersColor;
            }

            tfNickname.text = strName;
        }
        else
        {
            PlayerFoundGo.SetActive(false);
            PlayerNotYetFoundGo.SetActive(true);
            // When no player has been found, strName becomes the searching text, not a nickname.
            tfSearching.text = strName;
        }
    }

    public void UpdateSprite(Sprite sprite)
    {
        AvatarImage.sprite = sprite;
    }

    public void PlayEnterAnim()
    {
        // Rewinding before Play restarts the clip from its first frame even if it is already
        // playing.
        GameUtils.Reset(enteringAnim);
        enteringAnim.Rewind();
        enteringAnim.Play();
    }

    private void Update()
    {
        if (LoadingIcon.activeInHierarchy)
        {
            // Rotates by -180 degrees per second of TimeManager.time, so time 1 gives -180 and
            // time 2 gives -360: one full turn every two seconds.
            LoadingIcon.transform.rotation = Quaternion.Euler(0, 0, -TimeManager.time * 180f);
        }
    }
}
