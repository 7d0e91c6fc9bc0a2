// Stand-in for the Unity player: the preload and "main" scenes and the blank hole scenes, built in code with the settings the game cannot start without.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

namespace GolfHost
{
    public static class Game
    {
        // Scene components the game reaches through Instance; created by name, in this order.
        static readonly string[] PreloadComponents =
        {
            "UIManager", "GameAudioManager", "SpriteCacheManager", "UIParticlesManager", "UICamera3DManager", "ConfigurationManager", "GolfNetworkManager", "GolfFacebook", "GolfBackButton",
            "GolfGDPR", "FacebookInviteLogin", "EnvAndHolesDownloadsManager", "TierImagesDownloadsManager",
            "MonkeyDatabasesDownloadManager", "CustomizationDownloadsManager", "Preloader",
        };
        static readonly string[] MainComponents =
        {
            "StageManager", "GameConstants", "LoginManager", "CameraManager", "EffectsManager", "FriendsManager", "GolfInApps",
            "GolfVideoAds", "GolfRateIt", "GolfNewsfeed", "GolfPromotions", "BoxesManager", "DealsManager", "ClubsManager",
            "BallPowerManager", "ChatManager", "GolfABTests", "GolfAdjust", "SoftPurchasesManager", "GolfTierPromotions", "GolfPom",
            "GolfPromoBadgeManager", "GolfOpponentsCustomizationManager", "UIFlyersRequestsManager", "MovingOBJManager",
            "CustomizationDataHolder", "PlayerCustomizationDataManager", "CharacterCustomizationManager", "AudioRequestsManager", "WorldAmbientRandomSoundsManager", "InputsManager",
            // Last, so that the player and the inputs have started when GameManager.Start turns them off for the menu.
            "GameManager",
        };

        static readonly string[] Wired = { "GameManager.ThePlayer", "GameManager.GolfPlayerPrefab", "GolfPlayer.ballRigidbody", "GolfPlayer.ballContainer", "GolfPlayer.shotCursorContainer" };

        static readonly Assembly GameAssembly = typeof(GameManager).Assembly;
        static string configFolder;

        public static void Start(string host, int tcp, int udp, int http, string data, string facebookUser)
        {
            Directory.CreateDirectory(data);
            EngineLoop.SetDataFolder(data);
            Mit_Facebook.FacebookManager.StandInUserId = facebookUser;
            BuildConfigurationHandling.ServerData = new BuildConfigurationHandling.Setting("Development", host);
            BuildConfigurationHandling.ConfigurationData = new BuildConfigurationHandling.Setting("local", "http://" + host + ":" + http);
            BuildConfigurationHandling.AssetBundlePathData = new BuildConfigurationHandling.Setting("local", "http://" + host + ":" + http + "/bundles");
            configFolder = Path.Combine(AppContext.BaseDirectory, "config");
            // Prefab content the code indexes by fixed ids.
            Placeholders.ArrayLength = (owner, field) => owner is UIFooter && field.Name == "footerButtons" ? Enum.GetValues(typeof(FooterButtonIds)).Length
                : owner is UIParticlesManager && field.Name == "Particles" ? 1
                : owner is UITierItem && field.Name == "starsImage" ? 3
                : owner is UIMain && field.Name == "boxSlots" ? 4
                : owner is UIIngameRank && field.Name == "LeaderboardContainers" ? 6 : 0;
            Placeholders.Create = (owner, field) => LanguagePanelParts(owner, field)
                ?? (owner is UIIngameRank && field.Name == "RankItemPrefab" ? EngineLoop.BuildPrefab(() => new GameObject("RankItem").AddComponent<UIIngameRankItem>().gameObject) : null);
            // Fields the host wires itself get no placeholder.
            Placeholders.Policy = (owner, field) => Wired.Contains(owner.GetType().Name + "." + field.Name) ? PlaceholderKind.None : PlaceholderKind.Child;
            RegisterHoleScenes();
            EngineLoop.RegisterScene(StageManager.MAIN_SCENE_NAME, BuildMain);
            BuildPreload(host, tcp, udp);
            Run(EngineLoop.FrameTime);
        }

