/*
 * Holds the outcome of one tutorial step: wrong shots, whether the user paid, a result and the
 * state type set by the caller. Clear runs in the constructor and after each post, restoring 0,
 * false, None and null.
 */
using System;

namespace GolfAnalyticsUtils.EventsData
{
    public class TutorialData
    {
        public TutorialData()
        {
            Clear();
        }

        public enum Result
        {
            None = 0,
            Win,
            Lose,
            Quit,
            ConnectionLost,
        }

        // PUBLIC

        public bool UserPaid { get; private set; }
        public int WrongShots { get; private set; }
        public Result CurrentResult { get; private set; }
        public Type StateType { get; set; }

        // PUBLIC METHODS

        public void Clear()
        {
            UserPaid = false;
            WrongShots = 0;
            CurrentResult = Result.None;
            StateType = null;
        }

        public void OnWrongShot()
        {
            WrongShots += 1;
        }

        public void OnUserPayToOpen()
        {
            UserPaid = true;
        }

        public void OnConnectionLost()
        {
            CurrentResult = Result.ConnectionLost;
        }

        /// <summary>
        /// A rank-1 finish is Win and any other finish is Lose; each call overwrites earlier
        /// results such as Quit.
        /// </summary>
        public void OnGameEnded(bool wasFirstInRank)
        {
            if (wasFirstInRank)
            {
                CurrentResult = Result.Win;
            }
            else
            {
                CurrentResult = Result.Lose;
            }
        }

        public void OnGameAborted()
        {
            CurrentResult = Result.Quit;
        }

        public void OnPayedToOpen()
        {
            UserPaid = true;
        }
    }
}
