/// <summary>
/// A page with a chat panel (room and match rewards): it sends the chosen phrase and closes the
/// chat menus when the panel closes.
/// </summary>
public interface IChatPage
{
    void SendChat(ChatManager.ChatIDs messageId, ChatManager.ChatCategories messageCategory);

    ChatManager.ChatCategories GetDefaultChatCategory();

    void OnChatPanelClosed();
}
