using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Equipped item ids per customization slot (1 ball items, 2 clubs), for the local player and for
/// each opponent of the current match by match id.
/// </summary>
public class CustomizationDataHolder : Manager<CustomizationDataHolder>
{
    public const int BALL_SLOT = 1;

    // Without a stored choice the player has the default ball skin, trail, hole effect and clubs,
    // the same set OnGameStarting gives opponents.
    private static readonly int[] DEFAULT_BALL_ITEMS = { 0, 1000, 1500 };
    private static readonly int[] DEFAULT_CLUBS = { 500, 600, 700 };

    private readonly Dictionary<int, List<int>> playerData = new Dictionary<int, List<int>>();
    private readonly Dictionary<int, Dictionary<int, List<int>>> opponentsData = new Dictionary<int, Dictionary<int, List<int>>>();

    public bool OpponentDataReady { get; private set; }

    public List<int> GetDataList(int slot)
    {
        List<int> list;
        if (!playerData.TryGetValue(slot, out list))
        {
            list = new List<int>();
            playerData.Add(slot, list);
        }
        return list;
    }

    /// <summary>
    /// The equipped items the server stored (UPDATE_EQUIPPED_ITEMS); an empty list keeps the defaults.
    /// </summary>
    public void ReadPlayerDataFromServer(golf.session_state data)
    {
        golf.customization_info stored = data.customization_info;
        playerData[BALL_SLOT] = stored != null && stored.ball_items.Count > 0 ? new List<int>(stored.ball_items) : DEFAULT_BALL_ITEMS.ToList();
        playerData[ClubsManager.CLUBS_SLOT] = stored != null && stored.clubs.Count > 0 ? new List<int>(stored.clubs) : DEFAULT_CLUBS.ToList();
    }

    public List<int> GetOpponentDataList(int playerId, int slot)
    {
        Dictionary<int, List<int>> slots;
        List<int> list;
        if (opponentsData.TryGetValue(playerId, out slots) && slots.TryGetValue(slot, out list))
        {
            return list;
        }
        return new List<int>();
    }

    public List<int> GetOpponentIds()
    {
        return opponentsData.Keys.ToList();
    }

    public void ClearOpponentsData()
    {
        opponentsData.Clear();
        OpponentDataReady = false;
    }

    public void ReadOpponentDataFromServer(int playerId, golf.customization_info equipped_items)
    {
        opponentsData[playerId] = new Dictionary<int, List<int>>
        {
            { BALL_SLOT, new List<int>(equipped_items.ball_items) },
            { ClubsManager.CLUBS_SLOT, new List<int>(equipped_items.clubs) }
        };
    }

    public void SetOpponentDataReady()
    {
        OpponentDataReady = true;
    }
}
