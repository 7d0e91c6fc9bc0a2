// Stand-in for the Mit_Goliath_Native analytics SDK wrapper: logs the events it is asked to post.
using System.Collections.Generic;
using UnityEngine;

namespace Mit_Goliath_Native
{
    public abstract class GoliathManager : MonoBehaviour
    {
        public enum Environment
        {
            Development,
            Production
        }

        protected static GoliathManager instance;

        private bool started;
        private string userId = string.Empty;
        private string sessionId = string.Empty;

        protected void Awake()
        {
            instance = this;
        }

        public void GoliathStart()
        {
            started = true;
            Debug.Log("Goliath: start (" + GetEnvironment() + ")");
        }

        public void GoliathStop()
        {
            started = false;
            Debug.Log("Goliath: stop");
        }

        public void SetUserId(string id)
        {
            userId = id;
        }

        public void SetSessionId(string id)
        {
            sessionId = id;
        }

        public void PostClientInitEvent(bool notificationsEnabled, string notificationToken, string fbUserId, string fbToken,
                                        string birthday, string gender, bool isJailbroken, string user_id, string session_id)
        {
            Debug.Log("Goliath: client init user " + user_id + " session " + session_id + " facebook " + fbUserId);
        }

        // Events posted while stopped are dropped.
        public void PostEvent(string eventName, Dictionary<string, object> parameters)
        {
            if (!started)
            {
                return;
            }
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, object> pair in parameters)
            {
                pairs.Add(pair.Key + "=" + pair.Value);
            }
            Debug.Log("Goliath: " + eventName + " user " + userId + " session " + sessionId + " " + string.Join(" ", pairs));
        }

        protected abstract Environment GetEnvironment();
    }
}
