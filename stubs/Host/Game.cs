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
            UserAvatar.AvatarBaseUrl = "http://" + host + ":" + http + "/avatars/";
            Mit_VideoAds.VideoAdsManager.ServerCallbackUrl = "http://" + host + ":" + http + "/videoads/reward";
            configFolder = Path.Combine(AppContext.BaseDirectory, "config");
            // Prefab content the code indexes by fixed ids.
            Placeholders.ArrayLength = (owner, field) => owner is UIFooter && field.Name == "footerButtons" ? Enum.GetValues(typeof(FooterButtonIds)).Length
                : owner is UIParticlesManager && field.Name == "Particles" ? 1
                : owner is UITierItem && field.Name == "starsImage" ? 3
                : owner is UIMain && field.Name == "boxSlots" ? 4
                : owner is UICustomizationTabsPage && field.Name == "sectionsData" ? 4
                : owner is UICustomizationTabsPage && (field.Name == "EquippedClubs" || field.Name == "EquippedItems") ? 3
                : owner is UIRoomPage && field.Name == "usersList" ? 6
                : owner is UIChatPanel && field.Name == "tfPhrases" ? 11
                : owner is UIIngameRank && field.Name == "LeaderboardContainers" ? 6
                : owner is UIRewardPage && field.Name == "OthersRanks" ? 6 : 0;
            Placeholders.Create = (owner, field) => LanguagePanelParts(owner, field) ?? BoxParts(owner, field) ?? ClubItemParts(owner, field) ?? SocialParts(owner, field) ?? MatchParts(owner, field);
            // Fields the host wires itself get no placeholder.
            Placeholders.Policy = (owner, field) => Wired.Contains(owner.GetType().Name + "." + field.Name) ? PlaceholderKind.None
                // Templates the code instantiates are prefabs: not in the scene, so not tappable.
                : field.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 ? PlaceholderKind.Prefab : PlaceholderKind.Child;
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

        // Parts that sit inside another part of their prefab (shown and hidden with it): "Class.field" -> the holder's field.
        static readonly Dictionary<string, string> Nested = new Dictionary<string, string>
        {
            { "NotificationsManager.tfMessage", "toastGo" }, { "NotificationsManager.answersGo", "toastGo" }, { "NotificationsManager.laterGo", "toastGo" },
            { "NotificationsManager.tfAccept", "answersGo" }, { "NotificationsManager.tfDecline", "answersGo" }, { "NotificationsManager.tfLater", "laterGo" },
            { "UIChallengeUser.TfHost", "HostGo" }, { "UIChallengeUser.TfMatchInProgress", "MatchInProgressGo" }, { "UIChatPlayer.tfMessage", "bubbleGo" },
            { "UIFriendItem.tfOnlineStatus", "onlineStatusObj" }, { "UIFriendItem.tfRecentlyOnlineStatus", "recentlyOnlineStatusObj" },
            { "UIFriendItem.tfUserName", "friendGo" }, { "UIFriendItem.tfExpStarsValue", "friendGo" }, { "UIFriendItem.tfRankName", "friendGo" }, { "UIFriendItem.tfTotalWinning", "friendGo" },
            { "UIFriendItem.tfFbSpamLabel1", "fbSpamGo" }, { "UIFriendItem.tfFbSpamLabel2", "fbSpamGo" }, { "UIFriendsBadge.tfBadgeCount", "badgeGo" },
            { "UILevelUpPopup.TfLevelUnlock", "LevelUnlock" },
            { "UIClubItem.TfEquippedLabel", "EquippedObj" }, { "UIClubItem.TfLockedLabel", "LockedObj" }, { "UIClubItem.TfUnlockLabel", "LockedObj" }, { "UIClubItem.TfNewLabel", "IsNewGO" },
            { "UICustomizationItem.tfEquipped", "EquippedObj" }, { "UICustomizationItem.lockedTf", "LockedObj" }, { "UICustomizationItem.findMoreInChestTf", "LockedObj" },
            { "UICustomizationItem.tfNew", "IsNewGO" }, { "UICustomizationItem.TfDuplicate", "DuplicateObj" },
            { "UIHeader.PageDescriptionText", "PageDescriptionElement" }, { "UIFooter.tfUpgradeCount", "upgradeCountGO" }, { "UIClubItem.TfUpgradeButtonCost", "UpgradeButton" }, { "UIClubItem.TfUpgradeButtonLabel", "UpgradeButton" },
            { "UIBoxItem.tfTapToUnlock", "TapToUnlockBalloon" }, { "UIBoxItem.tfPayToOpenButtonCostValue", "payToOpenFeedback" }, { "UIBoxItem.tfOpenNowText", "payToOpenFeedback" }, { "UIBoxItem.tfTimer", "payToOpenFeedback" },
            { "UIRewardPage.BtPlayAgainText", "BtPlayAgain" }, { "UIFriendItem.tfChallenge", "btChallenge" }, { "UIFriendItem.tfChallengeNotChallengeable", "btChallengeNotChallengeable" }, { "UIFriendItem.tfInvite", "btInvite" },
            { "UISocialPage.tfTitle", "loginGo" }, { "UISocialPage.tfSubTitle", "loginGo" }, { "UISocialPage.tfDescr1", "loginGo" }, { "UISocialPage.tfDescr1b", "loginGo" },
            { "UISocialPage.tfDescr2", "loginGo" }, { "UISocialPage.tfDescr3", "loginGo" }, { "UISocialPage.tfLoginFacebookBtnLabel", "loginGo" }, { "UISocialPage.tfLoginFacebookDescrBtnLabel", "loginGo" },
        };

        // The friends list's Scroller/ScrollerContent and row prefab, the tier scroller's ScrollRect, the nested parts.
        static UnityEngine.Object SocialParts(UnityEngine.Object owner, FieldInfo field)
        {
            if (owner is UISocialPage && field.Name == "FriendItemPrefab")
            {
                return EngineLoop.BuildPrefab(() =>
                {
                    UIFriendItem item = new GameObject("FriendItem").AddComponent<UIFriendItem>();
                    item.giftButtonGo.AddComponent<UnityEngine.UI.Button>();
                    return item.gameObject;
                });
            }
            string holder;
            if (Nested.TryGetValue(owner.GetType().Name + "." + field.Name, out holder) || Nested.ContainsValue(field.Name) && Nested.Keys.Any(k => k.StartsWith(owner.GetType().Name + ".")))
            {
                // Holders are made once, by whichever of their parts or their own field comes first.
                Transform part = NestedPart(owner, field.Name);
                if (holder != null)
                {
                    part.SetParent(NestedPart(owner, holder), false);
                }
                // Off in the prefab: the code never turns it on (UIChallengeUser.ToggleMatchInProgress is empty).
                if (part.name == "MatchInProgressGo")
                {
                    part.gameObject.SetActive(false);
                }
                return field.FieldType == typeof(GameObject) ? part.gameObject : part.GetComponent(field.FieldType) ?? part.gameObject.AddComponent(field.FieldType);
            }
            if (!(owner is UISocialPage && field.Name == "ScrollSection") && !(owner is UITiersScroller && field.Name == "scrollerController"))
            {
                return null;
            }
            GameObject go = new GameObject(field.Name);
            go.transform.SetParent(((Component)owner).transform, false);
            if (owner is UITiersScroller)
            {
                go.AddComponent<UnityEngine.UI.ScrollRect>();
                return go.AddComponent<ScrollerController>();
            }
            GameObject scroller = new GameObject("Scroller");
            scroller.transform.SetParent(go.transform, false);
            GameObject content = new GameObject("ScrollerContent");
            content.transform.SetParent(scroller.transform, false);
            scroller.AddComponent<ScrollerController>().scrollerContent = content;
            return go;
        }

        static Transform NestedPart(UnityEngine.Object owner, string name)
        {
            Transform root = ((Component)owner).transform;
            Transform part = root.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == name && t != root);
            if (part == null)
            {
                part = new GameObject(name).transform;
                part.SetParent(root, false);
            }
            return part;
        }

        // The box model prefab carries its animator, and the box's tap prompt its tap handler.
        static UnityEngine.Object BoxParts(UnityEngine.Object owner, FieldInfo field)
        {
            if (owner is BoxData && field.Name == "boxMdl")
            {
                return EngineLoop.BuildPrefab(() => new GameObject("boxMdl").AddComponent<Animator>().gameObject);
            }
            if (owner is BoxData && field.Name == "FxOpen")
            {
                return EngineLoop.BuildPrefab(() => new GameObject("FxOpen").AddComponent<ParticleSystem>().gameObject);
            }
            if (owner is Box3d && field.Name == "tapToOpen")
            {
                GameObject tap = new GameObject("tapToOpen");
                tap.transform.SetParent(((Box3d)owner).transform, false);
                tap.AddComponent<OnTapEvent>();
                return tap;
            }
            return null;
        }

        // The customization page's tab types; the club panel's inner parts the code finds by name or
        // reaches through a parent: the stat rows (label and pins), outlined texts, the bar light under
        // its mask, the upgrade arrow.
        static UnityEngine.Object ClubItemParts(UnityEngine.Object owner, FieldInfo field)
        {
            // The page's tab sections (filled before this field), one per tab in the enum order, each scroller inside its container, the count in its badge.
            if (owner is UICustomizationTabsPage && field.Name == "TabsSelectorTransform")
            {
                List<CustomizationSectionsData> sections = (List<CustomizationSectionsData>)typeof(UICustomizationTabsPage).GetField("sectionsData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
                for (int i = 0; i < sections.Count; i++)
                {
                    sections[i].tabType = (CustomizationTabs)i;
                    sections[i].royaleScrollerRef.transform.SetParent(sections[i].container.transform, false);
                    sections[i].tfCount.transform.SetParent(sections[i].counterGO.transform, false);
                }
                return null;
            }
            // The bag's rows (filled before this field) inside the bag of their tab.
            if (owner is UICustomizationTabsPage && field.Name == "EquippedItemsGo")
            {
                foreach (Transform row in ((Component)owner).transform.Cast<Transform>().Where(t => t.name.StartsWith("EquippedClubs[") || t.name.StartsWith("EquippedItems[")).ToList())
                {
                    row.SetParent(NestedPart(owner, row.name.StartsWith("EquippedClubs[") ? "EquippedClubsGO" : field.Name), false);
                }
                return NestedPart(owner, field.Name).gameObject;
            }
            UIClubItem item = owner as UIClubItem;
            if (item == null)
            {
                return null;
            }
            if (field.FieldType == typeof(Transform) && field.Name.StartsWith("Stat"))
            {
                Transform stat = Child(Child(item.transform, "Stats").transform, field.Name).transform;
                Child(stat, "tfStatLabel").AddComponent<UnityEngine.UI.Outline>().gameObject.AddComponent<UnityEngine.UI.Text>();
                foreach (string row in new[] { "stat_tick_backgorund", "stat_tick_active", "stat_tick_upgrade" })
                {
                    GameObject ticks = Child(stat, row);
                    ticks.AddComponent<Animation>();
                    for (int i = 0; i < 5; i++)
                    {
                        Child(ticks.transform, "tick" + i).AddComponent<UnityEngine.UI.Image>();
                    }
                }
                return stat;
            }
            // The count and the bar pop with an animation on their holder; the count's clip is "increase_exp_text".
            if (field.Name == "TfExp" || field.Name == "ExpBar")
            {
                GameObject part = Child(Child(item.transform, field.Name == "TfExp" ? "increase_exp_text" : "ExpBarPop").AddComponent<Animation>().transform, field.Name);
                return field.Name == "TfExp" ? (Component)part.AddComponent<UnityEngine.UI.Outline>().gameObject.AddComponent<UnityEngine.UI.Text>() : part.AddComponent<UnityEngine.UI.Image>();
            }
            string holder;
            if (field.FieldType == typeof(UnityEngine.UI.Text))
            {
                return Child(Nested.TryGetValue("UIClubItem." + field.Name, out holder) ? NestedPart(owner, holder) : item.transform, field.Name).AddComponent<UnityEngine.UI.Outline>().gameObject.AddComponent<UnityEngine.UI.Text>();
            }
            if (field.Name == "BarLightFX")
            {
                GameObject mask = Child(item.transform, "BarMask");
                mask.AddComponent<UnityEngine.UI.RectMask2D>();
                return Child(mask.transform, field.Name).AddComponent<Animation>().gameObject.AddComponent<CanvasGroup>();
            }
            if (field.Name == "UpgradeBtnEnterAnim")
            {
                return Child(item.transform, field.Name).AddComponent<CanvasGroup>().gameObject.AddComponent<Animation>();
            }
            return null;
        }

        static GameObject Child(Transform parent, string name)
        {
            Transform found = parent.Find(name);
            if (found != null)
            {
                return found.gameObject;
            }
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        // Row and coin prefabs of the match pages carry their components; the progressive ad slot's animator its controller's transitions.
        static UnityEngine.Object MatchParts(UnityEngine.Object owner, FieldInfo field)
        {
            if (owner is ProgressiveRewardAdContent && field.Name == "animator")
            {
                Animator animator = Child(((Component)owner).transform, field.Name).AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                animator.runtimeAnimatorController.Transitions.Add("Collecting", "Collected");
                animator.runtimeAnimatorController.Transitions.Add("Enabling", "Idle");
                return animator;
            }
            if (owner is UIIngameRank && field.Name == "RankItemPrefab")
            {
                return EngineLoop.BuildPrefab(() => new GameObject("RankItem").AddComponent<UIIngameRankItem>().gameObject);
            }
            if (owner is UICurrencyFeedback && (field.Name == "SoftCurrencyPrefab" || field.Name == "HardCurrencyPrefab"))
            {
                return EngineLoop.BuildPrefab(() => new GameObject(field.Name).AddComponent<UICurrency>().gameObject);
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
