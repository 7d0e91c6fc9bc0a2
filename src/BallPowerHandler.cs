/*
 * Holds the powers equipped on one ball and calls each one's Execute every frame.
 * EquipPlayerPowers rebuilds the list from BallPowerManager's equipped entries, mapping ids 9000,
 * 9001 and 9002 to the sand, ice-breaker and meter powers and skipping entries with zero quantity.
 * Unequip removes a power and reports its Id to BallPowerManager as consumed. For the local
 * player, key presses also equip new powers directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallPowerHandler : MonoBehaviour
{
    /// <summary>
    /// Set by OnGameEnded and cleared when EquipPlayerPowers rebuilds the list.
    /// </summary>
    public bool GameEnded = false;

    /// <summary>
    /// Stored as IBallPower. Equip and Unequip cast from BallPower, so a subclass that does not
    /// implement IBallPower throws InvalidCastException.
    /// </summary>
    List<IBallPower> equippedPowers = new List<IBallPower>();
    GolfPlayer player;

    private void Awake()
    {
        player = GetComponentInParent<GolfPlayer>();
    }

    private void Start()
    {
        if (StageManager.Instance)
        {
            StageManager.Instance.CurrentHoleAssigned += OnCurrentHoleAssigned;
        }
    }

    void Update()
    {
        if (player.IsPlayer() == true)
        {
            // Each key press creates a new instance with Id left at its default of 0.
            if(Input.GetKeyDown(KeyCode.Space))
            {
                Equip(new BallPowerIceBraker());
            }

            if(Input.GetKeyDown(KeyCode.AltGr))
            {
                Equip(new BallPowerSandMan());
            }

            if (Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                Equip(new BallPowerMeter());
            }
        }

        // Every equipped power runs in equip order once per frame; Count is read on each pass.
        for (int i = 0; i < equippedPowers.Count; i++)
        {
            equippedPowers[i].Execute();
        }
    }

    /// <summary>
    /// Duplicates are detected with List.Contains, which relies on the object's Equals, so distinct
    /// instances of one power type can both be added.
    /// </summary>
    public void Equip(BallPower power)
    {
        if (!equippedPowers.Contains((IBallPower)power))
        {
            equippedPowers.Add((IBallPower)power);

        }
    }

    public void Unequip(BallPower power)
    {
        equippedPowers.Remove((IBallPower)power);
        Manager<BallPowerManager>.Instance.ConsumeBallPower(power.Id);
    }

    public void OnGameEnded()
    {
        GameEnded = true;
    }

    /// <summary>
    /// Counts equipped powers that are T or derive from T, through the `as` test.
    /// </summary>
    public int Enumerate<T>() where T : class, IBallPower
    {
        int quantity = 0;
        for (int i = 0; i < equippedPowers.Count; i++)
        {
            if (equippedPowers[i] as T != null)
            {
                quantity++;
            }
        }

        return quantity;
    }

    /// <summary>
    /// Replaces the list outright, so powers equipped before, including key-press ones, are
    /// dropped.
    /// </summary>
    public void EquipPlayerPowers()
    {
        var ballPowers = Manager<BallPowerManager>.Instance.GetEquippedBallPowers();

        GameEnded = false;
        equippedPowers = new List<IBallPower>();

        foreach (var eq in ballPowers)
        {
            if(eq.Quantity <= 0)
            {
                continue;
            }

            if (eq.Id == 9000)
            {
                BallPowerSandMan power = new BallPowerSandMan();
                power.Id = eq.Id;
                Equip(power);
            }

            if (eq.Id == 9001)
            {
                BallPowerIceBraker power = new BallPowerIceBraker();
                power.Id = eq.Id;
                Equip(power);
            }

            if (eq.Id == 9002)
            {
                BallPowerMeter power = new BallPowerMeter();
                power.Id = eq.Id;
                Equip(power);
            }
        }
    }

    void OnDestroy()
    {
        if (StageManager.Instance)
        {
            StageManager.Instance.CurrentHoleAssigned -= OnCurrentHoleAssigned;
        }
    }

    void OnCurrentHoleAssigned(bool success)
    {

    }
}
