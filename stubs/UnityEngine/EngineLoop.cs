// Stand-in for the Unity player loop: the host drives frames here.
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
