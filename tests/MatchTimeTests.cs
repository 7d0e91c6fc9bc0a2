/*
 * Uses real sleeps to check that MatchTime stands still while paused, moves after UnPause, and
 * restarts lower after StartTime.
 */
using System.Threading;
using Xunit;

public class MatchTimeTests
{
    [Fact]
    public void PauseHoldsTheMatchClockUntilUnPause()
    {
        MatchTime time = new MatchTime();
        time.Initialize();
        Thread.Sleep(20);
        time.Pause();
        float paused = time.MatchTimeMS;
        Thread.Sleep(30);
        Assert.Equal(paused, time.MatchTimeMS);

        time.UnPause();
        Thread.Sleep(20);
        Assert.True(time.MatchTimeMS > paused);

        time.StartTime();
        Assert.True(time.MatchTimeMS < paused);
    }
}
