// Stand-in for the game server's social side: Facebook friends, challenge rooms, chat relays, guest upgrade and referrals.
using System;
using System.Collections.Generic;
using System.Linq;
using golf;

namespace GolfServer
{
    public partial class Account
    {
        // Facebook ids of invited friends already rewarded (REWARD_FACEBOOK_REFERRALS_REQUEST).
        public HashSet<string> RewardedReferrals = new HashSet<string>();
    }

    public partial class ClientConnection
    {
        // The match this client last entered, kept after it ends for the reward page's chat.
        public GameServer.Match ChatMatch;
        // Friends in the last list sent to this client.
        public HashSet<string> KnownFriends = new HashSet<string>();
    }

    public partial class GameServer
    {
        // Milliseconds the room members have to answer a match start (room_status_changed.countdown).
        const int RoomMatchCountdownMs = 15000;

        class Room
        {
            public string Id;
            public string HostId;
            public int TierId = 1;
            public room_status_changed.status_enum Status;
            public List<string> Joined = new List<string>();
            public List<string> Invited = new List<string>();
            public List<string> Playing = new List<string>();
            // Answers to the running match start.
            public Dictionary<string, bool> StartAnswers = new Dictionary<string, bool>();
            public int StartRound;
        }

        readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        int nextRoomId = 1;

        partial void RegisterSocialHandlers()
        {
            Handle(req.type_enum.GET_FRIENDS, OnGetFriends);
            Handle(req.type_enum.ROOM_CREATE, OnRoomCreate);
            Handle(req.type_enum.ROOM_INVITE_REQUEST, OnRoomInviteRequest);
            Handle(req.type_enum.ROOM_INVITE_RESPONSE, OnRoomInviteResponse);
            Handle(req.type_enum.ROOM_LEAVE, (c, r) => LeaveRoom(c.Account.Id, FindRoom(r.room_leave_data.room_pid)));
            Handle(req.type_enum.ROOM_STATUS_CHANGED, OnRoomTierChanged);
            Handle(req.type_enum.ROOM_START_MATCH_REQUEST, OnRoomStartMatchRequest);
            Handle(req.type_enum.ROOM_START_MATCH_RESPONSE, OnRoomStartMatchResponse);
            Handle(req.type_enum.ROOM_CHAT_MESSAGE, OnRoomChatMessage);
            Handle(req.type_enum.FIELD_READY, (c, r) => c.ChatMatch = c.Match);
            Handle(req.type_enum.CHAT_MESSAGE, OnMatchChatMessage);
            Handle(req.type_enum.UPGRADE_GUEST_REQUEST, OnUpgradeGuest);
            Handle(req.type_enum.REWARD_FACEBOOK_REFERRALS_REQUEST, OnRewardFacebookReferrals);
            ClientDisconnected += c =>
            {
                if (c.Account != null && ClientOf(c.Account.Id) == null)
                {
                    LeaveRoom(c.Account.Id, RoomOf(c.Account.Id));
                    AnnounceOffline(c.Account);
                }
            };
        }

        // After the session state: tell online friends, and give the newcomer its friends' activity.
        partial void FillSocialSessionState(ClientConnection client, session_state state)
        {
            if (client.Account.Realm == create_session.realm_enum.FACEBOOK)
            {
                After(0f, () => AnnounceOnline(client));
            }
        }

        #region Friends

        // Facebook-realm accounts are each other's friends.
        IEnumerable<Account> FriendsOf(Account account)
        {
            if (account.Realm != create_session.realm_enum.FACEBOOK)
            {
                return Enumerable.Empty<Account>();
            }
            return Accounts.Values.Where(a => a != account && a.Realm == create_session.realm_enum.FACEBOOK);
        }

        ClientConnection ClientOf(string accountId)
        {
            return Clients.FirstOrDefault(c => c.Account != null && c.Account.Id == accountId);
        }

        static bool Setting(Account account, setting.setting_enum name)
        {
            bool value;
            return account.Settings.TryGetValue(name, out value) && value;
        }

        // Online as friends see it: connected and not hiding (DO_NOT_DISTURB).
        bool IsOnlineForFriends(Account account)
        {
            return ClientOf(account.Id) != null && !Setting(account, setting.setting_enum.DO_NOT_DISTURB);
        }

        void OnGetFriends(ClientConnection client, req message)
        {
            SendFriendsList(client);
        }

