using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using golf;
using GolfServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The economy jobs through the game's own classes against the server stand-in on loopback: the
// client's checks, the server's rules from the account's state, and the client applying the answer.
[Collection("Engine")]
public class EconomyTests : IDisposable
{
    readonly string configFolder = Path.Combine(Path.GetTempPath(), "golf-econ-" + Guid.NewGuid().ToString("N"));
    readonly GameServer server = new GameServer();
    readonly UIManager ui;
    readonly Account account;
    session_state session;

    public EconomyTests()
    {
        EngineLoop.Reset();
        EngineLoop.ShowLogs = false;

        // The shipped tables, for the game and the server alike.
        string shipped = Path.Combine(FindRoot(), "data", "config");
        string text = File.ReadAllText(Path.Combine(shipped, "2", "GameConfiguration.json"));
        Directory.CreateDirectory(Path.Combine(configFolder, "2"));
        File.WriteAllText(Path.Combine(configFolder, "latest.txt"), "2");
        File.WriteAllText(Path.Combine(configFolder, "2", "GameConfiguration.json"), text);
        typeof(GameServer).GetField("configFolder", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(server, configFolder);
        ConfigurationParser.Initialize((Dictionary<string, object>)((Dictionary<string, object>)SBS.JSON.Json.Deserialize(text))["gameConfig"]);
        GameObject configGo = new GameObject("config");
        configGo.SetActive(false);
        ConfigurationManager.Instance = configGo.AddComponent<ConfigurationManager>();
        ConfigurationManager.Instance.CustomizationConfigs = new CustomizationDataHandler();
        ConfigurationManager.Instance.ClubConfig = new ClubConfigurationHandler();
        ConfigurationManager.Instance.BoxesConfigHandler = new BoxesConfigurationHandler();

        ui = new GameObject("UIManager").AddComponent<UIManager>();
        new GameObject("audio").AddComponent<GameAudioManager>();
        new GameObject("particles").AddComponent<UIParticlesManager>();
        GameObject analytics = new GameObject("Analytics");
        analytics.AddComponent<GolfGoliath>();
        analytics.AddComponent<GolfAnalytics>();
        ui.Show<UIHeader>();

        // The game's network client, with the handlers of these jobs, logged in as a new guest.
        server.Start(0, 0, 0);
        GameObject netGo = new GameObject("net");
        netGo.SetActive(false);
        GolfNetworkManager.Instance = netGo.AddComponent<GolfNetworkManager>();
        typeof(GolfNetworkManager).GetField("networkMng", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(GolfNetworkManager.Instance, new NetworkManager());
        GolfNetworkManager.Instance.NetworkManager.InitializeConnection(NetworkManager.ConnectionType.Tcp, server.TcpPort, "127.0.0.1", true);
        Assert.True(Frames.RunUntil(() => GolfNetworkManager.Instance.IsConnected(), 10f));
        new OnUpgradeProduct();
        new OnTimedBagRequest();
        new OnPurchaseProduct();
        new OnGetFreeCoins();
        GolfNetworkManager.Instance.RegisterToEventByType(NetworkManager.EventType.Message, req.type_enum.SESSION_STATE, (sender, e) => session = e.response.session_state_data);
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, new req { type = req.type_enum.ET_CREATE_SESSION, create_session_data = new create_session() });
        Assert.True(Frames.RunUntil(() => session != null, 10f));
        account = server.FindAccount(session.user_id);
        PlayerData.Instance = new PlayerData();
        Manager<ClubsManager>.Get().initialize();
        PlayerData.Instance.Initialize(session);
    }

    public void Dispose()
    {
        GolfNetworkManager.Instance.NetworkManager.CloseConnections();
        server.Stop();
        PlayerData.Instance = new PlayerData();
        EngineLoop.Reset();
        Directory.Delete(configFolder, true);
    }

    // The client learns the account as a user info reply gives it, and the wallet as a session does.
    void SyncClient()
    {
        PlayerData.Instance.OnUserInfoResponse(server.BuildUserData(account));
        PlayerData.Instance.CurrenciesData.SoftCurrency = account.SoftCurrency;
        PlayerData.Instance.CurrenciesData.HardCurrency = account.HardCurrency;
    }

    [Fact]
    public void ClubUpgradeNeedsCardsAndCoinsAndPaysItsPrice()
    {
        // A new account's clubs are level 1 with 2 cards; level 2 needs 4 cards and 100 coins.
        Club club = Manager<ClubsManager>.Instance.GetClub(500);
        Assert.Equal(1, club.Level);
        Assert.False(club.CanLevelUp());
        account.Products[501].quantity = 4;
        account.SoftCurrency = 99;
        SyncClient();
        Assert.True(club.CanLevelUp());
        UIClubItem item = new GameObject("club").AddComponent<UIClubItem>();
        item.ClubObj = club;

        // Without the coins the shop opens on its coins section and nothing is sent.
        item.Signal_OnClubUpgradeRelease();
        Assert.False(Manager<ClubsManager>.Instance.WaitingUpdateData);
        Assert.Equal("SoftCurrency", UIShopPopup.AreaToBeShownAtStartup);
        Assert.True(ui.IsActiveInScene<UIShopPopup>());

        account.SoftCurrency = 150;
        SyncClient();
        item.Signal_OnClubUpgradeRelease();
        Assert.True(Frames.RunUntil(() => !Manager<ClubsManager>.Instance.WaitingUpdateData, 10f));
        Assert.Equal(2, club.Level);
        Assert.Equal(50UL, PlayerData.Instance.CurrenciesData.SoftCurrency);
        Assert.Equal(50UL, account.SoftCurrency);
        Assert.Equal(2, account.Products[500].quantity);
    }

    [Fact]
    public void ServerRefusesAnUpgradeTheWalletCannotPay()
    {
        account.Products[501].quantity = 4;
        account.SoftCurrency = 150;
        SyncClient();
        account.SoftCurrency = 99;
        Manager<ClubsManager>.Instance.SendUpgradeItem(Manager<ClubsManager>.Instance.GetClub(500));
        Assert.True(Frames.RunUntil(() => !Manager<ClubsManager>.Instance.WaitingUpdateData, 10f));
        Assert.Equal(1, Manager<ClubsManager>.Instance.GetClub(500).Level);
        Assert.Equal(150UL, PlayerData.Instance.CurrenciesData.SoftCurrency);
        Assert.True(ui.IsActiveInScene<UIFeedbackPopup>());
        Assert.Equal(1, account.Products[500].quantity);
        Assert.Equal(99UL, account.SoftCurrency);
    }

    [Fact]
    public void TimedBoxOpensOnlyAfterItsTimerOrForItsPrice()
    {
        account.TimedBags.Add(new TimedBag { Id = 5001, Slot = 0 });
        account.TimedBags.Add(new TimedBag { Id = 5001, Slot = 1 });
        BoxesManager boxes = Manager<BoxesManager>.Get();
        boxes.InitTimedBoxes(new List<user_timed_bag> { new user_timed_bag { id = 5001, slot = 0 }, new user_timed_bag { id = 5001, slot = 1 } });
        TimedBox first = boxes.GetTimedBoxes()[0];

        // A locked bag does not open; its timer starts on the server for the configured hour.
        boxes.currentSelectedTimedBox = first;
        boxes.OpenTimedBox();
        boxes.StartTimer(first);
        Assert.True(Frames.RunUntil(() => boxes.IsThereTimedBoxOpening(), 10f));
        first = boxes.getCurrentOpeningTimedBox();
        Assert.Equal(0, first.slot);
        Assert.InRange(boxes.CurrentOpeningTimedBoxTimer(), 3590f, 3600f);

        // Neither side opens it early or starts a second timer, and 5 gems do not buy it open at
        // one gem per started 600 s left (6). The server answers in order, so once the refused
        // purchase is back the requests before it were refused too.
        Assert.Equal(6, boxes.CurrentOpeningPrice());
        boxes.StartTimer(boxes.GetTimedBoxes().Find(b => b.slot == 1));
        OnTimedBagRequest.SendOpenBag(0);
        OnTimedBagRequest.SendStartTimer(1);
        account.HardCurrency = 5;
        OnTimedBagRequest.SendOpenBagForCash(0);
        Assert.True(Frames.RunUntil(() => ui.IsActiveInScene<UIFeedbackPopup>(), 10f));
        Assert.Equal(2, account.TimedBags.Count);
        Assert.Null(account.TimedBags.Find(b => b.Slot == 1).ReadyAt);
        Assert.Equal(5UL, account.HardCurrency);

        SyncClient();
        boxes.OpenTimedBoxForCash(first);
        Assert.Equal("HardCurrency", UIShopPopup.AreaToBeShownAtStartup);
        account.HardCurrency = 6;
        SyncClient();
        boxes.OpenTimedBoxForCash(first);
        // The server's state is checked without running frames: the opening page needs the box
        // models of a real scene.
        DateTime deadline = DateTime.UtcNow.AddSeconds(10);
        while (account.TimedBags.Count != 1 && DateTime.UtcNow < deadline)
        {
            Thread.Sleep(1);
        }
        Assert.Equal(1, account.TimedBags.Single().Slot);
        Assert.Equal(0UL, account.HardCurrency);
    }

    [Fact]
    public void ABoxSlotShowsItsLockOnlyOverALockedBox()
    {
        BoxesManager boxes = Manager<BoxesManager>.Get();
        boxes.InitTimedBoxes(new List<user_timed_bag> { new user_timed_bag { id = 5001, slot = 0, timer_started = true, seconds_left = 3600 }, new user_timed_bag { id = 5001, slot = 1 } });
        UIBoxItem slot = new GameObject("slot").AddComponent<UIBoxItem>();
        GameObject locked = slot.transform.Find("LockedState").gameObject;

        // First set up with the counting-down box, then reused for the locked one.
        slot.Setup(boxes.GetTimedBoxes().Find(b => b.slot == 0));
        Assert.False(locked.activeSelf);
        slot.Setup(boxes.GetTimedBoxes().Find(b => b.slot == 1));
        Assert.True(locked.activeSelf);
    }

    [Fact]
    public void SoftPurchaseNeedsThePriceAndDebitsIt()
    {
        account.SoftCurrency = 299;
        SyncClient();
        UIShopPopup.AreaToBeShownAtStartup = "Deals";
        UIShopPage shop = ui.Show<UIShopPage>();
        shop.Signal_OnBuyRelease("cards_grass");
        Assert.Equal("SoftCurrency", ui.Get<UIShopPopup>().CurrentSection);

        account.SoftCurrency = 1000;
        SyncClient();
        shop.Signal_OnBuyRelease("cards_grass");
        Assert.True(Frames.RunUntil(() => PlayerData.Instance.CurrenciesData.SoftCurrency == 700, 10f));
        Assert.Equal(700UL, account.SoftCurrency);
        Assert.Equal(7, PlayerData.Instance.UserProducts.GetQuantity(501));
        Assert.Equal(7, account.Products[501].quantity);
    }

    [Fact]
    public void FreeCoinsAreCollectedOnlyOnceTheirTimerIsOver()
    {
        UIFreeCoinsPopup popup = ui.Get<UIFreeCoinsPopup>();
        FreeCoinsDataHandler.Instance.UpdateData(new List<free_bonus> { new free_bonus { type = free_bonus.game_type_enum.FREE_COINS, amount = 100, seconds_left = 3600 } });
        popup.Signal_OnCollectCoinsRelease();
        Assert.Equal(500UL, PlayerData.Instance.CurrenciesData.SoftCurrency);

        // A new account's bonus is ready: collecting pays 100 on both sides (the prize popup's
        // Continue on this one) and restarts the timer.
        FreeCoinsDataHandler.Instance.UpdateData(new List<free_bonus> { new free_bonus { type = free_bonus.game_type_enum.FREE_COINS, amount = 100, seconds_left = 0 } });
        popup.Signal_OnCollectCoinsRelease();
        Assert.True(Frames.RunUntil(() => FreeCoinsDataHandler.Instance.FreeCoinsBonusDataReceiveTime >= 0f, 10f));
        ui.Get<UIGenericPrizePopup>().Signal_OnContinueRelease();
        Assert.True(Frames.RunUntil(() => !ui.IsActiveInScene<UIGenericPrizePopup>(), 10f));
        Assert.Equal(600UL, PlayerData.Instance.CurrenciesData.SoftCurrency);
        Assert.Equal(600UL, account.SoftCurrency);
        Assert.InRange(FreeCoinsDataHandler.Instance.SecondsLeft(free_bonus.game_type_enum.FREE_COINS), 14390f, 14400f);
    }

    [Fact]
    public void AnItemPrizeShowsItsCountAndPaysNoCoins()
    {
        UIGenericPrizePopup.Setup("prize", "", new ProductData { Amount = 3, PurchaseImage = "sp_BoxTimedCommon", ShopSection = "Deals" }, true);
        UIGenericPrizePopup popup = ui.Show<UIGenericPrizePopup>();
        Assert.Equal(" x 3", popup.TfRewardDescription.text);
        popup.Signal_OnContinueRelease();
        Assert.True(Frames.RunUntil(() => !ui.IsActiveInScene<UIGenericPrizePopup>(), 10f));
        Assert.Equal(500UL, PlayerData.Instance.CurrenciesData.SoftCurrency);
    }

    [Fact]
    public void ALevelThatPaysCoinsAndGemsCreditsItsCoinsAsCoins()
    {
        // Level 2 of the shipped table pays 100 coins; here it pays 5 gems as well.
        ConfigurationManager.Instance.XpProgressionConfigsHandler = new XPProgressionConfigurationHandler();
        ConfigurationManager.Instance.TiersConfigs = new TiersConfigurationHandler();
        ConfigurationManager.Instance.XpProgressionConfigsHandler.progressDictionary[1].HardCurrencyAward = 5;
        ulong gems = PlayerData.Instance.CurrenciesData.HardCurrency;
        UILevelUpPopup popup = ui.Show<UILevelUpPopup>();
        popup.SetupReward(2);
        popup.Signal_OnCollectRelease();
        Assert.Equal(600UL, PlayerData.Instance.CurrenciesData.SoftCurrency);
        Assert.Equal(gems, PlayerData.Instance.CurrenciesData.HardCurrency);
    }

    [Fact]
    public void TheHeaderCountsGemsInAndOutWhateverTheAmount()
    {
        UIHeader header = ui.Get<UIHeader>();
        Text gems = (Text)typeof(UIHeader).GetField("HardCurrencyText", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(header);

        // A prize of no gems starts its feedback as any other does.
        ui.Show<UICurrencyFeedback>().AddCurrency(5, 0, UICurrency.CurrencyTypes.Hard, Vector3.zero);
        Assert.True(ui.IsActiveInScene<UICurrencyFeedback>());

        // 131 down to 0 goes by 2 a frame, not an exact multiple.
        header.RemoveHardCurrency(131, 0);
        EngineLoop.RunFor(2f);
        Assert.Equal("0", gems.text);
    }

    [Fact]
    public void WatchedProgressiveAdPaysTheRowsPrize()
    {
        // The ad plays to its end; the ad network's callback reaches the server, whose answer
        // closes the wait and pays the first prize of the row (50 coins) on both sides.
        new OnVideoAdsResponse();
        Mit_VideoAds.VideoAdsManager.ServerCallbackUrl = "http://127.0.0.1:" + server.HttpPort + "/videoads/reward";
        GolfVideoAds.Instance.OnDataFromSessionStateReceived(session.video_ads_status);
        ui.Get<UIFreeCoinsPopup>().CollectProgressiveReward();
        Mit_VideoAds.VideoAdsManager.ServerCallbackUrl = null;
        Assert.True(ui.IsActiveInScene<UIWaitingPopup>());
        Assert.True(Frames.RunUntil(() => !ui.IsActiveInScene<UIWaitingPopup>(), 10f));
        Assert.Equal(550UL, PlayerData.Instance.CurrenciesData.SoftCurrency);
        Assert.Equal(550UL, account.SoftCurrency);
        Assert.Equal(1, GolfVideoAds.Instance.ProgressiveVideoAdsProgress);
    }

    [Fact]
    public void OnlyOwnedClubsAreEquippedOnePerTerrain()
    {
        account.Products[601].quantity = 0;
        SyncClient();
        List<int> equipped = Manager<CustomizationDataHolder>.Get().GetDataList(ClubsManager.CLUBS_SLOT);
        equipped.Add(700);

        // Club 600 has no cards, so it stays off; club 500 goes on and the server keeps the list.
        Manager<ClubsManager>.Instance.EquipClub(600);
        Manager<ClubsManager>.Instance.EquipClub(500);
        Assert.True(Frames.RunUntil(() => account.EquippedClubs.Count == 2, 10f));
        Assert.Equal(new[] { 700, 500 }, account.EquippedClubs);
        Assert.Equal(500, Manager<ClubsManager>.Instance.GetEquippedClubForTerrainType(TerrainType.Grass).ID);

        // The next session of the account brings the stored list back.
        session_state next = null;
        GolfNetworkManager.Instance.RegisterToEventByType(NetworkManager.EventType.Message, req.type_enum.SESSION_STATE, (sender, e) => next = e.response.session_state_data);
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, new req { type = req.type_enum.ET_CREATE_SESSION, create_session_data = new create_session { authentication_token = account.Token } });
        Assert.True(Frames.RunUntil(() => next != null, 10f));
        equipped.Clear();
        Manager<CustomizationDataHolder>.Get().ReadPlayerDataFromServer(next);
        Assert.Equal(new[] { 700, 500 }, Manager<CustomizationDataHolder>.Get().GetDataList(ClubsManager.CLUBS_SLOT));
    }

    static string FindRoot([CallerFilePath] string testFile = "")
    {
        return Path.GetDirectoryName(Path.GetDirectoryName(testFile));
    }
}
