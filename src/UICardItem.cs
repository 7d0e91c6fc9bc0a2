/*
 * Switches a card's tier look. SetVipEffect and SetPremiumEffect each leave only their own effect
 * object active, and SetCommonEffect turns both off. SetAllParticles switches every listed
 * particle object together.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICardItem : MonoBehaviour
{
    [SerializeField] private GameObject VipEffect;
    [SerializeField] private GameObject PremiumEffect;
    [SerializeField] private List<GameObject> particleSystems;

    public void SetAllParticles(bool val)
    {
        foreach(GameObject particle in particleSystems)
        {
            particle.SetActive(val);
        }
    }

    public void SetVipEffect()
    {
        // Each effect method calls SetActive only where the current state differs from the target
        // state.
        if (!VipEffect.activeSelf)
        {
            VipEffect.SetActive(true);
        }
        if (PremiumEffect.activeSelf)
        {
            PremiumEffect.SetActive(false);
        }
    }

    public void SetPremiumEffect() 
    {
        if (VipEffect.activeSelf)
        {
            VipEffect.SetActive(false);
        }
        if (!PremiumEffect.activeSelf)
        {
            PremiumEffect.SetActive(true);
        }
    }

    public void SetCommonEffect()
    {
        if (VipEffect.activeSelf)
        {
            VipEffect.SetActive(false);
        }
        if (PremiumEffect.activeSelf)
        {
            PremiumEffect.SetActive(false);
        }
    }
}
