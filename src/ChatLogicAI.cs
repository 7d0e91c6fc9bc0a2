using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bot this client plays for: with its level's probability it sends one phrase or emoticon a few
/// seconds after the reward page opens, as a player would.
/// </summary>
public class ChatLogicAI
{
    private ChatBotData botData;
    private uint playerId;
    private float chatTime = -1f;
    private bool done;

    public ChatLogicAI(ChatBotData botData, uint playerId, UIRewardData chatData)
    {
        this.botData = botData;
        this.playerId = playerId;
    }

    public void Update()
    {
        if (botData == null || done || GameManager.Instance.CurrentGameState != GameState.GameStateTypes.Reward)
            return;

        if (chatTime < 0f)
        {
            done = Random.value >= botData.chatProbability;
            chatTime = Time.time + Random.Range(botData.minDelay, botData.maxDelay);
            return;
        }

        if (Time.time < chatTime)
            return;

        done = true;
        ChatManager.ChatCategories category = GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush
            ? ChatManager.ChatCategories.chat_rush
            : ChatManager.ChatCategories.chat_classic;
        if (Random.value < 0.5f)
            category = ChatManager.ChatCategories.emoticon;

        List<string> phrases = Manager<ChatManager>.Instance.GetPhrasesList(category);
        ChatManager.ChatIDs messageId = (ChatManager.ChatIDs)System.Enum.Parse(typeof(ChatManager.ChatIDs), phrases[Random.Range(0, phrases.Count)]);
        Manager<ChatManager>.Instance.SendGameChatForAI(messageId, category, playerId);
    }
}
