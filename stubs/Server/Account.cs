// Stand-in for the game server: a player account kept in memory (partial: area files add fields).
using System.Collections.Generic;
using golf;

namespace GolfServer
{
    public partial class Account
    {
        public readonly string Id;
        // The authentication token the client keeps and sends back in create_session.
        public readonly string Token;
        public string Name;
        public create_session.realm_enum Realm;
        public string GuestId;
        public string FacebookId;
        // Facebook identity the stand-in trusts (create_session.password / upgrade_guest.facebook_token).
        public string FacebookToken;
        public string CountryCode = "US";
        public string AdToken;
        public ulong SoftCurrency = 500;
        public ulong HardCurrency = 20;
        public int Level = 1;
        public int Xp;
        public int TutorialIndex;
        public List<int> TutorialCompletedStates = new List<int>();
        public bool RateItEnabled = true;
        public Dictionary<setting.setting_enum, bool> Settings = new Dictionary<setting.setting_enum, bool>();
        public List<int> EquippedBalls = new List<int>();
        public List<int> EquippedClubs = new List<int>();
        // Owned items by product id, with quantity and level.
        public Dictionary<int, user_product> Products = new Dictionary<int, user_product>();

        public Account(string id, string token)
        {
            Id = id;
            Token = token;
            AdToken = "ad-" + token;
        }
    }
}
