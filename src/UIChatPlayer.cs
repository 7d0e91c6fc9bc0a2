using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chat bubble next to a room seat: the user's last phrase or emoticon.
/// </summary>
public class UIChatPlayer : MonoBehaviour
{
    [SerializeField] private GameObject bubbleGo;
    [SerializeField] private Text tfMessage;
    [SerializeField] private Animation popAnimation;

    /// <summary>
    /// A message that just arrived pops; one restored after a rebuild shows still.
    /// </summary>
    public void ReceivedChatMessage(ChatManager.ChatIDs messageId, bool isNew = false)
    {
        tfMessage.text = LocalizationManager.Instance.GetLocaleString(messageId.ToString());
        bubbleGo.SetActive(true);
        if (isNew)
            popAnimation.Play();
    }

    public void ClearChat()
    {
        bubbleGo.SetActive(false);
    }
}
