/*
 * Holds the currently selected config of each club stat kind, drawn from ScriptableObject lists
 * assigned in the inspector. Awake selects entry 0 of every list, so each list needs at least one
 * entry before anything reads the properties. SetClubConfig then switches accuracy, power or
 * guideline configs. Each switch picks the same index in both the plain and the parabolic list and
 * keeps the old config wherever that index is past the end. The control configs are set only in
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClubStatHandler : MonoBehaviour
{
    [SerializeField] private ClubStatAccuracyConfigList accuracyConfigList;
    [SerializeField] private ClubStatParabolicAccuracyConfigList parabolicAccuracyConfigList;
    [SerializeField] private ClubStatParabolicGuideLineConfigList parabolicGuideLineConfigList;
    [SerializeField] private ClubStatGuideLineConfigList guideLineConfigList;
    [SerializeField] private ClubStatParabolicPowerConfigList parabolicPowerConfigList;
    [SerializeField] private ClubStatPowerConfigList powerConfigList;
    [SerializeField] private ClubStatControlConfigList controlConfigList;
    [SerializeField] private NewClubStatControlConfigList newControlConfigList;

    /// <summary>
    /// These current selections are replaced only by Awake and SetClubConfig.
    /// </summary>
    public ClubStatPowerConfig PowerConfig { get; private set; }
    public ClubStatAccuracyConfig AccuracyConfig { get; private set; }
    public ClubStatGuideLineConfig GuideLineConfig { get; private set; }

    public ClubStatParabolicAccuracyConfig ParabolicAccuracyConfig { get; private set; }
    public ClubStatParabolicPowerConfig ParabolicPowerConfig { get; private set; }
    public ClubStatParabolicGuideLineConfig ParabolicGuideLineConfig { get; private set; }

    public ClubStatControlConfig ControlConfig { get; private set; }
    public NewClubStatControlConfig NewControlConfig { get; private set; }

    GolfPlayer player;
    void Awake()
    {
        PowerConfig = powerConfigList.GetConfigByIndex(0);
        AccuracyConfig = accuracyConfigList.GetConfigByIndex(0);
        GuideLineConfig = guideLineConfigList.GetConfigByIndex(0);

        ParabolicAccuracyConfig = parabolicAccuracyConfigList.GetConfigByIndex(0);
        ParabolicPowerConfig = parabolicPowerConfigList.GetConfigByIndex(0);
        ParabolicGuideLineConfig = parabolicGuideLineConfigList.GetConfigByIndex(0);

        ControlConfig = controlConfigList.GetConfigByIndex(0);
        NewControlConfig = newControlConfigList.GetConfigByIndex(0);
    }

    private void Start()
    {
        player = GetComponentInParent<GolfPlayer>();
    }

    void Update()
    {
    }

    /// <summary>
    /// Each list is checked on its own. For example, index 2 on a power list with two entries keeps
    /// PowerConfig, while a longer parabolic list still updates ParabolicPowerConfig, so the pair
    /// can come from different indices. Other ClubStatType values change nothing.
    /// </summary>
    public void SetClubConfig(ClubStatType type, int index)
    {
        switch (type)
        {
            case ClubStatType.Accuracy:
                var accConfig = accuracyConfigList.GetConfigByIndex(index);
                if (accConfig != null)
                {
                    AccuracyConfig = accConfig;
                }
                var pAccConfig = parabolicAccuracyConfigList.GetConfigByIndex(index);
                if(pAccConfig != null)
                {
                    ParabolicAccuracyConfig = pAccConfig;
                }
                break;
            case ClubStatType.Power:
                var powerConfig = powerConfigList.GetConfigByIndex(index);
                if (powerConfig != null)
                {
                    PowerConfig = powerConfig;
                }
                var pPowerConfig = parabolicPowerConfigList.GetConfigByIndex(index);
                if (pPowerConfig != null)
                {
                    ParabolicPowerConfig = pPowerConfig;
                }

                break;
            case ClubStatType.Guideline:
                var guideLineConfig = guideLineConfigList.GetConfigByIndex(index);
                if (guideLineConfig != null)
                {
                    GuideLineConfig = guideLineConfig;
                }
                var pGuideConfig = parabolicGuideLineConfigList.GetConfigByIndex(index);
                if (pGuideConfig != null)
                {
                    ParabolicGuideLineConfig = pGuideConfig;
                }

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reads a parabolic power entry without changing ParabolicPowerConfig, and returns the default
    /// value past the end.
    /// </summary>
    internal ClubStatParabolicPowerConfig GetParabolicPowerConfig(int index)
    {
        return parabolicPowerConfigList.GetConfigByIndex(index);
    }
}
