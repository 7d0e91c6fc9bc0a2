/*
 * Holds, for each opponent match id, ball and clubs customization handlers filled from
 * CustomizationDataHolder. OpponentDataArrived destroys every CharacterCustomizationHandler
 * component on this object and rebuilds the list with one entry per index from zero up to the
 * highest opponent id.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The opponents' equipped items for the current match, indexed by their match id.
/// </summary>
public class GolfOpponentsCustomizationManager : Manager<GolfOpponentsCustomizationManager>
{
    public class OpponentCustomization
    {
        private readonly Dictionary<int, CharacterCustomizationHandler> handlers = new Dictionary<int, CharacterCustomizationHandler>();

        public OpponentCustomization(GolfOpponentsCustomizationManager owner, int playerId)
        {
            CustomizationDataHolder holder = Manager<CustomizationDataHolder>.Get();
            // Each opponent gets two handler components on the manager's own game object, keyed by
            // slot.
            foreach (int slot in new[] { CustomizationDataHolder.BALL_SLOT, ClubsManager.CLUBS_SLOT })
            {
                CharacterCustomizationHandler handler = owner.gameObject.AddComponent<CharacterCustomizationHandler>();
                handler.SetEquippedItems(holder.GetOpponentDataList(playerId, slot));
                handlers.Add(slot, handler);
            }
        }

        public CharacterCustomizationHandler GetCustomizationHandlerForSlot(int slot)
        {
            // Only the ball and clubs slots are stored; any other slot makes the dictionary lookup
            // throw KeyNotFoundException.
            return handlers[slot];
        }
    }

    public List<OpponentCustomization> opponentCustomizationManagers = new List<OpponentCustomization>();

    /// <summary>
    /// Rebuilds the list so that entry i holds the items of the player with match id i.
    /// </summary>
    public void OpponentDataArrived()
    {
        foreach (CharacterCustomizationHandler handler in GetComponents<CharacterCustomizationHandler>())
        {
            Destroy(handler);
        }
        opponentCustomizationManagers.Clear();
        List<int> ids = Manager<CustomizationDataHolder>.Get().GetOpponentIds();
        // The count is the highest id plus one, so ids 0 and 2 give three entries, and index 1 is
        // built from whatever the holder returns for player 1.
        int count = ids.Count == 0 ? 0 : ids.Max() + 1;
        for (int i = 0; i < count; i++)
        {
            opponentCustomizationManagers.Add(new OpponentCustomization(this, i));
        }
    }
}
