/*
 * Routes canned chat messages, identified by ChatIDs and grouped by ChatCategories, between send
 * calls, incoming notifications and listeners, and runs chat bots. Sends go out through
 * OnChat.Send or OnRoomChatMessage.Send and are also fed straight into the matching OnChatReceived
 * overload, so local listeners fire too. Each OnChatReceived overload first drops ids or
 * categories that the enums do not define, then filters by category. Room messages go to the
 * friends challenges and OnRoomChatMessageReceived, and game messages go to
 * OnGameChatMessageReceived. Ownership notifications create one ChatLogicAI per bot; these are
 * ticked every frame until OnMatchCreation clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChatManager : Manager<ChatManager>
{
    public static bool LOCAL_CHAT_ENABLED = true;
    public static bool chatForSpecificGameplay = true;

    #region Chat event types

    /// <summary>
    /// The numeric values are what is sent and received as message_category; GetPhrasesList matches
    /// on the member names instead.
    /// </summary>
    public enum ChatCategories
    {
        chat_classic = 11,
        chat_rush = 22,
        emoticon = 33,
        chat_room = 44,
        chat_host_room = 55
    }

    /// <summary>
    /// Each id's name starts with its category's name, which GetPhrasesList relies on. Values
    /// travel as message_type and are checked with Enum.IsDefined on receipt, so a number with no
    /// member here is dropped.
    /// </summary>
    public enum ChatIDs
    {
        invalid = -1,
        
        chat_classic_1 = 1,
        chat_classic_2 = 2,
        chat_classic_3 = 3,
        chat_classic_4 = 4,
        chat_classic_5 = 5,
        chat_classic_6 = 6,

        chat_rush_1 = 51,
        chat_rush_2 = 52,
        chat_rush_3 = 53,
        chat_rush_4 = 54,
        chat_rush_5 = 55,
        chat_rush_6 = 56,

        emoticon_1 = 100,
        emoticon_2 = 101,
        emoticon_3 = 102,
        emoticon_4 = 103,
        emoticon_5 = 104,

        chat_room_1 = 151,
        chat_room_2 = 152,
        chat_room_3 = 153,
        chat_room_4 = 154,
        chat_room_5 = 155,
        chat_room_6 = 156,

        chat_host_room_1 = 161,
        chat_host_room_2 = 162,
        chat_host_room_3 = 163,
        chat_host_room_4 = 164,
        chat_host_room_5 = 165,
        chat_host_room_6 = 166

    }

    #endregion

    

    public class ChatMessageInfo
    {
        public string userId;
        public ChatIDs messageId;
        public ChatCategories messageCategory;
    }

    public delegate void ChatMessageReceivedDelegate(ChatMessageInfo messageInfo);
    /// <summary>
    /// Raised for in-match chat that passes the category and gameplay-type filters in the
    /// notification overload of OnChatReceived.
    /// </summary>
    public ChatMessageReceivedDelegate OnGameChatMessageReceived;
    /// <summary>
    /// Raised for room and host-room chat, after FriendsManager's challenges have been told.
    /// </summary>
    public ChatMessageReceivedDelegate OnRoomChatMessageReceived;

    /// <summary>
    /// Holds one entry per bot created in OnChangeOwnershipReceived; Update ticks each of them, and
    /// OnMatchCreation empties the list.
    /// </summary>
    List<ChatLogicAI> chatLogicAIList;
    /// <summary>
    /// GetChatBotData loads this on first need and then reuses it; it is also handed to every new
    /// ChatLogicAI.
    /// </summary>
    UIRewardData chatData;

    private CustomLogger logger;

    protected override void Awake()
    {
        base.Awake();
        
        // The prefix is wrapped in bold and yellow tags; the second colour takes half of each
        // channel from yellow and half from red.
        logger = new CustomLogger(RichTextTag.AddRichTextTags("ChatManager: ",
                                                              RichTextTag.Bold(),
                                                              RichTextTag.Color(Color.yellow)),
                                                              
                                                              0.5f*Color.yellow + 0.5f*Color.red);
        chatLogicAIList = new List<ChatLogicAI>();
        
    }

    void Update()
    {
        UpdateBotsChat();
    }

    /// <summary>
    /// Returns the ChatIDs member names that contain the category's name, in declaration order; for
    /// example, chat_rush gives chat_rush_1 to chat_rush_6. chat_room does not pick up the
    /// chat_host_room names because their text differs.
    /// </summary>
    public List<string> GetPhrasesList(ChatCategories cat) 
    {
        string[] catphrases = Enum.GetNames(typeof(ChatIDs));

        List<string> catphraseList = new List<string>();
        for(int z = 0; z<catphrases.Length; z++)
        {
            if (catphrases[z].Contains(cat.ToString())) {
                catphraseList.Add(catphrases[z]);       
            }
        }
        return catphraseList;
    }

    /// <summary>
    /// The player's ID from GameManager is both sent and used as user_id_from in the local echo.
    /// </summary>
    public void SendGameChat(ChatIDs messageId, ChatCategories messageCategory)
    {
        uint userId = GameManager.Instance.ThePlayer.ID;
        
        Log("SendGameChat: messageId: " + messageId + " messageCategory: " + messageCategory, CustomLogger.MessageType.Normal);

        OnChat.Send(userId, (int)messageId, (int)messageCategory);

        golf.chat_message_notification chatEvent = new golf.chat_message_notification();
        chatEvent.user_id_from = userId.ToString();
        chatEvent.message_type = (int)messageId;
        chatEvent.message_category = (int)messageCategory;

        OnChatReceived(chatEvent);
    }
    

    /// <summary>
    /// Follows the same path as SendGameChat, but speaks for the given player id instead of the
    /// local player.
    /// </summary>
    public void SendGameChatForAI(ChatIDs messageId, ChatCategories messageCategory, uint playerId)
    {
        Log("SendGameChatForAI: messageId: " + messageId + " messageCategory: " + messageCategory, CustomLogger.MessageType.Normal);

        OnChat.Send(playerId, (int)messageId, (int)messageCategory);

        golf.chat_message_notification chatEvent = new golf.chat_message_notification();
        chatEvent.user_id_from = playerId.ToString();
        chatEvent.message_type = (int)messageId;
        chatEvent.message_category = (int)messageCategory;

        OnChatReceived(chatEvent);

    }

    /// <summary>
    /// Room chat is keyed by the account id string from PlayerData rather than the numeric in-match
    /// ID, and it echoes locally through the room overload.
    /// </summary>
    public void SendRoomChat(ChatIDs messageId, ChatCategories messageCategory)
    {
        Log("SendRoomChat: messageId: " + messageId + " messageCategory: " + messageCategory, CustomLogger.MessageType.Normal);

        OnRoomChatMessage.Send(PlayerData.Instance.CoreDetails.Id, (int)messageId, (int)messageCategory);

        golf.room_chat_message chatEvent = new golf.room_chat_message();
        chatEvent.user_id = PlayerData.Instance.CoreDetails.Id;
        chatEvent.message_type = (int)messageId;
        chatEvent.message_category = (int)messageCategory;

        OnChatReceived(chatEvent);
    }

    public void OnChatReceived(golf.room_chat_message chatData)
    {
        Log("OnChatReceived: user_id: " + chatData.user_id + " message_type: " + chatData.message_type + " message_category: " + chatData.message_category, CustomLogger.MessageType.Normal);

        if (!IsChatValid(chatData.message_type, chatData.message_category))
            return;

        // Classic and rush categories belong to match chat, so the room path ignores them.
        if (chatData.message_category == (int)ChatCategories.chat_classic ||
            chatData.message_category == (int)ChatCategories.chat_rush)
            return;



        ChatMessageInfo messageInfo = new ChatMessageInfo() { messageCategory = (ChatCategories)chatData.message_category, 
                                                              userId = chatData.user_id, 
                                                              messageId = (ChatIDs)chatData.message_type};

        // Challenges hear about each valid room message before the delegate listeners do.
        FriendsManager.Instance.Challenges.OnChatMessageReceived(messageInfo);

        if (OnRoomChatMessageReceived!=null)
        {
            OnRoomChatMessageReceived.Invoke(messageInfo);
        }
    }

    public void OnChatReceived(golf.chat_message_notification chatData)
    {
        Log("OnChatReceived: user_id: " + chatData.user_id_from + " message_type: " + chatData.message_type + " message_category: " + chatData.message_category, CustomLogger.MessageType.Normal);

        if (!IsChatValid(chatData.message_type, chatData.message_category))
            return;

        // Room categories are rejected first. Then, in standard gameplay a chat_rush message is
        // dropped and in rush gameplay a chat_classic one is dropped, while emoticons pass in
        // both.
        if (chatData.message_category == (int)ChatCategories.chat_room)
            return;

       if (chatData.message_category == (int)ChatCategories.chat_host_room)
            return;

        if ((int)GameManager.Instance.SelectedGameplayType == (int)GameManager.GameplayTypes.standard && chatData.message_category == (int)ChatCategories.chat_rush)
            return;

        if (GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush && chatData.message_category == (int)ChatCategories.chat_classic)
            return;




        // The message object is built only when someone is listening.
        if (OnGameChatMessageReceived!=null)
        {
            ChatMessageInfo messageInfo = new ChatMessageInfo() { messageCategory = (ChatCategories)chatData.message_category, 
                                                                  userId = chatData.user_id_from, 
                                                                  messageId = (ChatIDs)chatData.message_type};

            OnGameChatMessageReceived.Invoke(messageInfo);
        }
    }

    public void OnChangeOwnershipReceived(golf.ownership_info botInfo)
    {
        // GetChatBotData must run first because it loads chatData, which the ChatLogicAI
        // constructor then receives; a level with no matching entry yields null bot data.
        ChatBotData botData = GetChatBotData(botInfo.level);
        ChatLogicAI chatLogicAI = new ChatLogicAI(botData, (uint)botInfo.match_id, chatData);

        chatLogicAIList.Add(chatLogicAI);
    }

    public void OnMatchCreation()
    {
        chatLogicAIList.Clear();
    }

    public void Log(string message, CustomLogger.MessageType messageType = CustomLogger.MessageType.Normal)
    {
    }

    #region Private methods

    /// <summary>
    /// Casting any int to an enum succeeds, so Enum.IsDefined is what rejects unknown values; for
    /// example, message_type 7 or category 12 returns false.
    /// </summary>
    private bool IsChatValid(int messageId, int messageCategory)
    {
        ChatIDs chatType = (ChatIDs)messageId;
        ChatCategories chatCategory = (ChatCategories)messageCategory;
        if (!Enum.IsDefined(typeof(ChatIDs), chatType))
        {
            return false;
        }
        if (!Enum.IsDefined(typeof(ChatCategories), chatCategory))
        {
            return false;
        }
        return true;
    }

    private void UpdateBotsChat()
    {
        foreach (ChatLogicAI chatBot in chatLogicAIList)
        {
            chatBot.Update();
        }
    }

    /// <summary>
    /// Linear search that returns the first chatBots entry whose botType matches, or null when none
    /// does.
    /// </summary>
    private ChatBotData GetChatBotData(golf.ownership_info.level_type botType)
    {
        if (chatData == null)
        {
            chatData = DatabaseHandler.GetDatabaseOfType<UIRewardDatabase>().Get<UIRewardData>("RewardData");
        }

        for (int i = 0; i < chatData.chatBots.Count; i++)
        {
            if (chatData.chatBots[i].botType == botType)
            {
                return chatData.chatBots[i];
            }
        }

        Log("ChatBotData for botType " + botType + " not found!", CustomLogger.MessageType.Error);

        return null;
    }

    #endregion

}
