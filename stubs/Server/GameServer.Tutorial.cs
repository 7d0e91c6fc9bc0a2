// Stand-in for the game server's tutorial side: the progress the client reports (TUTORIAL_SHOWN).
using System;
using System.IO;
using System.Linq;
using golf;

namespace GolfServer
{
    public partial class GameServer
    {
        // A folder where the progress is also kept per device (the guest's openuid), so a restarted
        // server knows a device that already played the tutorial; null keeps it in memory only.
        public string TutorialFolder;

        // A new account starts at index 0 (Account.TutorialIndex); every session state carries the
        // stored progress back.
        partial void RegisterTutorialHandlers()
        {
            Handle(req.type_enum.TUTORIAL_SHOWN, (c, r) =>
            {
                c.Account.TutorialIndex = r.tutorial_shown_data.index;
                c.Account.TutorialCompletedStates = new System.Collections.Generic.List<int>(r.tutorial_shown_data.completed_states);
                string file = TutorialFile(c.Account);
                if (file != null)
                {
                    File.WriteAllText(file, c.Account.TutorialIndex + ";" + string.Join(",", c.Account.TutorialCompletedStates));
                }
            });
        }

        partial void FillTutorialSessionState(ClientConnection client, session_state state)
        {
            Account account = client.Account;
            string file = TutorialFile(account);
            if (file == null || account.TutorialIndex != 0 || account.TutorialCompletedStates.Count > 0 || !File.Exists(file))
            {
                return;
            }
            string[] parts = File.ReadAllText(file).Split(';');
            account.TutorialIndex = int.Parse(parts[0]);
            account.TutorialCompletedStates = parts[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
            state.tutorial_data = new tutorial_data { index = account.TutorialIndex };
            state.tutorial_data.completed_states.AddRange(account.TutorialCompletedStates);
        }

        string TutorialFile(Account account)
        {
            return TutorialFolder == null || string.IsNullOrEmpty(account.GuestId) ? null : Path.Combine(TutorialFolder, "tutorial-" + account.GuestId + ".txt");
        }
    }
}
