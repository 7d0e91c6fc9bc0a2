using System.Collections.Generic;
using golf;

/// <summary>
/// The shop deals the server offers the player (each a product, quantity and soft price).
/// </summary>
public class DealsManager : Manager<DealsManager>
{
    public List<shop_card> Deals = new List<shop_card>();

    public void SetupDeals(shop_cards data)
    {
        Deals = data == null ? new List<shop_card>() : new List<shop_card>(data.cards);
    }

    public shop_card GetDeal(string productId)
    {
        return Deals.Find(deal => deal.product_id == productId);
    }
}
