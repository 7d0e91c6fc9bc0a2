// Stand-in for the game server's match side: queues, bots, match flow, ranks and match rewards.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using golf;

namespace GolfServer
{
    public partial class ClientConnection
    {
        // The tier this client queues for (-1: not queued), its customization, and its match.
        public int QueuedTierId = -1;
        public golf_player QueuedPlayer;
        public GameServer.Match Match;
    }

    public partial class GameServer
    {
        const int MatchSeats = 4;
        // Seconds the queue waits for other players before bots fill the empty seats.
        const float QueueWaitSeconds = 2f;
        // Seconds a match waits for every FIELD_READY before it starts anyway.
        const float FieldReadyTimeout = 20f;
        const float CountdownMs = 3000f;
        // Standard: seconds the others have once the first player holed out. Rush: the match length.
        const int StandardSuddenDeathSeconds = 30;
        const int RushMatchSeconds = 180;

        public class MatchPlayer
        {
            public uint Id;
            public golf_player Info;
            // The human's link; null for a bot.
            public ClientConnection Client;
            // Who plays the bot's shots.
            public ClientConnection BotOwner;
            public ownership_info.level_type BotLevel;
            public int Strokes;
            public int HoleStrokes;
            public int HolesDone;
            public float Time;
            public bool HoleDone;
            public bool Finished;
            public bool Left;

            public bool IsBot
            {
                get { return Client == null; }
            }
        }

        public class Match
        {
            public string Id;
            public Tier Tier;
            public string RoomId;
            public int Environment;
            public List<int> Holes = new List<int>();
            public List<MatchPlayer> Players = new List<MatchPlayer>();
            public HashSet<ClientConnection> FieldReady = new HashSet<ClientConnection>();
            public bool Started;
            public bool Ended;
            public DateTime StartTime;
            public int HoleIndex;
            public bool SuddenDeath;

            public bool IsRush
            {
                get { return Tier.Rush; }
            }

            public IEnumerable<MatchPlayer> Humans
            {
                get { return Players.Where(p => !p.IsBot && !p.Left); }
            }
        }

        public class Tier
        {
            public int Id;
            public bool Rush;
            public int Environment;
            public int Fee;
            public int[] Prizes;
            public int[] RewardXp;
            public int[] Difficulties;
        }

        readonly List<ClientConnection> matchQueue = new List<ClientConnection>();
        int nextMatchId = 1;

        // A bag from the tier's timed bags goes to the top three; economy puts it in a free slot
        // (bag stays null when the slots are full).
        partial void GiveTimedBag(Account account, int bagId, ref user_timed_bag bag);

        partial void RegisterMatchHandlers()
        {
            Handle(req.type_enum.ENTER_GAME_QUEUE_REQUEST, OnEnterGameQueue);
            Handle(req.type_enum.LEAVE_GAME_QUEUE, (c, r) => LeaveMatchOrQueue(c));
            Handle(req.type_enum.QUIT_GAME_EVENT, (c, r) => LeaveMatchOrQueue(c));
            Handle(req.type_enum.FIELD_READY, OnFieldReady);
            Handle(req.type_enum.SHOT_TAKEN, (c, r) => RelayFromPlayer(c, r, r.shot_taken_data.match_id, true));
            Handle(req.type_enum.STOP_MOVING, (c, r) => RelayFromPlayer(c, r, r.stop_moving_data.match_id, false));
            Handle(req.type_enum.HOLE_COMPLETED, OnHoleCompleted);
            Handle(req.type_enum.MINIMIZE_GAME, OnMinimize);
            HandleUdp((byte)req.type_enum.ET_MOVE, OnUdpMove);
            ClientDisconnected += LeaveMatchOrQueue;
        }

        #region Queue

