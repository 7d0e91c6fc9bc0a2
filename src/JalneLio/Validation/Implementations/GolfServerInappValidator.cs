using Mit_InApps;
using UnityEngine;

namespace JalneLio.Validation.Implementations
{
    /// <summary>
    /// Sits on the GolfInApps object: sends a store purchase to the game server for validation and
    /// reports the server's verdict to the billing SDK (which tells Adjust).
    /// </summary>
    public class GolfServerInappValidator : MonoBehaviour
    {
        public void Validate(string productId, string transactionId, string receipt)
        {
            OnValidateTransaction.Request(new golf.validate_transaction { product_id = productId, transaction_id = transactionId, receipt = receipt });
        }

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
