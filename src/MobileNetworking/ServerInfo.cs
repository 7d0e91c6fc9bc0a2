using System;

namespace MobileNetworking
{
    /// <summary>
    /// Base of a server entry; ServerData inherits it, so both names reach the one category enum.
    /// </summary>
    [Serializable]
    public class ServerInfo
    {
        // Order matches GolfNetworkManager.serverDataList (indices 0 to 7).
        public enum ServerCategory
        {
            Staging,
            Jaldetec,
            Development,
            Local,
            Renvedex,
            Gentile,
            Live,
            Lorledor
        }
    }
}