        void OnEnterGameQueue(ClientConnection client, req message)
        {
            enter_game_queue_request request = message.enter_game_queue_request_data;
            Tier tier = LoadTiers().FirstOrDefault(t => t.Id == request.tier_id);
            enter_game_queue_result result = new enter_game_queue_result();
            if (tier == null || client.Match != null)
            {
                result.result = enter_game_queue_result.result_enum.ERROR;
            }
            else if (client.Account.SoftCurrency < (ulong)tier.Fee)
            {
                result.result = enter_game_queue_result.result_enum.INSUFFICIENT_FUNDS;
            }
            Send(client, new req { type = req.type_enum.ENTER_GAME_QUEUE_RESULT, enter_game_queue_response_data = result });
            if (result.result != enter_game_queue_result.result_enum.OK)
            {
                return;
            }

            client.QueuedTierId = tier.Id;
            client.QueuedPlayer = request.player_customization;
            if (!matchQueue.Contains(client))
            {
                matchQueue.Add(client);
            }
            List<ClientConnection> waiting = matchQueue.Where(c => c.QueuedTierId == tier.Id).ToList();
            users_joined joined = new users_joined();
            joined.users_queue.AddRange(waiting.Select(c => c.Account.Id));
            foreach (ClientConnection other in waiting)
            {
                Send(other, new req { type = req.type_enum.USERS_JOINED, users_joined_data = joined });
            }

            if (waiting.Count >= MatchSeats)
            {
                StartQueuedMatch(tier);
            }
            else
            {
                After(QueueWaitSeconds, () => StartQueuedMatch(tier));
            }
        }

        void StartQueuedMatch(Tier tier)
        {
            List<ClientConnection> players = matchQueue.Where(c => c.QueuedTierId == tier.Id).Take(MatchSeats).ToList();
            if (players.Count == 0)
            {
                return;
            }
            foreach (ClientConnection player in players)
            {
                matchQueue.Remove(player);
                player.QueuedTierId = -1;
                player.Account.SoftCurrency -= (ulong)tier.Fee;
            }
            StartMatch(players, tier, null);
        }

        // A friend room's match: only its members, no fee, no bots.
        partial void StartRoomMatch(List<ClientConnection> players, int tierId, string roomId)
        {
            Tier tier = LoadTiers().FirstOrDefault(t => t.Id == tierId) ?? LoadTiers().First();
            foreach (ClientConnection player in players)
            {
                matchQueue.Remove(player);
                player.QueuedPlayer = null;
            }
            StartMatch(players, tier, roomId);
        }

        #endregion

        #region Match flow

        // GAME_STARTING to every human: the seats (bots fill the free ones outside rooms), the
        // tier's environment and its holes.
        void StartMatch(List<ClientConnection> clients, Tier tier, string roomId)
        {
            Match match = new Match { Id = "m" + nextMatchId++, Tier = tier, RoomId = roomId, Environment = tier.Environment };
            match.Holes.AddRange(LoadHoles().Where(h => h.Value == tier.Environment).Select(h => h.Key).OrderBy(id => id));
            Random random = new Random();
            for (int seat = 0; seat < (roomId == null ? MatchSeats : clients.Count); seat++)
            {
                MatchPlayer player = new MatchPlayer { Id = (uint)(seat + 1) };
                ClientConnection client = seat < clients.Count ? clients[seat] : null;
                player.Info = new golf_player { id = player.Id, start_position = seat + 1, ball_color = -1, equipped_items = new customization_info() };
                if (client != null)
                {
                    player.Client = client;
                    client.Match = match;
                    player.Info.user_id = client.Account.Id;
                    player.Info.display_name = client.Account.Name;
                    player.Info.level = client.Account.Level;
                    if (client.QueuedPlayer != null && client.QueuedPlayer.equipped_items != null)
                    {
                        player.Info.equipped_items = client.QueuedPlayer.equipped_items;
                    }
                }
                else
                {
                    int difficulty = tier.Difficulties[random.Next(tier.Difficulties.Length)];
                    player.BotLevel = (ownership_info.level_type)Math.Clamp(difficulty + 1, 2, 4);
                    player.Info.user_id = "bot" + match.Id + "_" + seat;
                    player.Info.display_name = "Bot " + (seat + 1);
                    player.Info.level = clients[0].Account.Level;
                }
                match.Players.Add(player);
            }

            Log("match " + match.Id + " tier " + tier.Id + ": " + string.Join(", ", match.Players.Select(p => p.Info.display_name)));
            foreach (MatchPlayer human in match.Humans)
            {
                game_starting starting = new game_starting
                {
                    game_metadata = new game_metadata { tier_id = tier.Id, room_pid = roomId ?? string.Empty },
                    match_id = match.Id,
                    player_match_id = human.Id,
                    max_rtt = 500f,
                    sudden_death_time = match.IsRush ? RushMatchSeconds : StandardSuddenDeathSeconds,
                    environment = match.Environment,
                };
                starting.players.AddRange(match.Players.Select(p => p.Info));
                starting.holes_sequence.AddRange(match.Holes);
                Send(human.Client, new req { type = req.type_enum.GAME_STARTING, game_starting_data = starting });
            }
            After(FieldReadyTimeout, () => StartPlaying(match));
        }

