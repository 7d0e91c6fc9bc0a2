// Stand-in for the Unity player loop: the host drives frames here.
//
// Host API (namespace UnityEngine):
//   EngineLoop.Step()                      runs one frame of FrameTime seconds (default 0.02; fixed steps of Time.fixedDeltaTime)
//   EngineLoop.RunFor(seconds)             runs frames until that much game time has passed
//   EngineLoop.Reset()                     for tests: destroys every object; clears scenes, time, input, prefs, hooks, seed
//   EngineLoop.RegisterScene(name, build)  SceneManager.LoadScene(name) runs `build` (objects it creates land in that scene)
//   EngineLoop.SetDataFolder(path)         PlayerPrefs file <path>/PlayerPrefs.txt, Application.persistentDataPath <path>/persistent
//   EngineLoop.SetScreen(width, height)    Screen size (default 750x1334)
//   EngineLoop.SetPointer(position, down)  the mouse and the first touch (read at the next Step)
//   EngineLoop.SetKey(key, down)           keyboard state (read at the next Step)
//   EngineLoop.AddTextAsset(path, text)    Resources.Load<TextAsset>(path) answers this text
//   EngineLoop.Pause(seconds)             the application in the background: OnApplicationPause(true), that much real time with no frames, OnApplicationPause(false)
//   Application.quitting                   raised by Application.Quit after OnApplicationQuit (the host ends the program)
//   EngineLoop.ShowLogs                    false hides Debug.Log lines (warnings and errors still show)
//   EngineLoop.BuildPrefab(build)          objects `build` creates are a prefab asset (in no scene, never run; clones run)
//   Placeholders.*                         hooks deciding serialized-field placeholders (see Placeholders.cs)
//   Physics.gravity                        as in Unity
using System;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FrameTime = 0.02f;
        static float fixedAccumulator;

        public static bool ShowLogs { get { return Debug.showLogs; } set { Debug.showLogs = value; } }

        public static void Step()
        {
            Time.BeginFrame(FrameTime);
            Input.BeginFrame();
            SceneManagement.SceneManager.ProcessPending();
            Lifecycle.RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1E-05f && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixed();
                Lifecycle.Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Coroutines.fixedSteps++;
                Coroutines.Resume(Coroutines.Phase.FixedUpdate);
                Time.EndFixed();
            }
            Lifecycle.RunStarts();
            Lifecycle.Broadcast("Update");
            Coroutines.RunInvokes();
            Coroutines.Resume(Coroutines.Phase.Update);
            Lifecycle.Broadcast("LateUpdate");
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            Lifecycle.ProcessDestroys();
        }

        public static void RunFor(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            do
            {
                Step();
            }
            while (Time.unscaledTime < end - 1E-05f);
        }

        public static void Reset()
        {
            Lifecycle.Reset();
            Coroutines.Reset();
            SceneManagement.SceneManager.Reset();
            Physics.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            Placeholders.Reset();
            Random.InitState(0);
            SetScreen(750, 1334);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            FrameTime = 0.02f;
            fixedAccumulator = 0f;
        }

        public static void RegisterScene(string name, Action builder) { SceneManagement.SceneManager.Register(name, builder); }

        public static void SetDataFolder(string path)
        {
            System.IO.Directory.CreateDirectory(path);
            Application.persistentDataPath = System.IO.Path.Combine(path, "persistent");
            System.IO.Directory.CreateDirectory(Application.persistentDataPath);
            PlayerPrefs.SetFile(System.IO.Path.Combine(path, "PlayerPrefs.txt"));
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetPointer(Vector2 position, bool down) { Input.SetPointer(position, down); }

        public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }

        public static void AddTextAsset(string path, string text) { Resources.AddText(path, text); }

        public static GameObject BuildPrefab(Func<GameObject> build)
        {
            Lifecycle.creatingAssets++;
            try
            {
                return build();
            }
            finally
            {
                Lifecycle.creatingAssets--;
            }
        }

        public static void Pause(float seconds)
        {
            SendApplicationMessage("OnApplicationPause", true);
            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(seconds));
            Time.AddPausedTime(seconds);
            SendApplicationMessage("OnApplicationPause", false);
        }

        // Sends OnApplicationPause/OnApplicationQuit to every active script, as the player does.
        internal static void SendApplicationMessage(string message, object arg = null) { Lifecycle.Broadcast(message, arg, false); }
    }
}
