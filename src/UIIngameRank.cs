/*
 * Keeps an in-game leaderboard of all golf players. InitializeLeaderboard builds one rank item per
 * player, keyed by player ID, in a row of container slots. After that, Update re-sorts the players
 * every frame and moves each item into the slot for its rank. A quitting player's item is parked
 * in the last used slot and dropped from sorting. The leaderboard button toggles the list's
 * visibility and, on first use, turns off the tap prompt.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIIngameRank : MonoBehaviour
{
    public GameObject LeaderboardButton;
    public GameObject LeaderboardContainer;
    public GameObject RankItemPrefab;
    public Image arrowImage;

    public List<Transform> LeaderboardContainers = new List<Transform>();

    public Dictionary<uint, UIIngameRankItem> RankItems = new Dictionary<uint, UIIngameRankItem>();

    private bool ToggleLeaderboard = false;
    private bool isInitialized;

    /// <summary>
    /// Stays true until the first button press stores the tap-prompt preference.
    /// </summary>
    private bool promptOn = true;
    
    List<GolfPlayer> players = new List<GolfPlayer>();
    
    public bool IsLeaderboardOpen => ToggleLeaderboard;

    void Update()
    {
        if (isInitialized)
        {
            UpdateLeaderboard();
        }
    }

    public void Signal_OnLeaderBoardButtonClick()
    {
        UpdateShowTapPrompt();
        
        ToggleLeaderboard = !ToggleLeaderboard;

        LeaderboardContainer.SetActive(ToggleLeaderboard);

        // The arrow's x-scale flips between 1 and -1 to show the open or closed state.
        arrowImage.transform.localScale = new Vector3(ToggleLeaderboard ? 1f : -1f, -1f,1f);
    }

    public void InitializeLeaderboard()
    {
        LeaderboardContainer.SetActive(false);
        ToggleLeaderboard = false;

        for (int i = 0; i < LeaderboardContainers.Count; i++)
        {
            LeaderboardContainers[i].gameObject.SetActive(false);
        }

        // Items from a previous initialization are destroyed before rebuilding.
        foreach (var rankItem in RankItems.Values)
        {
            if (rankItem != null)
            {
                Destroy(rankItem.gameObject);
            }
        }

        RankItems.Clear();
        players.Clear();
        // Opponents come first and the local player last. Slot i is used for player index i, so
        // there must be at least as many containers as players.
        players.AddRange(GameManager.Instance.GetPlayers());
        players.Add(GameManager.Instance.ThePlayer);
        for (int i = 0; i < players.Count; i++)
        {
            GameObject item =  Instantiate(RankItemPrefab, LeaderboardContainers[i]);
            item.transform.localScale = Vector3.one;
            item.SetActive(true);
            LeaderboardContainers[i].gameObject.SetActive(true);
            if (players[i].IsPlayer())
            {
                if (string.IsNullOrEmpty(players[i].Nickname))
                {
                    item.GetComponent<UIIngameRankItem>().Setup(players[i].PlayerDisplayName, true);
                }
                else
                {
                    item.GetComponent<UIIngameRankItem>().Setup(players[i].Nickname, true);
                }
            }
            else
            {
                item.GetComponent<UIIngameRankItem>().Setup(players[i].Nickname);
            }
            item.GetComponent<UIIngameRankItem>().UpdatePosition(players[i].TotalScore, players[i].GetCurrentRank(), false);
            // Dictionary.Add throws if two players share an ID.
            RankItems.Add(players[i].ID, item.GetComponent<UIIngameRankItem>());
        }

        isInitialized = true;
    }

    public void UpdateLeaderboard()
    {
        // Players whose LastHoleCompleted is true come first, then lower TotalScore, then
        // HoleInTime. A score of 0 is counted as 100 so unscored players sink: scores 5 and 0 sort
        // as 5 then 100.
        players = players
            .OrderByDescending(c => c.LastHoleCompleted)
            .ThenBy(c => c.TotalScore == 0 ? 100 : c.TotalScore)
            .ThenBy(c => c.HoleInTime)
            .ToList();

        for (int i = 0; i < players.Count; i++)
        {
            UIIngameRankItem item = RankItems[players[i].ID];
            if (players[i].IsPlayer())
            {
                if (string.IsNullOrEmpty(players[i].Nickname))
                {
                    item.GetComponent<UIIngameRankItem>().Setup(players[i].PlayerDisplayName, true);
                }
                else
                {
                    item.GetComponent<UIIngameRankItem>().Setup(players[i].Nickname, true);
                }
            }
            else
            {
                item.GetComponent<UIIngameRankItem>().Setup(players[i].Nickname);
            }
            // The rank shown is the sorted index plus one.
            item.UpdatePosition(players[i].TotalScore, i+1, players[i].LastHoleCompleted);
            item.GetComponent<RectTransform>().SetParent(LeaderboardContainers[i], false);
        }
    }

    public void OnPlayerQuit(GolfPlayer playerId)
    {
        UIIngameRankItem entry = RankItems[playerId.ID];
        // The quitter's item goes into the last slot in use before removal. Because it is no
        // longer in players, UpdateLeaderboard never moves it again, and the remaining players
        // fill the slots above it.
        entry.GetComponent<RectTransform>().SetParent(LeaderboardContainers[players.Count - 1], false);
        players.Remove(playerId);
        entry.SetAsQuitted();
        UpdateLeaderboard();
    }

    private void UpdateShowTapPrompt()
    {
        if (promptOn)
        {
            // The preference key includes the user ID, so the stored flag applies to this user
            // only.
            PlayerPrefs.SetInt(PlayerData.Instance.CoreDetails.Id + UIIngame.TAP_PROMPT_PP, 1);
            UIManager.Instance.Get<UIIngame>().DisableTapPrompt();
            promptOn = false;
        }
    }
}
