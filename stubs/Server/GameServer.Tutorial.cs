// Stand-in for the game server's tutorial side: the progress the client reports (TUTORIAL_SHOWN).
using golf;

namespace GolfServer
{
    public partial class GameServer
    {
        // A new account starts at index 0 (Account.TutorialIndex); every session state carries the
        // stored progress back.
        partial void RegisterTutorialHandlers()
        {
            Handle(req.type_enum.TUTORIAL_SHOWN, (c, r) =>
            {
                c.Account.TutorialIndex = r.tutorial_shown_data.index;
                c.Account.TutorialCompletedStates = new System.Collections.Generic.List<int>(r.tutorial_shown_data.completed_states);
            });
        }
    }
}