        // Remembers whom the client knows as friends, so a newcomer's arrival resends the list.
        void SendFriendsList(ClientConnection client)
        {
            req reply = new req { type = req.type_enum.GET_FRIENDS_RESPONSE };
            client.KnownFriends.Clear();
            foreach (Account friend in FriendsOf(client.Account))
            {
                client.KnownFriends.Add(friend.Id);
                reply.get_friend_response_data.Add(new friend_info
                {
                    user_id = friend.Id,
                    display_name = friend.Name,
                    facebook_id = friend.FacebookId,
                    level = friend.Level,
                    is_online = IsOnlineForFriends(friend)
                });
            }
            Send(client, reply);
        }

        void AnnounceOnline(ClientConnection client)
        {
            if (client.Account == null || ClientOf(client.Account.Id) != client)
            {
                return;
            }
            Account account = client.Account;
            friends_activity activity = new friends_activity();
            foreach (Account friend in FriendsOf(account))
            {
                ClientConnection friendClient = ClientOf(friend.Id);
                if (IsOnlineForFriends(friend))
                {
                    activity.friend_online_activity_data.Add(new friend_online { user_id = friend.Id, display_name = friend.Name });
                }
                if (friendClient != null && !friendClient.KnownFriends.Contains(account.Id))
                {
                    SendFriendsList(friendClient);
                }
                else if (friendClient != null && !Setting(account, setting.setting_enum.DO_NOT_DISTURB) && !Setting(friend, setting.setting_enum.TURN_OFF_INCOMING_EVENTS))
                {
                    Send(friendClient, new req { type = req.type_enum.FRIEND_ONLINE, friend_online_data = new friend_online { user_id = account.Id, display_name = account.Name } });
                }
            }
            // Invites still open in rooms that wait for this player.
            foreach (Room room in rooms.Values.Where(r => r.Invited.Contains(account.Id)))
            {
                Account host = FindAccount(room.HostId);
                activity.friend_challenge_activity_data.Add(new friend_challenge { user_id = room.HostId, display_name = host != null ? host.Name : string.Empty, room_pid = room.Id });
            }
            Send(client, new req { type = req.type_enum.FRIENDS_ACTIVITY, friends_activity_data = activity });
        }

        // The player's last link ended: the online friends who saw it online hear it went offline.
        void AnnounceOffline(Account account)
        {
            foreach (ClientConnection friendClient in FriendsOf(account).Select(f => ClientOf(f.Id)).Where(f => f != null && f.KnownFriends.Contains(account.Id)))
            {
                if (!Setting(account, setting.setting_enum.DO_NOT_DISTURB) && !Setting(friendClient.Account, setting.setting_enum.TURN_OFF_INCOMING_EVENTS))
                {
                    Send(friendClient, new req { type = req.type_enum.FRIEND_ONLINE, friend_online_data = new friend_online { user_id = account.Id, display_name = account.Name, is_online = false } });
                }
            }
        }

        #endregion

        #region Rooms

        Room FindRoom(string roomId)
        {
            Room room;
            return roomId != null && rooms.TryGetValue(roomId, out room) ? room : null;
        }

        Room RoomOf(string accountId)
        {
            return rooms.Values.FirstOrDefault(r => r.Joined.Contains(accountId));
        }

        void SendRoomResponse(ClientConnection client, room_response.response_to_enum type, room_response.result_enum result, string roomId)
        {
            Send(client, new req { type = req.type_enum.ROOM_RESPONSE, room_response_data = new room_response { type = type, result = result, room_pid = roomId } });
        }

        // Every member gets the whole room state on each change.
        void SendRoomStatus(Room room, int countdown = 0)
        {
            foreach (string member in room.Joined)
            {
                ClientConnection client = ClientOf(member);
                if (client == null)
                {
                    continue;
                }
                room_status_changed status = new room_status_changed
                {
                    room_pid = room.Id,
                    host_id = room.HostId,
                    tier_id = room.TierId,
                    countdown = countdown,
                    room_status = room.Status
                };
                status.joined_users.AddRange(room.Joined);
                status.invited_users.AddRange(room.Invited);
                status.playing_users.AddRange(room.Playing);
                Send(client, new req { type = req.type_enum.ROOM_STATUS_CHANGED, room_status_changed_data = status });
            }
        }

        void OnRoomCreate(ClientConnection client, req message)
        {
            LeaveRoom(client.Account.Id, RoomOf(client.Account.Id));
            Room room = new Room { Id = "room" + nextRoomId++, HostId = client.Account.Id };
            room.Joined.Add(client.Account.Id);
            rooms[room.Id] = room;
            SendRoomResponse(client, room_response.response_to_enum.ROOM_CREATE, room_response.result_enum.OK, room.Id);
        }

