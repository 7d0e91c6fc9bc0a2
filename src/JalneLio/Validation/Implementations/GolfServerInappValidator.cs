using Mit_InApps;
using UnityEngine;

namespace JalneLio.Validation.Implementations
{
    /// <summary>
    /// Sits on the GolfInApps object: reports the game server's verdict on a store purchase to the
    /// billing SDK (which tells Adjust).
    /// </summary>
    public class GolfServerInappValidator : MonoBehaviour
    {
        public void OnGolfServerInappValidationResult(golf.validate_transaction_result result)
        {
            InAppManager.ValidationState state;
            switch (result.result)
            {
                case golf.validate_transaction_result.result_enum.PASSED:
                    state = InAppManager.ValidationState.Passed;
                    break;
                case golf.validate_transaction_result.result_enum.FAILED:
                    state = InAppManager.ValidationState.Failed;
                    break;
                case golf.validate_transaction_result.result_enum.NOT_VERIFIED:
                    state = InAppManager.ValidationState.NotVerified;
                    break;
                default:
                    state = InAppManager.ValidationState.Unknown;
                    break;
            }
            InAppManager.ReportValidationState(result.product_id, state);
        }
    }
}
