// Stand-in for the Mit_InApps in-app billing SDK: no store here; it only passes on the server's validation verdicts.
using System;
using UnityEngine;

namespace Mit_InApps
{
    public class InAppManager : MonoBehaviour
    {
        public enum ValidationState
        {
            Unknown,
            Passed,
            Failed,
            NotVerified
        }

        // Raised when the game's validator reports the server's verdict on a purchase.
        public static event Action<string, ValidationState> ValidationStateReported;

        // Store product ids carry the app's id as header ("com.studio.game.gems_1" -> "gems_1").
        public static string RemoveProductIdHeader(string productId)
        {
            if (string.IsNullOrEmpty(productId))
            {
                return productId;
            }
            return productId.Substring(productId.LastIndexOf('.') + 1);
        }

        public static void ReportValidationState(string productId, ValidationState state)
        {
            Debug.Log("InApps: validation of " + productId + " " + state);
            if (ValidationStateReported != null)
            {
                ValidationStateReported(productId, state);
            }
        }
    }
}