        void OnFieldReady(ClientConnection client, req message)
        {
            Match match = client.Match;
            if (match == null)
            {
                return;
            }
            match.FieldReady.Add(client);
            if (match.Humans.All(p => match.FieldReady.Contains(p.Client)))
            {
                StartPlaying(match);
            }
        }

        // GAME_STARTED once every field is loaded; the bots then go to their owners.
        void StartPlaying(Match match)
        {
            if (match.Started || match.Ended)
            {
                return;
            }
            match.Started = true;
            match.StartTime = DateTime.UtcNow.AddMilliseconds(CountdownMs);
            SendToHumans(match, new req { type = req.type_enum.GAME_STARTED, game_started_data = new game_started { countdown = CountdownMs } });
            foreach (MatchPlayer bot in match.Players.Where(p => p.IsBot))
            {
                GiveBot(match, bot);
            }
            if (match.IsRush)
            {
                After(CountdownMs / 1000f + RushMatchSeconds, () => EndRushMatch(match));
            }
        }

        // A bot is played by a human of the match whose game is in the foreground.
        void GiveBot(Match match, MatchPlayer bot)
        {
            bot.BotOwner = match.Humans.Select(p => p.Client).FirstOrDefault(c => !c.Minimized);
            if (bot.BotOwner != null && !bot.Finished)
            {
                Send(bot.BotOwner, new req { type = req.type_enum.CHANGE_OWNERSHIP, ownership_info_data = new ownership_info { level = bot.BotLevel, match_id = bot.Id } });
            }
        }

        void OnMinimize(ClientConnection client, req message)
        {
            Match match = client.Match;
            if (match == null || !match.Started)
            {
                return;
            }
            Log(client + " MINIMIZE_GAME pause=" + message.minimize_game_data.pause);
            SendToHumans(match, message, client);
            // A paused game stops its bots: they move to another player (or back on resume).
            foreach (MatchPlayer bot in match.Players.Where(p => p.IsBot && (p.BotOwner == client || p.BotOwner == null)))
            {
                GiveBot(match, bot);
            }
        }

        // Shots and stops of a player (or of a bot its owner plays) go to the other humans.
        void RelayFromPlayer(ClientConnection client, req message, uint playerId, bool isShot)
        {
            MatchPlayer player = PlayerOf(client, playerId);
            if (player == null)
            {
                return;
            }
            if (isShot)
            {
                player.HoleStrokes++;
            }
            SendToHumans(client.Match, message, client);
        }

        void OnUdpMove(ClientConnection client, byte[] datagram)
        {
            if (client == null || client.Match == null || datagram.Length < 9)
            {
                return;
            }
            if (PlayerOf(client, BitConverter.ToUInt32(datagram, 5)) == null)
            {
                return;
            }
            foreach (MatchPlayer human in client.Match.Humans.Where(p => p.Client != client))
            {
                SendUdp(human.Client, datagram);
            }
        }

        // The sender's own player, or a bot the sender plays.
        MatchPlayer PlayerOf(ClientConnection client, uint playerId)
        {
            Match match = client.Match;
            if (match == null || !match.Started || match.Ended)
            {
                return null;
            }
            return match.Players.FirstOrDefault(p => p.Id == playerId && !p.Left && (p.Client == client || (p.IsBot && p.BotOwner == client)));
        }

