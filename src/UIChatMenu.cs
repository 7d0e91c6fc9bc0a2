using UnityEngine;

/// <summary>
/// The chat button of a page or of the player's room seat: it opens the page's phrase panel.
/// </summary>
public class UIChatMenu : MonoBehaviour
{
    [SerializeField] private GameObject openedGo;

    private UIChatPanel chatPanel;

    public void Signal_OnChatRelease()
    {
        if (chatPanel == null)
            chatPanel = GetComponentInParent<UIPage>().GetComponentInChildren<UIChatPanel>(true);

        openedGo.SetActive(true);
        chatPanel.Open();
    }

    public void OnChatHideClick()
    {
        openedGo.SetActive(false);
    }
}
