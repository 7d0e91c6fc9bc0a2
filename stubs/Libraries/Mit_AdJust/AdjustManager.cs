// Stand-in for the Mit_AdJust attribution SDK wrapper: logs the events it is asked to track.
using System.Collections.Generic;
using Mit_InApps;
using UnityEngine;

namespace Mit_AdJust
{
    public abstract class AdjustManager : MonoBehaviour
    {
        public class Implementation
        {
            public void TrackEvent(string eventToken)
            {
                Debug.Log("Adjust: event " + eventToken);
            }

            public void TrackEvent(string eventToken, Dictionary<string, string> parameters)
            {
                List<string> pairs = new List<string>();
                foreach (KeyValuePair<string, string> pair in parameters)
                {
                    pairs.Add(pair.Key + "=" + pair.Value);
                }
                Debug.Log("Adjust: event " + eventToken + " " + string.Join(" ", pairs));
            }
        }

        protected static AdjustManager instance;

        protected Implementation implementation = new Implementation();

        protected void Awake()
        {
            instance = this;
            InAppManager.ValidationStateReported -= OnValidationStateReported;
            InAppManager.ValidationStateReported += OnValidationStateReported;
        }

        // No dashboard tokens here: an event's token is its name.
        public string GetEventToken(string eventName)
        {
            return eventName;
        }

        public void TrackPurchase(string currencyCode, double price, bool isTest)
        {
            Debug.Log("Adjust: purchase " + price + " " + currencyCode + (isTest ? " (test)" : ""));
        }

        private void OnValidationStateReported(string productId, InAppManager.ValidationState state)
        {
            if (instance != this)
            {
                return;
            }
            switch (state)
            {
            case InAppManager.ValidationState.Passed:
                Game_OnValidationStatePassed(productId);
                break;
            case InAppManager.ValidationState.Failed:
                Game_OnValidationStateFailed(productId);
                break;
            case InAppManager.ValidationState.NotVerified:
                Game_OnValidationStateNotVerified(productId);
                break;
            default:
                Game_OnValidationStateUnknown(productId);
                break;
            }
        }

        protected abstract void Game_OnValidationStatePassed(string productId);

        protected abstract void Game_OnValidationStateFailed(string productId);

        protected abstract void Game_OnValidationStateUnknown(string productId);

        protected abstract void Game_OnValidationStateNotVerified(string productId);
    }
}