        void OnHoleCompleted(ClientConnection client, req message)
        {
            MatchPlayer player = PlayerOf(client, message.hole_completed_data.match_id);
            if (player == null || player.HoleDone || player.Finished)
            {
                return;
            }
            Match match = client.Match;
            player.HoleDone = true;
            player.Strokes += Math.Max(1, player.HoleStrokes);
            player.HolesDone++;
            player.Time = (float)(DateTime.UtcNow - match.StartTime).TotalMilliseconds;

            // The first player in the cup starts the others' sudden death (standard).
            bool startSuddenDeath = !match.IsRush && !match.SuddenDeath && match.Players.Any(p => !p.Left && !p.HoleDone);
            hole_completed completed = new hole_completed { match_id = player.Id, hole_id = message.hole_completed_data.hole_id, start_sudden_death = startSuddenDeath };
            completed.rank.AddRange(Rank(match));
            SendToHumans(match, new req { type = req.type_enum.HOLE_COMPLETED, hole_completed_data = completed });

            if (match.IsRush)
            {
                OnRushHoleCompleted(match, player);
            }
            else if (startSuddenDeath)
            {
                match.SuddenDeath = true;
                int hole = match.HoleIndex;
                After(StandardSuddenDeathSeconds + 2f, () =>
                {
                    if (!match.Ended && match.HoleIndex == hole)
                    {
                        EndStandardHole(match);
                    }
                });
            }
            else if (match.Players.All(p => p.Left || p.HoleDone))
            {
                EndStandardHole(match);
            }
        }

        // Standard: the hole ends when all are in or the sudden death ran out; a player still out
        // scores the hole's maximum (twice its par).
        void EndStandardHole(Match match)
        {
            int par;
            LoadPars().TryGetValue(match.Holes[match.HoleIndex], out par);
            foreach (MatchPlayer player in match.Players.Where(p => !p.Left && !p.HoleDone))
            {
                player.Strokes += Math.Max(player.HoleStrokes + 1, 2 * Math.Max(par, 1));
                player.Time = (float)(DateTime.UtcNow - match.StartTime).TotalMilliseconds;
            }
            foreach (MatchPlayer player in match.Players)
            {
                player.HoleDone = false;
                player.HoleStrokes = 0;
            }
            match.SuddenDeath = false;
            match.HoleIndex++;

            if (match.HoleIndex < match.Holes.Count)
            {
                List<rank_data> rank = Rank(match);
                foreach (MatchPlayer human in match.Humans)
                {
                    next_hole next = new next_hole { match_id = human.Id };
                    next.rank.AddRange(rank);
                    Send(human.Client, new req { type = req.type_enum.NEXT_HOLE, next_hole_data = next });
                }
                return;
            }

            match.Ended = true;
            List<rank_data> final = Rank(match);
            foreach (MatchPlayer human in match.Humans)
            {
                game_ended ended = new game_ended { type = game_ended.type_enum.FULL };
                ended.rank.AddRange(final);
                ended.timed_bag_info = Reward(match, human, final, ended.progression_updates);
                Send(human.Client, new req { type = req.type_enum.GAME_ENDED, game_ended_data = ended });
            }
            CloseMatch(match);
        }

        // Rush: each player goes on alone; one who played every hole has ended their match.
        void OnRushHoleCompleted(Match match, MatchPlayer player)
        {
            player.HoleDone = false;
            player.HoleStrokes = 0;
            if (player.HolesDone < match.Holes.Count)
            {
                next_hole next = new next_hole { match_id = player.Id };
                next.rank.AddRange(Rank(match));
                SendToHumans(match, new req { type = req.type_enum.NEXT_HOLE, next_hole_data = next });
                return;
            }

            player.Finished = true;
            List<rank_data> rank = Rank(match);
            if (!player.IsBot)
            {
                update_user_stats stats = new update_user_stats();
                stats.rank.AddRange(rank);
                stats.timed_bag_info = Reward(match, player, rank, stats.progression_updates);
                Send(player.Client, new req { type = req.type_enum.UPDATE_USER_STATS, update_user_stats_data = stats });
            }
            SendRushRanks(match, player.Id, rank);
            if (match.Players.All(p => p.Left || p.Finished))
            {
                match.Ended = true;
                CloseMatch(match);
            }
        }

