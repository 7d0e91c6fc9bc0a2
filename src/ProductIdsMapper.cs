/// <summary>
/// Tells what a product id stands for. Currencies have fixed ids; clubs, club cards and bags are
/// the ids of the club and bag tables; customization items use the ranges of
/// CharacterCustomizationManager.
/// </summary>
public class ProductIdsMapper
{
    public const int SOFT_CURRENCY_ID = 3000;
    public const int HARD_CURRENCY_ID = 3001;

    public static bool ProductIsSoftCurrency(object items_id)
    {
        return ToId(items_id) == SOFT_CURRENCY_ID;
    }

    public static bool ProductIsHardCurrency(object items_id)
    {
        return ToId(items_id) == HARD_CURRENCY_ID;
    }

    public static bool ProductIsClub(int id)
    {
        ClubConfigurationHandler clubs = ConfigurationManager.Instance.ClubConfig;
        return clubs != null && clubs.ClubConfigsById.ContainsKey(id);
    }

    public static bool ProductIsClubQuantity(int id)
    {
        ClubConfigurationHandler clubs = ConfigurationManager.Instance.ClubConfig;
        return clubs != null && clubs.ClubConfigs.Exists(c => c.QuantityId == id);
    }

    public static bool ProductIsBag(object product_id)
    {
        return !IsCurrency(product_id) && ConfigurationManager.Instance.BoxesConfigHandler.GetBoxConfig(ToId(product_id)) != null;
    }

    public static bool ProductIsTimedBag(object items_id)
    {
        return !IsCurrency(items_id) && ConfigurationManager.Instance.BoxesConfigHandler.GetTimedBoxConfig(ToId(items_id)) != null;
    }

    private static bool IsCurrency(object id)
    {
        return ProductIsSoftCurrency(id) || ProductIsHardCurrency(id);
    }

    private static int ToId(object id)
    {
        return System.Convert.ToInt32(id);
    }
}
