using System;
using System.Linq;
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

// The scene objects the network tests start from.
static class Scenes
{
    // GolfNetworkManager and LoginManager as the scenes hold them, with every server entry on port.
    public static GolfNetworkManager StartNetwork(int port)
    {
        GameObject root = new GameObject("Network");
        UnityEngine.Object.DontDestroyOnLoad(root);
        root.SetActive(false);
        GolfNetworkManager net = root.AddComponent<GolfNetworkManager>();
        net.serverDataList = Enum.GetValues(typeof(ServerData.ServerCategory)).Cast<ServerData.ServerCategory>()
            .Select(c => new ServerData { Category = c, Url = "127.0.0.1", ServerPort = port }).ToList();
        root.AddComponent<LoginManager>();
        root.SetActive(true);
        return net;
    }

    // The network with the scene objects TryToLoginToServer and its give-up path reach.
    public static GolfNetworkManager StartGame(int port)
    {
        foreach (Type type in new[] { typeof(StageManager), typeof(EffectsManager), typeof(GameManager) })
        {
            new GameObject(type.Name).AddComponent(type);
        }
        GolfNetworkManager net = StartNetwork(port);
        EngineLoop.Step();
        return net;
    }
}
