/// <summary>
/// Privacy policy and ad consent settings: the same key/value form as the general settings, read
/// from the "gdpr" sheet.
/// </summary>
public class GdprConfigHandler : GeneralConfigHandler
{
    protected override string SheetName
    {
        get { return "gdpr"; }
    }
}
