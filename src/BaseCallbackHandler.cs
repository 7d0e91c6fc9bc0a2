using golf;

/// <summary>
/// Base of the On* message handlers. GolfNetworkManager creates one of each subclass by reflection
/// (this class included), so it stays concrete with a public parameterless constructor.
/// </summary>
public class BaseCallbackHandler
{
    protected void RegisterEvent(req.type_enum type, NetworkEventHandler.EventHandler handler)
    {
        GolfNetworkManager.Instance.RegisterToEventByType(NetworkManager.EventType.Message, type, handler);
    }
}
