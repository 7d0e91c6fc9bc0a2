using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The preset phrases of a chat page: its default category's phrases, then the emoticons. A tap
/// sends one through the page and closes the panel.
/// </summary>
public class UIChatPanel : MonoBehaviour
{
    [SerializeField] private Text[] tfPhrases;

    private IChatPage page;
    private List<ChatManager.ChatIDs> phraseIds = new List<ChatManager.ChatIDs>();
    private List<ChatManager.ChatCategories> phraseCategories = new List<ChatManager.ChatCategories>();

    public void Init(IChatPage chatPage)
    {
        page = chatPage;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Built on each opening: the room host's category and the match mode can change in between.
    /// </summary>
    public void Open()
    {
        phraseIds.Clear();
        phraseCategories.Clear();
        AddPhrases(page.GetDefaultChatCategory());
        AddPhrases(ChatManager.ChatCategories.emoticon);

        for (int i = 0; i < tfPhrases.Length; i++)
        {
            tfPhrases[i].text = i < phraseIds.Count ? LocalizationManager.Instance.GetLocaleString(phraseIds[i].ToString()) : string.Empty;
        }
        gameObject.SetActive(true);
    }

    private void AddPhrases(ChatManager.ChatCategories category)
    {
        foreach (string name in Manager<ChatManager>.Instance.GetPhrasesList(category))
        {
            phraseIds.Add((ChatManager.ChatIDs)System.Enum.Parse(typeof(ChatManager.ChatIDs), name));
            phraseCategories.Add(category);
        }
    }

    public void Signal_OnPhraseRelease(int index)
    {
        if (page == null || index < 0 || index >= phraseIds.Count)
            return;

        page.SendChat(phraseIds[index], phraseCategories[index]);
        Signal_OnCloseRelease();
    }

    public void Signal_OnCloseRelease()
    {
        gameObject.SetActive(false);
        if (page != null)
            page.OnChatPanelClosed();
    }
}
