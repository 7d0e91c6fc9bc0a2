using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reward page data: the chat behaviour of each bot level.
/// </summary>
public class UIRewardData : ScriptableObject
{
    public List<ChatBotData> chatBots = new List<ChatBotData>();
}
