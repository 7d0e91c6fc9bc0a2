/*
 * Reports a shown tutorial step by index, with an optional list of completed states.
 */
using UnityEngine;
using System.Collections.Generic;
using golf;

public class OnTutorialShown : BaseCallbackHandler
{
	public OnTutorialShown() {}

    public static void Send(int index, List<int> completedStates = null)
    {
        tutorial_shown tutorial_shown = new tutorial_shown();
        tutorial_shown.index = index;
        // Null leaves the message's list as created; otherwise every state is appended in order.
        if (completedStates != null)
        {
            tutorial_shown.completed_states.AddRange(completedStates);
        }

        req request = new req();
        request.type = req.type_enum.TUTORIAL_SHOWN;
        request.tutorial_shown_data = tutorial_shown;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, request);
    }
}
