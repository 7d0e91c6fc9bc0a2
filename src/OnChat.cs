using golf;

/// <summary>
/// In-match chat: phrases and emoticons of the local player and of the bots it runs, relayed by the
/// server to the other players of the match.
/// </summary>
public class OnChat : BaseCallbackHandler
{
    public OnChat()
    {
        RegisterEvent(req.type_enum.CHAT_MESSAGE, Receive);
    }

    public static void Send(uint userId, int messageId, int messageCategory)
    {
        chat_message_notification chat = new chat_message_notification();
        chat.user_id_from = userId.ToString();
        chat.message_type = messageId;
        chat.message_category = messageCategory;
        req request = new req();
        request.type = req.type_enum.CHAT_MESSAGE;
        request.chat_message_notification_data = chat;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, request);
    }

    void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        Manager<ChatManager>.Get().OnChatReceived(e.response.chat_message_notification_data);
    }
}
