/// <summary>
/// Builds the local player's description for room match messages.
/// </summary>
public class GolfPlayerHelper
{
    public static golf.golf_player BuildPlayerCustomization()
    {
        golf.golf_player player = new golf.golf_player();
        player.user_id = PlayerData.Instance.Id;
        player.display_name = GameManager.Instance.ThePlayer.PlayerDisplayName;
        player.level = PlayerData.Instance.ActivityDetails.Level;
        // The ball color is sent as -1, while the equipped ball items go in equipped_items below.
        player.ball_color = -1;
        player.equipped_items = new golf.customization_info();
        CustomizationDataHolder holder = Manager<CustomizationDataHolder>.Get();
        // AddRange copies the slot lists as they are now, so a new message must be built after the
        // player changes equipment.
        player.equipped_items.ball_items.AddRange(holder.GetDataList(CustomizationDataHolder.BALL_SLOT));
        player.equipped_items.clubs.AddRange(holder.GetDataList(ClubsManager.CLUBS_SLOT));
        return player;
    }
}