        // Time is up in rush: the players still on the course end by sudden death.
        void EndRushMatch(Match match)
        {
            if (match.Ended)
            {
                return;
            }
            match.Ended = true;
            List<MatchPlayer> playing = match.Players.Where(p => !p.Left && !p.Finished).ToList();
            playing.ForEach(p => p.Finished = true);
            List<rank_data> rank = Rank(match);
            foreach (MatchPlayer player in playing.Where(p => !p.IsBot))
            {
                game_ended ended = new game_ended { type = game_ended.type_enum.SUDDEN_DEATH };
                ended.rank.AddRange(rank);
                ended.timed_bag_info = Reward(match, player, rank, ended.progression_updates);
                Send(player.Client, new req { type = req.type_enum.GAME_ENDED, game_ended_data = ended });
            }
            SendRushRanks(match, 0, rank);
            CloseMatch(match);
        }

        // Players already on their reward page get the updated ranks.
        void SendRushRanks(Match match, uint playerId, List<rank_data> rank)
        {
            foreach (MatchPlayer human in match.Humans.Where(p => p.Finished))
            {
                user_match_ended ended = new user_match_ended { match_id = playerId };
                ended.rank.AddRange(rank);
                Send(human.Client, new req { type = req.type_enum.USER_MATCH_ENDED, user_match_ended_data = ended });
            }
        }

        // Standard: fewest strokes (the hole's so far included) first; rush: most holes first. Ties
        // go to the earlier time.
        static List<rank_data> Rank(Match match)
        {
            IEnumerable<MatchPlayer> players = match.Players.Where(p => !p.Left);
            List<MatchPlayer> ordered = match.IsRush
                ? players.OrderByDescending(p => p.HolesDone).ThenBy(p => p.Time).ToList()
                : players.OrderBy(p => p.Strokes + (p.HoleDone ? 0 : p.HoleStrokes)).ThenBy(p => p.Time).ToList();
            return ordered.Select((p, i) => new rank_data
            {
                match_id = p.Id,
                points = match.IsRush ? p.HolesDone : p.Strokes + (p.HoleDone ? 0 : p.HoleStrokes),
                position = i + 1,
                time = p.Time,
            }).ToList();
        }

        void LeaveMatchOrQueue(ClientConnection client)
        {
            matchQueue.Remove(client);
            client.QueuedTierId = -1;
            Match match = client.Match;
            if (match == null)
            {
                return;
            }
            client.Match = null;
            MatchPlayer player = match.Players.FirstOrDefault(p => p.Client == client);
            if (player == null || match.Ended)
            {
                return;
            }
            player.Left = true;
            SendToHumans(match, new req { type = req.type_enum.QUIT_GAME_EVENT, quit_game_data = new quit_game { match_id = player.Id } });

            if (!match.Humans.Any())
            {
                match.Ended = true;
                CloseMatch(match);
                return;
            }
            foreach (MatchPlayer bot in match.Players.Where(p => p.IsBot && p.BotOwner == client))
            {
                GiveBot(match, bot);
            }
            if (!match.Started && match.Humans.All(p => match.FieldReady.Contains(p.Client)))
            {
                StartPlaying(match);
            }
            else if (match.Started && !match.IsRush && match.Players.All(p => p.Left || p.HoleDone))
            {
                EndStandardHole(match);
            }
            else if (match.Started && match.IsRush && match.Players.All(p => p.Left || p.Finished))
            {
                match.Ended = true;
                CloseMatch(match);
            }
        }

        void CloseMatch(Match match)
        {
            foreach (MatchPlayer human in match.Players.Where(p => !p.IsBot && p.Client.Match == match))
            {
                human.Client.Match = null;
            }
        }

        void SendToHumans(Match match, req message, ClientConnection except = null)
        {
            foreach (MatchPlayer human in match.Humans.Where(p => p.Client != except))
            {
                Send(human.Client, message);
            }
        }

        #endregion

        #region Rewards