        // Runs frames for that much game time, no faster than real time (the server answers in real time).
        public static void Run(float seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            double elapsed = 0;
            while (elapsed < seconds - 1e-6)
            {
                EngineLoop.Step();
                elapsed += EngineLoop.FrameTime;
                double ahead = elapsed - clock.Elapsed.TotalSeconds;
                if (ahead > 0)
                {
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead));
                }
            }
        }

        static void BuildPreload(string host, int tcp, int udp)
        {
            GameObject root = new GameObject("Preload");
            root.SetActive(false);
            foreach (string name in PreloadComponents)
            {
                GameObject go = new GameObject(name);
                go.transform.SetParent(root.transform, false);
                Component c = Add(go, name);
                if (c is ConfigurationManager)
                {
                    ConfigurationManager config = (ConfigurationManager)c;
                    config.TestConfigurationFile = Text("GameConfiguration.json");
                    config.TestValueMapFile = Text("ValueMap.json");
                    config.TestLocalizationFile = Text("translations.xml");
                    config.TestTreatABTestConfigFile = Text("TreatABTestConfiguration.xml");
                    Set(config, "PromoSystems", new ConfigurationManager.PromoSystemData[0]);
                }
                else if (c is GolfNetworkManager)
                {
                    // The fixed order the code indexes: Staging, Jaldetec, Development, Local, Renvedex, Gentile, Live, Lorledor.
                    ((GolfNetworkManager)c).serverDataList = Enum.GetValues(typeof(ServerData.ServerCategory)).Cast<ServerData.ServerCategory>()
                        .Select(category => new ServerData { Category = category, DisplayName = category.ToString(), Url = host, ServerPort = tcp }).ToList();
                }
            }
            // GolfAnalytics and GolfGoliath share one object, as GolfAnalytics.Awake expects.
            GameObject analytics = new GameObject("Analytics");
            analytics.transform.SetParent(root.transform, false);
            Add(analytics, "GolfGoliath");
            Add(analytics, "GolfAnalytics");
            root.SetActive(true);
        }

        static void BuildMain()
        {
            // The main scene's objects live on while environments load in Single mode.
            GameObject root = new GameObject("Main");
            UnityEngine.Object.DontDestroyOnLoad(root);
            root.SetActive(false);
            GameObject players = new GameObject("Players");
            players.transform.SetParent(root.transform, false);
            GolfPlayer player = Player.Build("ThePlayer", players.transform).GetComponent<GolfPlayer>();
            foreach (string name in MainComponents)
            {
                GameObject go = new GameObject(name);
                go.transform.SetParent(root.transform, false);
                Add(go, name);
            }
            GameManager game = root.GetComponentInChildren<GameManager>(true);
            game.ThePlayer = player;
            Set(game, "GolfPlayerPrefab", EngineLoop.BuildPrefab(() => Player.Build("Opponent", null)));
            root.SetActive(true);
        }

        // The language list's row prefab carries its row component, and the scroller's rows are the ones the panel adds.
        static UnityEngine.Object LanguagePanelParts(UnityEngine.Object owner, FieldInfo field)
        {
            UILanguagePanel panel = owner as UILanguagePanel;
            if (panel != null && field.Name == "LanguageItemPrefab")
            {
                return EngineLoop.BuildPrefab(() => new GameObject("LanguageItem").AddComponent<UILanguageItem>().gameObject);
            }
            if (panel != null && field.Name == "ScrollerController")
            {
                GameObject scroller = new GameObject("ScrollerController");
                scroller.transform.SetParent(panel.transform, false);
                ScrollerController controller = scroller.AddComponent<ScrollerController>();
                controller.scrollerContent = panel.ScrollerContentRectTransform.gameObject;
                return controller;
            }
            return null;
        }

        // One blank scene per environment and per hole of the shipped configuration.
        static void RegisterHoleScenes()
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(configFolder, ConfigVersion(), "GameConfiguration.json"))))
            {
                JsonElement sheets = doc.RootElement.GetProperty("gameConfig");
                foreach (string env in Names(sheets, "environmentsList", "sceneName"))
                {
                    EngineLoop.RegisterScene(env, () => Holes.BuildEnvironment(env));
                }
                foreach (string hole in Names(sheets, "holesList", "holePrefabName"))
                {
                    EngineLoop.RegisterScene(hole, () => Holes.BuildHole(hole));
                }
            }
        }

        static IEnumerable<string> Names(JsonElement sheets, string sheet, string column)
        {
            JsonElement rows;
            if (!sheets.TryGetProperty(sheet, out rows))
            {
                yield break;
            }
            foreach (JsonElement row in rows.EnumerateArray())
            {
                JsonElement value;
                if (row.TryGetProperty(column, out value))
                {
                    yield return value.ToString();
                }
            }
        }

        static string ConfigVersion()
        {
            return File.ReadAllText(Path.Combine(configFolder, "latest.txt")).Trim();
        }

        static TextAsset Text(string file)
        {
            TextAsset asset = new TextAsset(File.ReadAllText(Path.Combine(configFolder, ConfigVersion(), file)));
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        static Component Add(GameObject go, string typeName)
        {
            Type type = GameAssembly.GetType(typeName) ?? GameAssembly.GetTypes().First(t => t.Name == typeName);
            return go.AddComponent(type);
        }

        public static void Set(object target, string field, object value)
        {
            FieldInfo f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            f.SetValue(target, value);
        }
    }
}
