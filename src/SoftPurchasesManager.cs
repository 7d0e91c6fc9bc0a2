using golf;

/// <summary>
/// Purchases paid with soft currency: shop rows ("shopList": id, productId, quantity, price,
/// priceType) and the server's deals. The server debits and credits; its updates are applied here.
/// </summary>
public class SoftPurchasesManager : Manager<SoftPurchasesManager>
{
    /// <summary>
    /// The soft price of a shop row or deal; -1 when unknown or not sold for soft currency. A deal
    /// row of the shop table sells only as one of the server's deals.
    /// </summary>
    public static int GetSoftPrice(string purchaseId, bool isDeal)
    {
        if (isDeal)
        {
            shop_card deal = Manager<DealsManager>.Get().GetDeal(purchaseId);
            return deal == null ? -1 : deal.price;
        }
        ConfigurationRow row = ConfigurationParser.GetList("shopList").Find(r => r.GetString("id") == purchaseId);
        return row == null || row.GetString("priceType") == "cash" || row.GetBool("deal") ? -1 : row.GetInt("price", 0);
    }

    /// <summary>
    /// Without the price in the wallet the shop turns to its soft currency section instead.
    /// </summary>
    public void Purchase(string purchaseId)
    {
        bool isDeal = Manager<DealsManager>.Get().GetDeal(purchaseId) != null;
        int price = GetSoftPrice(purchaseId, isDeal);
        if (price < 0)
        {
            return;
        }
        if (!PlayerData.Instance.CurrenciesData.CanAfford(CostData.CurrencyTypes.SoftCurrency, price))
        {
            UIManager.Instance.Get<UIHeader>().GoToShopSection("SoftCurrency");
            return;
        }
        OnPurchaseProduct.Request(purchaseId, 1, isDeal);
    }

    public void ReceiveSoftPurchase(purchase_product_result response)
    {
        if (response.result == purchase_product_result.result_enum.OK)
        {
            PlayerData.Instance.ApplyUpdates(response.product_updates);
            GolfAnalytics.Instance.OnVirtualPurchase(response);
            UIManager.Instance.Get<UIHeader>().UpdateCurrency();
            UIManager.Instance.Get<UIShopPopup>().ListProducts();
        }
        else
        {
            string message = response.result == purchase_product_result.result_enum.INSUFFICIENT_FUNDS ? "feedback_insufficient_funds" : "purchase_server_error";
            UIManager.Instance.Show<UIFeedbackPopup>().Setup("feedback_error", message, "menu_continue");
        }
    }
}
