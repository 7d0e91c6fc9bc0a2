/*
 * Times one visit to a customization tab for analytics. OnEnter records the placement, the tab and
 * the real time since startup, and OnExit turns that time into Duration.
 */
namespace GolfAnalyticsUtils.EventsData
{
    /// <summary>
    /// Analytics record of a visit to a customization tab.
    /// </summary>
    public class CustomizationData
    {
        public string Placement;
        public CustomizationTabs CurrentTab;
        public bool IsInCustomization;
        public float EnterTime;
        public float Duration;

        public void OnEnter(string placement, CustomizationTabs currentTab)
        {
            Placement = placement;
            CurrentTab = currentTab;
            IsInCustomization = true;
            EnterTime = UnityEngine.Time.realtimeSinceStartup;
        }

        public void OnExit()
        {
            IsInCustomization = false;
            // Measured from the last OnEnter; entering at 12.5 s and leaving at 20 s gives 7.5.
            Duration = UnityEngine.Time.realtimeSinceStartup - EnterTime;
        }

        public void Clear()
        {
            // Clear leaves CurrentTab and EnterTime unchanged.
            Placement = string.Empty;
            IsInCustomization = false;
            Duration = 0f;
        }
    }
}
