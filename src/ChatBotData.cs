using System;

/// <summary>
/// How a bot of one level chats after a match: how likely, and how long after it takes over.
/// </summary>
[Serializable]
public class ChatBotData
{
    public golf.ownership_info.level_type botType;
    public float chatProbability = 0.5f;
    public float minDelay = 2f;
    public float maxDelay = 6f;
}