        // Only the host invites; the invite is forwarded to the friend when connected, and kept for
        // its next session (FRIENDS_ACTIVITY) otherwise.
        void OnRoomInviteRequest(ClientConnection client, req message)
        {
            room_invite_request invite = message.room_invite_request_data;
            Room room = FindRoom(invite.room_pid);
            if (room == null || room.HostId != client.Account.Id || FindAccount(invite.friend_id) == null
                || room.Joined.Contains(invite.friend_id) || room.Invited.Contains(invite.friend_id))
            {
                return;
            }
            room.Invited.Add(invite.friend_id);
            ClientConnection friendClient = ClientOf(invite.friend_id);
            if (friendClient != null)
            {
                Send(friendClient, new req { type = req.type_enum.ROOM_INVITE_REQUEST, room_invite_request_data = new room_invite_request { room_pid = room.Id, host_id = room.HostId, friend_id = invite.friend_id } });
            }
            SendRoomStatus(room);
        }

        void OnRoomInviteResponse(ClientConnection client, req message)
        {
            room_invite_response answer = message.room_invite_response_data;
            string userId = client.Account.Id;
            Room room = FindRoom(answer.room_pid);
            bool wasInvited = room != null && room.Invited.Remove(userId);
            if (!answer.accept)
            {
                if (wasInvited)
                {
                    SendRoomStatus(room);
                }
                return;
            }
            if (!wasInvited || room.Joined.Count >= 6)
            {
                SendRoomResponse(client, room_response.response_to_enum.ROOM_INVITE, room_response.result_enum.ERROR, answer.room_pid);
                return;
            }
            LeaveRoom(userId, RoomOf(userId));
            room.Joined.Add(userId);
            SendRoomResponse(client, room_response.response_to_enum.ROOM_INVITE, room_response.result_enum.OK, room.Id);
            SendRoomStatus(room);
        }

        // The next joined member becomes host when the host leaves; an empty room closes.
        void LeaveRoom(string userId, Room room)
        {
            if (room == null || !(room.Joined.Remove(userId) | room.Invited.Remove(userId)))
            {
                return;
            }
            room.Playing.Remove(userId);
            if (room.Joined.Count == 0)
            {
                rooms.Remove(room.Id);
                return;
            }
            if (room.HostId == userId)
            {
                room.HostId = room.Joined[0];
            }
            if (room.Status == room_status_changed.status_enum.WAITING_FOR_MATCH)
            {
                room.StartAnswers.Remove(userId);
                ResolveMatchStartIfAnswered(room);
            }
            SendRoomStatus(room);
        }

        void OnRoomTierChanged(ClientConnection client, req message)
        {
            Room room = FindRoom(message.room_status_changed_data.room_pid);
            if (room == null || room.HostId != client.Account.Id || message.room_status_changed_data.tier_id < 0)
            {
                return;
            }
            room.TierId = message.room_status_changed_data.tier_id;
            SendRoomStatus(room);
        }

        // The host asks; every member (host included) answers within the countdown.
        void OnRoomStartMatchRequest(ClientConnection client, req message)
        {
            room_start_match_request request = message.room_start_match_request_data;
            Room room = FindRoom(request.room_pid);
            if (room == null || room.HostId != client.Account.Id || room.Joined.Count < 2
                || room.Status == room_status_changed.status_enum.WAITING_FOR_MATCH || room.Status == room_status_changed.status_enum.PLAYING)
            {
                return;
            }
            room.Status = room_status_changed.status_enum.WAITING_FOR_MATCH;
            room.StartAnswers.Clear();
            int round = ++room.StartRound;
            // The countdown status first: any status after an answer consumes the client's yes
            // (FriendsChallenges.UpdateMatchStatus).
            SendRoomStatus(room, RoomMatchCountdownMs);
            foreach (string member in room.Joined.Where(m => m != room.HostId))
            {
                ClientConnection memberClient = ClientOf(member);
                if (memberClient != null)
                {
                    Send(memberClient, message);
                }
            }
            After(RoomMatchCountdownMs / 1000f, () =>
            {
                if (room.StartRound == round && room.Status == room_status_changed.status_enum.WAITING_FOR_MATCH)
                {
                    ResolveMatchStart(room);
                }
            });
        }

        void OnRoomStartMatchResponse(ClientConnection client, req message)
        {
            Room room = RoomOf(client.Account.Id);
            if (room == null || room.Status != room_status_changed.status_enum.WAITING_FOR_MATCH)
            {
                return;
            }
            room.StartAnswers[client.Account.Id] = message.room_start_match_response_data.accept;
            ResolveMatchStartIfAnswered(room);
        }

        void ResolveMatchStartIfAnswered(Room room)
        {
            if (room.Joined.All(m => room.StartAnswers.ContainsKey(m)))
            {
                ResolveMatchStart(room);
            }
        }

