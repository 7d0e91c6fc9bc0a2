/// <summary>
/// The shop as a page under the footer: it shows the shop content without its own footer.
/// </summary>
public class UIShopPage : UIPage
{
    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        UIManager.Instance.Show<UIShopPopup>().ToggleAddedFooter(false);
        UIManager.Instance.Get<UIFooter>().SelectButton(FooterButtonIds.SHOP);
        UIManager.Instance.Get<UIHeader>().SetupLayout(UIHeader.Layout.AllButtons);
    }

    protected override void InvokeHideStart()
    {
        base.InvokeHideStart();
        UIManager.Instance.Hide<UIShopPopup>();
    }

    /// <summary>
    /// A soft-currency product or deal, by its purchase id.
    /// </summary>
    public void Signal_OnBuyRelease(string purchaseId)
    {
        Manager<SoftPurchasesManager>.Get().Purchase(purchaseId);
    }
}
