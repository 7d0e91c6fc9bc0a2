/*
 * Handles USERS_JOINED by logging, as a warning, a fixed prefix followed by every queued user id,
 * each followed by a space.
 */
using golf;
using UnityEngine;

public class OnPlayerJoin : BaseCallbackHandler {
	
	public OnPlayerJoin()
    {
        RegisterEvent(req.type_enum.USERS_JOINED, Receive);
    }
    
    void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
		string result = "Utenti ora in coda: ";

		foreach(string userId in e.response.users_joined_data.users_queue)
		{
			result += userId + " ";
		}

		Debug.LogWarning(result);
    }
}