        // Two or more who accepted play a match on the room's tier; otherwise the start is aborted.
        void ResolveMatchStart(Room room)
        {
            List<string> players = room.Joined.Where(m => room.StartAnswers.ContainsKey(m) && room.StartAnswers[m] && ClientOf(m) != null).ToList();
            if (players.Count < 2)
            {
                room.Status = room_status_changed.status_enum.NONE;
                foreach (string member in room.Joined)
                {
                    ClientConnection memberClient = ClientOf(member);
                    if (memberClient != null)
                    {
                        SendRoomResponse(memberClient, room_response.response_to_enum.ROOM_START_MATCH, room_response.result_enum.GAME_ABORTED, room.Id);
                    }
                }
                SendRoomStatus(room);
                return;
            }
            room.Status = room_status_changed.status_enum.STARTING;
            SendRoomStatus(room);
            room.Status = room_status_changed.status_enum.PLAYING;
            room.Playing = players;
            SendRoomStatus(room);
            StartRoomMatch(players.Select(ClientOf).ToList(), room.TierId, room.Id);
            After(1f, () => WatchRoomMatch(room));
        }

        // Once every player's match is over the room is free for the next one.
        void WatchRoomMatch(Room room)
        {
            if (!rooms.ContainsKey(room.Id) || room.Status != room_status_changed.status_enum.PLAYING)
            {
                return;
            }
            if (room.Playing.Any(p => ClientOf(p) != null && ClientOf(p).Match != null))
            {
                After(1f, () => WatchRoomMatch(room));
                return;
            }
            room.Status = room_status_changed.status_enum.NONE;
            room.Playing = new List<string>();
            SendRoomStatus(room);
        }

        partial void StartRoomMatch(List<ClientConnection> players, int tierId, string roomId);

        void OnRoomChatMessage(ClientConnection client, req message)
        {
            Room room = RoomOf(client.Account.Id);
            if (room == null)
            {
                return;
            }
            message.room_chat_message_data.user_id = client.Account.Id;
            foreach (string member in room.Joined.Where(m => m != client.Account.Id))
            {
                ClientConnection memberClient = ClientOf(member);
                if (memberClient != null)
                {
                    Send(memberClient, message);
                }
            }
        }

        // Phrases of a player or of a bot it runs, to the other players of its match (also on the
        // reward page, after the match ended).
        void OnMatchChatMessage(ClientConnection client, req message)
        {
            Match match = client.Match ?? client.ChatMatch;
            if (match == null)
            {
                return;
            }
            foreach (MatchPlayer player in match.Players.Where(p => p.Client != null && p.Client != client && p.Client.ChatMatch == match))
            {
                Send(player.Client, message);
            }
        }

        #endregion

        #region Facebook account

        // The guest account itself becomes the Facebook account, unless that Facebook user already
        // has one.
        void OnUpgradeGuest(ClientConnection client, req message)
        {
            string facebookToken = message.upgrade_guest_request_data.facebook_token;
            Account account = client.Account;
            bool taken = Accounts.Values.Any(a => a != account && a.FacebookToken == facebookToken);
            upgrade_guest_result result = new upgrade_guest_result();
            if (string.IsNullOrEmpty(facebookToken) || taken || account.Realm == create_session.realm_enum.FACEBOOK)
            {
                result.result = upgrade_guest_result.result_enum.ERROR;
            }
            else
            {
                account.Realm = create_session.realm_enum.FACEBOOK;
                account.FacebookToken = facebookToken;
                // The Facebook stand-in's token is its user id, which is also its profile name.
                account.FacebookId = facebookToken;
                account.Name = facebookToken;
                // The shipped configuration's Facebook bonus, paid once: an account upgrades once.
                account.HardCurrency += (ulong)LoadSheet("general").Where(r => Value(r, "key") == "facebookBonusCash").Sum(r => Int(r, "value"));
                result.result = upgrade_guest_result.result_enum.OK;
            }
            Send(client, new req { type = req.type_enum.UPGRADE_GUEST_RESPONSE, upgrade_guest_response_data = result });
        }

        // Each invited friend who joined (a Facebook account with that id) pays the configured
        // referral reward once.
        void OnRewardFacebookReferrals(ClientConnection client, req message)
        {
            Account account = client.Account;
            foreach (string facebookId in message.reward_facebook_referrals_data)
            {
                bool joined = Accounts.Values.Any(a => a != account && a.Realm == create_session.realm_enum.FACEBOOK && a.FacebookId == facebookId);
                if (joined && account.RewardedReferrals.Add(facebookId))
                {
                    account.SoftCurrency += ulong.Parse(Value(LoadSheet("general").First(r => Value(r, "key") == "facebookReferralRewardCoins"), "value"));
                }
            }
        }

        #endregion
    }
}
