using UnityEngine;

/// <summary>
/// Received when the server hands one of the match's bots to this client: from then on this
/// client plays the bot's shots and its chat.
/// </summary>
public class OnChangeOwnership : BaseCallbackHandler
{
    public OnChangeOwnership()
    {
        RegisterEvent(golf.req.type_enum.CHANGE_OWNERSHIP, Receive);
    }

    void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        golf.ownership_info botInfo = e.response.ownership_info_data;
        GolfPlayer bot = GameManager.Instance.GetPlayerById((uint)botInfo.match_id);
        if (bot == null || bot.IsPlayer())
        {
            return;
        }

        bot.EnableBotAI(botInfo.level);
        Manager<ChatManager>.Instance.OnChangeOwnershipReceived(botInfo);
    }
}
