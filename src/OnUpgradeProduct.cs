/*
 * Builds an upgrade-product request and sends it over TCP. When the matching result message
 * arrives, it reports success or failure to the clubs manager, passing the purchase id parsed as
 * an integer.
 */
using golf;

public class OnUpgradeProduct : BaseCallbackHandler
{
    public OnUpgradeProduct()
    {
        RegisterEvent(req.type_enum.UPGRADE_PRODUCT_RESULT, Receive);
    }

    public static void Request(int productId, int quantity)
    {
        upgrade_product request = new upgrade_product();
        request.id = productId;
        request.quantity = quantity;

        req req = new req();
        req.type = req.type_enum.UPGRADE_PRODUCT;
        req.upgrade_product_data = request;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        upgrade_product_result result = e.response.upgrade_product_result_data;

        if (result.result == upgrade_product_result.result_enum.OK)
        {
            // purchase_id arrives as a string, and int.Parse throws if it is not a plain integer,
            // in which case neither manager callback runs.
            Manager<ClubsManager>.Instance.OnUpgradeBallResults(int.Parse(result.purchase_id));
        }
        else
        {
            Manager<ClubsManager>.Instance.OnUpgradeProductError(int.Parse(result.purchase_id));
        }

    }
}
