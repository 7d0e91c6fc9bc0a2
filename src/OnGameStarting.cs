/*
 * Sets up a match from GAME_STARTING. It flags play as started, marks friend matches by a
 * non-empty room_pid, clears players and the move buffer, and assigns the local match id. It then
 * registers every opponent with its customization, initializes sudden death and ranking, and loads
 * the environment and hole sequence. It subscribes to StageManager.AllHolesLoaded, and when
 * loading succeeds it sends FIELD_READY. The environment and hole list are also kept in static
 * fields so OnGameStarted can check their download state.
 */
using UnityEngine;
using System.Collections.Generic;
using golf;

public class OnGameStarting : BaseCallbackHandler {		

    public static int LastLoadedEnv;
    public static List<int> LastLoadedEnvHoles = new List<int>();

    public OnGameStarting()
	{
		RegisterEvent(golf.req.type_enum.GAME_STARTING, Receive);
	}

    void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        GameManager.Instance.IsStartedPlaying = true;
        golf.game_starting gameStartingData = e.response.game_starting_data;
        int selectedRoomID = gameStartingData.game_metadata.tier_id;

        Debug.Log("gameStartingData.game_metadata.challenge" + gameStartingData.game_metadata.challenge);
        Debug.Log("gameStartingData.game_metadata.room_pid" + gameStartingData.game_metadata.room_pid);
        bool isFriendlyMatchType = !string.IsNullOrEmpty(gameStartingData.game_metadata.room_pid);
        GameManager.Instance.IsFriendMatch = isFriendlyMatchType;

        Debug.Log("GameManager.Instance.IsFriendMatch ==== " + GameManager.Instance.IsFriendMatch);

        // Clearing the players and the per-player UDP move buffer first keeps state from a
        // previous match out; otherwise a buffered packet with a high packetId would block the new
        // match's lower ids.
        GameManager.Instance.ClearPlayers();
        OnMove.ResetPacketCounter();

		// init client
		GameManager.Instance.ThePlayer.ID = gameStartingData.player_match_id;
		// ClientID must be set before the players loop, which compares each id against it to tell
		// the local player from opponents.
		GolfNetworkManager.Instance.ClientID = gameStartingData.player_match_id;
		GolfNetworkManager.Instance.UpdateMAXRTT(gameStartingData);
		GolfAnalytics.Instance.OnGameStartingReceived(gameStartingData.match_id);

        Manager<CustomizationDataHolder>.Get().ClearOpponentsData();

		foreach(golf.golf_player player in gameStartingData.players)
		{
			if(player.id == GolfNetworkManager.Instance.ClientID)
			{
				GameManager.Instance.ThePlayer.InitializeThePlayer (player.id, CoreUserDetails.BuildDisplayName(GameManager.Instance.ThePlayer.PlayerDisplayName));
                // Server start positions are 1-based; subtracting 1 gives a 0-based slot, e.g.
                // position 1 becomes 0.
                GameManager.Instance.ThePlayer.SetStartPosition(player.start_position - 1);
			} else {
				GameManager.Instance.AddPlayer(player.id, player.start_position - 1, CoreUserDetails.BuildDisplayName(player.display_name), player.user_id);

                // Opponents with fewer than three ball items get a fixed set of three ball ids and
                // three club ids before their customization is read.
                if(player.equipped_items.ball_items.Count < 3)
                {
                    player.equipped_items.ball_items.Clear();
                    player.equipped_items.ball_items.Add(0);
                    player.equipped_items.ball_items.Add(1000);
                    player.equipped_items.ball_items.Add(1500);
                    player.equipped_items.clubs.Add(500);
                    player.equipped_items.clubs.Add(600);
                    player.equipped_items.clubs.Add(700);
                }
                Manager<CustomizationDataHolder>.Get().ReadOpponentDataFromServer((int)player.id, player.equipped_items);
            }
        }
        // Opponent customization is reported ready only after every player has been processed.
        Manager<GolfOpponentsCustomizationManager>.Instance.OpponentDataArrived ();
        Manager<CustomizationDataHolder>.Get().SetOpponentDataReady();

        GameManager.Instance.InitializeSuddenDeath(gameStartingData.sudden_death_time);

        GameManager.Instance.InitializeRankManager ();

        LastLoadedEnv = gameStartingData.environment;
        LastLoadedEnvHoles = gameStartingData.holes_sequence;
        StageManager.Instance.Load(gameStartingData.environment, gameStartingData.holes_sequence.ToArray() );

        UIManager.Instance.Get<UIMatchmaking>().OnPlayersReceived(gameStartingData.players);

        // OnAllholesLoaded unsubscribes itself on its first call, so each subscription leads to at
        // most one FIELD_READY.
        StageManager.Instance.AllHolesLoaded += OnAllholesLoaded;
    }

    public void OnAllholesLoaded(bool success)
    {
        StageManager.Instance.AllHolesLoaded -= OnAllholesLoaded;

        // If loading fails, nothing is sent, but the handler has still been removed.
        if (success)
        {
            OnFieldReady.Send();
        }
    }
}
