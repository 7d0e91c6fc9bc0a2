/*
 * Forwards a transaction-validation message to the server over TCP. The server's verdict is handed
 * to the validator component on the in-app purchase object, when that object carries one.
 */
using golf;
using JalneLio.Validation.Implementations;

public class OnValidateTransaction : BaseCallbackHandler
{
    public OnValidateTransaction()
    {
        RegisterEvent(req.type_enum.VALIDATE_TRANSACTION_RESULT, Receive);
    }

    void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        validate_transaction_result result = e.response.validate_transaction_response_data;
        // The validator is looked up again on every reply, and when the component is missing the
        // result is simply discarded.
        GolfServerInappValidator golfServ = GolfInApps.Instance.gameObject.GetComponent<GolfServerInappValidator>();
        if (golfServ != null)
        {
            golfServ.OnGolfServerInappValidationResult(result);
        }
    }

    public static void Request(validate_transaction validationMessage)
    {
        // A null message is dropped without sending anything.
        if (validationMessage == null)
        {
            return;
        }

        req req = new req();
        req.type = req.type_enum.VALIDATE_TRANSACTION;
        req.validate_transaction_request_data = validationMessage;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }


}
