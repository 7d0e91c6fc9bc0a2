using JalneLio.Validation.Implementations;
using Mit_InApps;
using UnityEngine;

/// <summary>
/// The game's in-app billing: the store (InAppManager) and whether the player has ever paid, as
/// the server says. Purchases are validated by the server through GolfServerInappValidator.
/// </summary>
public class GolfInApps : InAppManager
{
    private static GolfInApps instance;

    public static GolfInApps Instance
    {
        get
        {
            if (instance == null)
                instance = new GameObject(typeof(GolfInApps).Name).AddComponent<GolfInApps>();
            return instance;
        }
    }

    public bool UserIsPurchaser { get; private set; }

    void Awake()
    {
        instance = this;
        if (GetComponent<GolfServerInappValidator>() == null)
            gameObject.AddComponent<GolfServerInappValidator>();
    }

    public void OnSessionStateReceived(bool isPayingCustomer)
    {
        UserIsPurchaser = isPayingCustomer;
    }

    /// <summary>
    /// The store gives no catalogue here, so there is no localized price or currency.
    /// </summary>
    public double GetLocalizedNumericPrice(string sanitizedProductId)
    {
        return 0d;
    }

    public string GetCurrencyCode(string sanitizedProductId)
    {
        return string.Empty;
    }
}
