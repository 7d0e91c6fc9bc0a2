/*
 * Writes one PlayerData.Activity's level and group-separated experience into two texts; ResetData
 * blanks both until FillData runs again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The profile's numbers: level and experience.
/// </summary>
public class UIUserDataContent : MonoBehaviour
{
    public Text tfLevel;
    public Text tfXp;

    public void ResetData()
    {
        tfLevel.text = string.Empty;
        tfXp.text = string.Empty;
    }

    public void FillData(PlayerData.Activity activityDetails)
    {
        tfLevel.text = activityDetails.Level.ToString();
        tfXp.text = activityDetails.Xp.FormatGroupSeparator();
    }
}
