using System.Collections.Generic;

/// <summary>
/// The ball powers the player owns (products 9000 and up), and spending one of them.
/// </summary>
public class BallPowerManager : Manager<BallPowerManager>
{
    public class EquippedBallPower
    {
        public int Id;
        public int Quantity;
    }

    private static readonly int[] POWER_IDS = { 9000, 9001, 9002 };

    private readonly List<EquippedBallPower> powers = new List<EquippedBallPower>();

    public void initialize()
    {
        powers.Clear();
    }

    public List<EquippedBallPower> GetEquippedBallPowers()
    {
        powers.Clear();
        foreach (int id in POWER_IDS)
        {
            powers.Add(new EquippedBallPower { Id = id, Quantity = PlayerData.Instance.UserProducts.GetQuantity(id) });
        }
        return powers;
    }

    /// <summary>
    /// One unit is spent on the server and in the local inventory.
    /// </summary>
    public void ConsumeBallPower(int id)
    {
        int quantity = PlayerData.Instance.UserProducts.GetQuantity(id);
        if (quantity <= 0)
        {
            return;
        }
        PlayerData.Instance.UserProducts.SetProduct(id, quantity - 1, false);
        OnPerkRequest.Send(id);
    }
}
