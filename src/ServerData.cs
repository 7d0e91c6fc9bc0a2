using System;
using golf;

/// <summary>
/// One game server entry of GolfNetworkManager.serverDataList.
/// </summary>
[Serializable]
public class ServerData : MobileNetworking.ServerInfo
{
    public ServerCategory Category = ServerCategory.Development;
    public string DisplayName = "Local";
    public string Url = "127.0.0.1";
    public int ServerPort = 7777;
    // Server version and cluster, from the session state.
    public string Id = string.Empty;

    public void SetProps(server_props props)
    {
        if (props != null)
        {
            Id = " " + props.version + "/" + props.cluster;
        }
    }
}