        // XP and prize by rank (no prize in a friend room), the level reached with its award, and a
        // timed bag for the top three: the tutorial bag in the first match of a new account.
        timed_bag_info Reward(Match match, MatchPlayer player, List<rank_data> rank, List<user_info_update> updates)
        {
            Account account = player.Client.Account;
            int position = rank.First(r => r.match_id == player.Id).position;
            Tier tier = match.Tier;

            if (match.RoomId == null && position <= tier.Prizes.Length)
            {
                account.SoftCurrency += (ulong)tier.Prizes[position - 1];
            }
            int xp = position <= tier.RewardXp.Length ? tier.RewardXp[position - 1] : 0;
            account.Xp += xp;
            updates.Add(new user_info_update { type = user_info_update.type_enum.xp, delta_amount = xp, final_amount = account.Xp });

            List<int[]> levels = LoadLevels();
            int previousLevel = account.Level;
            foreach (int[] level in levels.Where(l => l[0] > previousLevel && account.Xp >= l[1]))
            {
                account.Level = level[0];
                account.SoftCurrency += (ulong)level[2];
                account.HardCurrency += (ulong)level[3];
            }
            if (account.Level > previousLevel)
            {
                updates.Add(new user_info_update { type = user_info_update.type_enum.level, delta_amount = account.Level - previousLevel, final_amount = account.Level });
            }

            timed_bag_info bagInfo = new timed_bag_info();
            if (position <= 3 && match.RoomId == null)
            {
                int bagId = LoadTimedBags(account.TutorialIndex == 1 ? "tutorial" : null, tier.Id);
                user_timed_bag bag = null;
                GiveTimedBag(account, bagId, ref bag);
                bagInfo.new_user_timed_bag = bag;
                bagInfo.would_have_won_timed_bag = bag == null;
            }
            return bagInfo;
        }

        #endregion

        #region Configuration

        // The rows of a sheet of the served GameConfiguration.json.
        List<JsonElement> LoadSheet(string sheet)
        {
            string path = Path.Combine(configFolder, LatestConfigurationVersion().ToString(), "GameConfiguration.json");
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
            {
                JsonElement rows;
                if (!document.RootElement.GetProperty("gameConfig").TryGetProperty(sheet, out rows))
                {
                    return new List<JsonElement>();
                }
                return rows.EnumerateArray().Select(r => r.Clone()).ToList();
            }
        }

        static string Value(JsonElement row, string key)
        {
            JsonElement value;
            if (!row.TryGetProperty(key, out value))
            {
                return string.Empty;
            }
            return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
        }

        static int Int(JsonElement row, string key)
        {
            int result;
            int.TryParse(Value(row, key), out result);
            return result;
        }

        static int[] Ints(JsonElement row, string key)
        {
            return Value(row, key).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
        }

        List<Tier> LoadTiers()
        {
            return LoadSheet("tiersList").Select(r => new Tier
            {
                Id = Int(r, "id"),
                Rush = Value(r, "gameplayType") == "rush",
                Environment = Int(r, "environment"),
                Fee = Int(r, "fee"),
                Prizes = Ints(r, "prizes"),
                RewardXp = Ints(r, "rewardXpWin"),
                Difficulties = Ints(r, "unlockDifficulties"),
            }).ToList();
        }

        // Hole id -> environment id.
        Dictionary<int, int> LoadHoles()
        {
            return LoadSheet("holesList").ToDictionary(r => Int(r, "id"), r => Int(r, "environmentId"));
        }

        Dictionary<int, int> LoadPars()
        {
            return LoadSheet("holesList").ToDictionary(r => Int(r, "id"), r => Int(r, "par"));
        }

        // Level, xp needed, soft and hard award, by level.
        List<int[]> LoadLevels()
        {
            return LoadSheet("xpProgressionList").Select(r => new[] { Int(r, "level"), Int(r, "xp"), Int(r, "softCurrencyAward"), Int(r, "hardCurrencyAward") }).OrderBy(l => l[0]).ToList();
        }

        // The tier's timed bag of that category (null: the first one not for the tutorial).
        int LoadTimedBags(string category, int tierId)
        {
            List<JsonElement> bags = LoadSheet("timedBagsList");
            JsonElement bag = bags.FirstOrDefault(r => category != null ? Value(r, "category") == category : Value(r, "category") != "tutorial" && Int(r, "tierId") == tierId);
            if (bag.ValueKind == JsonValueKind.Undefined)
            {
                bag = bags.First(r => Value(r, "category") != "tutorial");
            }
            return Int(bag, "id");
        }

        #endregion
    }
}
