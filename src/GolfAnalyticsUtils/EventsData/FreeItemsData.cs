/*
 * Collects what happened during one visit to the free items popup: each On call adds to a public
 * field or sets a flag, SetProgressivesStates replaces the slot state list, and Clear resets
 * everything so the same object can record the next visit.
 */
using System.Collections.Generic;

namespace GolfAnalyticsUtils.EventsData
{
    /// <summary>
    /// Analytics record of a visit to the free items popup: what was collected and the progressive
    /// slots' states on exit.
    /// </summary>
    public class FreeItemsData
    {
        public string OriginPage;
        public int CoinsCollected;
        public bool ChestCollected;
        public int ProgressiveVideosWatched;
        public bool RewardWasReady;
        public List<ProgressiveRewardAdContent.State> ProgressivesStates = new List<ProgressiveRewardAdContent.State>();

        public void OnEnter(string originPage)
        {
            OriginPage = originPage;
        }

        public void OnFreeCoinsCollected(int coinsAmount)
        {
            // Adds rather than sets, so several collections in one visit are summed: 50 and then
            // 100 gives 150.
            CoinsCollected += coinsAmount;
        }

        public void OnFreeChestCollected()
        {
            ChestCollected = true;
        }

        public void OnProgressiveVideoAdWatched(int step)
        {
            // Counts one per call; the step passed in is not stored.
            ProgressiveVideosWatched++;
        }

        public void OnRewardReady()
        {
            RewardWasReady = true;
        }

        public void SetProgressivesStates(List<ProgressiveRewardAdContent.State> states)
        {
            // Keeps the caller's list itself, not a copy, so later changes to that list show here
            // until Clear.
            ProgressivesStates = states;
        }

        public void Clear()
        {
            OriginPage = string.Empty;
            CoinsCollected = 0;
            ChestCollected = false;
            ProgressiveVideosWatched = 0;
            RewardWasReady = false;
            // A fresh list rather than clearing the old one, so a list handed in through
            // SetProgressivesStates is left untouched.
            ProgressivesStates = new List<ProgressiveRewardAdContent.State>();
        }
    }
}
