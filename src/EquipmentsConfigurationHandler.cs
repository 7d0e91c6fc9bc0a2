/// <summary>
/// Created with the other handlers; nothing in the game reads its data yet.
/// </summary>
public class EquipmentsConfigurationHandler : ConfigHandler
{
}
