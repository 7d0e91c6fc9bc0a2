using System;
using System.Threading;
using UnityEngine;

// Frames for tests that wait on the server stand-in, which answers in real time.
static class Frames
{
    // Steps frames as fast as the machine goes until done or the seconds have passed.
    public static bool RunUntil(Func<bool> done, float seconds = 5f)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done() && DateTime.UtcNow < end)
        {
            EngineLoop.Step();
            Thread.Sleep(2);
        }
        return done();
    }

    // Runs the host's frames, no faster than real time, until done or that much game time has passed.
    public static bool PlayUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 0.1f)
        {
            GolfHost.Game.Run(0.1f);
        }
        return done();
    }
}
