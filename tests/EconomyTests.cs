using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using golf;
using UnityEngine;
using Xunit;

// The economy jobs through the game's own classes: the client sends its requests over loopback to
// the test, which answers as the server would, and the game applies the answers.
[Collection("Engine")]
public class EconomyTests : IDisposable
{
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly UIManager ui;
    NetworkStream server;

    public EconomyTests()
    {
        EngineLoop.Reset();
        EngineLoop.ShowLogs = false;

        // The shipped tables, plus one shop row.
        string file = Path.Combine(FindRoot(), "data", "config", "2", "GameConfiguration.json");
        Dictionary<string, object> config = (Dictionary<string, object>)((Dictionary<string, object>)SBS.JSON.Json.Deserialize(File.ReadAllText(file)))["gameConfig"];
        config["shopList"] = new List<object> { new Dictionary<string, object> { { "id", "cards_grass" }, { "productId", 501L }, { "quantity", 5L }, { "price", 300L }, { "priceType", "coins" } } };
        ConfigurationParser.Initialize(config);
        GameObject configGo = new GameObject("config");
        configGo.SetActive(false);
        ConfigurationManager.Instance = configGo.AddComponent<ConfigurationManager>();
        ConfigurationManager.Instance.CustomizationConfigs = new CustomizationDataHandler();
        ConfigurationManager.Instance.ClubConfig = new ClubConfigurationHandler();
        ConfigurationManager.Instance.BoxesConfigHandler = new BoxesConfigurationHandler();

        ui = new GameObject("UIManager").AddComponent<UIManager>();
        new GameObject("audio").AddComponent<GameAudioManager>();
        ui.Show<UIHeader>();
        PlayerData.Instance = new PlayerData();

        // The game's network client, connected to this test.
        listener.Start();
        GameObject netGo = new GameObject("net");
        netGo.SetActive(false);
        GolfNetworkManager.Instance = netGo.AddComponent<GolfNetworkManager>();
        typeof(GolfNetworkManager).GetField("networkMng", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(GolfNetworkManager.Instance, new NetworkManager());
        GolfNetworkManager.Instance.NetworkManager.InitializeConnection(NetworkManager.ConnectionType.Tcp, ((IPEndPoint)listener.LocalEndpoint).Port, "127.0.0.1", true);
        server = listener.AcceptTcpClient().GetStream();
        while (!GolfNetworkManager.Instance.IsConnected())
        {
            Thread.Sleep(1);
        }
        server.ReadTimeout = 10000;
        new OnUpgradeProduct();
        new OnTimedBagRequest();
        new OnPurchaseProduct();
    }

    public void Dispose()
    {
        GolfNetworkManager.Instance.NetworkManager.CloseConnections();
        listener.Stop();
        PlayerData.Instance = new PlayerData();
        EngineLoop.Reset();
    }

    // Sends a server answer and runs frames until the game has handled it.
    void Answer(req message, Func<bool> handled)
    {
        byte[] frame = NetworkManager.Frame(message);
        server.Write(frame, 0, frame.Length);
        DateTime deadline = DateTime.UtcNow.AddSeconds(10);
        while (!handled() && DateTime.UtcNow < deadline)
        {
            EngineLoop.Step();
            Thread.Sleep(1);
        }
        Assert.True(handled());
    }

    static void Own(int productId, int quantity)
    {
        PlayerData.Instance.UserProducts.SetProduct(productId, quantity, false);
    }

    [Fact]
    public void ClubUpgradeIsRefusedWithoutCoinsAndPaidWithThem()
    {
        Own(500, 1);
        Own(501, 4);
        Manager<ClubsManager>.Get().initialize();
        Club club = Manager<ClubsManager>.Instance.GetClub(500);
        Assert.True(club.CanLevelUp());
        UIClubItem item = new GameObject("club").AddComponent<UIClubItem>();
        item.ClubObj = club;

        // 100 coins needed, 99 held: the shop opens on coins and nothing is sent.
        PlayerData.Instance.CurrenciesData.SoftCurrency = 99;
        item.Signal_OnClubUpgradeRelease();
        Assert.False(Manager<ClubsManager>.Instance.WaitingUpdateData);
        Assert.Equal("SoftCurrency", UIShopPopup.AreaToBeShownAtStartup);
        Assert.True(ui.IsActiveInScene<UIShopPopup>());

        PlayerData.Instance.CurrenciesData.SoftCurrency = 150;
        item.Signal_OnClubUpgradeRelease();
        req sent = NetworkManager.ReadFrame(server);
        Assert.Equal(req.type_enum.UPGRADE_PRODUCT, sent.type);
        Assert.Equal(500, sent.upgrade_product_data.id);

        Answer(new req { type = req.type_enum.UPGRADE_PRODUCT_RESULT, upgrade_product_result_data = new upgrade_product_result { result = upgrade_product_result.result_enum.OK, purchase_id = "500" } },
            () => !Manager<ClubsManager>.Instance.WaitingUpdateData);
        Assert.Equal(2, club.Level);
        Assert.Equal(50UL, PlayerData.Instance.CurrenciesData.SoftCurrency);
    }

    [Fact]
    public void RefusedUpgradeLeavesLevelAndWallet()
    {
        Own(500, 1);
        Own(501, 4);
        Manager<ClubsManager>.Get().initialize();
        PlayerData.Instance.CurrenciesData.SoftCurrency = 150;
        Manager<ClubsManager>.Instance.SendUpgradeItem(Manager<ClubsManager>.Instance.GetClub(500));
        NetworkManager.ReadFrame(server);

        Answer(new req { type = req.type_enum.UPGRADE_PRODUCT_RESULT, upgrade_product_result_data = new upgrade_product_result { result = upgrade_product_result.result_enum.INSUFFICIENT_FUNDS, purchase_id = "500" } },
            () => !Manager<ClubsManager>.Instance.WaitingUpdateData);
        Assert.Equal(1, Manager<ClubsManager>.Instance.GetClub(500).Level);
        Assert.Equal(150UL, PlayerData.Instance.CurrenciesData.SoftCurrency);
        Assert.True(ui.IsActiveInScene<UIFeedbackPopup>());
    }

    [Fact]
    public void TimedBoxOpensOnlyAfterItsTimerOrForItsPrice()
    {
        BoxesManager boxes = Manager<BoxesManager>.Get();
        boxes.InitTimedBoxes(new List<user_timed_bag> { new user_timed_bag { id = 5001, slot = 0 }, new user_timed_bag { id = 5001, slot = 1 } });
        TimedBox first = boxes.GetTimedBoxes()[0];
        TimedBox second = boxes.GetTimedBoxes()[1];

        // A locked bag does not open; starting its timer is the first request sent.
        boxes.currentSelectedTimedBox = first;
        boxes.OpenTimedBox();
        boxes.StartTimer(first);
        req sent = NetworkManager.ReadFrame(server);
        Assert.Equal(req.type_enum.START_TIMED_BAG_FOR_SLOT_REQUEST, sent.type);
        Assert.Equal(0, sent.start_timed_bag_for_slot_request_field.slot);
        Answer(new req { type = req.type_enum.START_TIMED_BAG_FOR_SLOT_RESPONSE, start_timed_bag_for_slot_response_field = new start_timed_bag_for_slot_response { bag = new user_timed_bag { id = 5001, slot = 0, timer_started = true, seconds_left = 3600 } } },
            () => boxes.IsThereTimedBoxOpening());

        // While it runs it does not open, no second timer starts, and buying it open costs one gem
        // per started 600 s (6), which a wallet of 5 does not hold.
        first = boxes.getCurrentOpeningTimedBox();
        Assert.Equal(TimedBox.TimedBoxState.waiting, first.state);
        Assert.Equal(6, boxes.CurrentOpeningPrice());
        boxes.currentSelectedTimedBox = first;
        boxes.OpenTimedBox();
        boxes.StartTimer(second);
        PlayerData.Instance.CurrenciesData.HardCurrency = 5;
        boxes.OpenTimedBoxForCash(first);
        Assert.Equal("HardCurrency", UIShopPopup.AreaToBeShownAtStartup);

        PlayerData.Instance.CurrenciesData.HardCurrency = 6;
        boxes.OpenTimedBoxForCash(first);
        sent = NetworkManager.ReadFrame(server);
        Assert.Equal(req.type_enum.OPEN_TIMED_BAG_FOR_PRODUCT_REQUEST, sent.type);
        Assert.Equal(0, sent.open_timed_bag_for_product_request_field.slot);
    }

    [Fact]
    public void SoftPurchaseNeedsThePriceAndAppliesTheServersDebit()
    {
        PlayerData.Instance.CurrenciesData.SoftCurrency = 299;
        UIShopPopup.AreaToBeShownAtStartup = "Deals";
        UIShopPage shop = ui.Show<UIShopPage>();
        shop.Signal_OnBuyRelease("cards_grass");
        Assert.Equal("SoftCurrency", ui.Get<UIShopPopup>().CurrentSection);

        PlayerData.Instance.CurrenciesData.SoftCurrency = 1000;
        shop.Signal_OnBuyRelease("cards_grass");
        req sent = NetworkManager.ReadFrame(server);
        Assert.Equal(req.type_enum.PURCHASE_PRODUCT_REQUEST, sent.type);
        Assert.Equal("cards_grass", sent.purchase_product_request_data.purchase_id);
        Assert.False(sent.purchase_product_request_data.use_cash_conversion);
        Assert.False(sent.purchase_product_request_data.is_deal);

        purchase_product_result result = new purchase_product_result { purchase_id = "cards_grass" };
        result.product_updates.Add(new user_info_update { type = user_info_update.type_enum.soft_currency, delta_amount = -300, final_amount = 700 });
        result.product_updates.Add(new user_info_update { type = user_info_update.type_enum.product, product_id = 501, delta_amount = 5, final_amount = 5 });
        Answer(new req { type = req.type_enum.PURCHASE_PRODUCT_RESPONSE, purchase_product_response_data = result },
            () => PlayerData.Instance.CurrenciesData.SoftCurrency == 700);
        Assert.Equal(5, PlayerData.Instance.UserProducts.GetQuantity(501));
        Assert.True(PlayerData.Instance.UserProducts.IsNewItem(501));
    }

    [Fact]
    public void FreeCoinsAreCollectedOnlyOnceTheirTimerIsOver()
    {
        GameObject analytics = new GameObject("Analytics");
        analytics.AddComponent<GolfGoliath>();
        analytics.AddComponent<GolfAnalytics>();
        new GameObject("particles").AddComponent<UIParticlesManager>();
        UIFreeCoinsPopup popup = ui.Get<UIFreeCoinsPopup>();
        FreeCoinsDataHandler.Instance.UpdateData(new List<free_bonus> { new free_bonus { type = free_bonus.game_type_enum.FREE_COINS, amount = 100, seconds_left = 3600 } });
        popup.Signal_OnCollectCoinsRelease();
        Assert.Equal(0UL, PlayerData.Instance.CurrenciesData.SoftCurrency);

        FreeCoinsDataHandler.Instance.UpdateData(new List<free_bonus> { new free_bonus { type = free_bonus.game_type_enum.FREE_COINS, amount = 100, seconds_left = 0 } });
        popup.Signal_OnCollectCoinsRelease();
        req sent = NetworkManager.ReadFrame(server);
        Assert.Equal(req.type_enum.COLLECT_FREE_BONUS_REQUEST, sent.type);
        Assert.Equal(collect_free_bonus_request.game_type_enum.FREE_COINS, sent.collect_free_bonus_request_data.type);
        Assert.Equal(100UL, PlayerData.Instance.CurrenciesData.SoftCurrency);
        Assert.False(FreeCoinsDataHandler.Instance.IsReady(free_bonus.game_type_enum.FREE_COINS));
    }

    [Fact]
    public void WalletNeverGoesBelowZeroAndHardAndSoftAreSeparate()
    {
        PlayerData.Currencies wallet = new PlayerData.Currencies { SoftCurrency = 100, HardCurrency = 2 };
        Assert.True(wallet.CanAfford(CostData.CurrencyTypes.SoftCurrency, 100));
        Assert.False(wallet.CanAfford(CostData.CurrencyTypes.HardCurrency, 3));
        wallet.Add(CostData.CurrencyTypes.SoftCurrency, -150);
        Assert.Equal(0UL, wallet.SoftCurrency);
        Assert.Equal(2UL, wallet.HardCurrency);
    }

    [Fact]
    public void OnlyOwnedClubsAreEquippedOnePerTerrain()
    {
        Own(500, 1);
        Own(501, 2);
        Manager<ClubsManager>.Get().initialize();
        List<int> equipped = Manager<CustomizationDataHolder>.Get().GetDataList(ClubsManager.CLUBS_SLOT);
        equipped.Add(700);

        // Club 600 has no cards: not equipped, nothing sent; club 500 goes on and the list is sent.
        Manager<ClubsManager>.Instance.EquipClub(600);
        Manager<ClubsManager>.Instance.EquipClub(500);
        req sent = NetworkManager.ReadFrame(server);
        Assert.Equal(req.type_enum.UPDATE_EQUIPPED_ITEMS, sent.type);
        Assert.Equal(new[] { 700, 500 }, sent.update_equipped_items_data.clubs);
        Assert.Equal(500, Manager<ClubsManager>.Instance.GetEquippedClubForTerrainType(TerrainType.Grass).ID);
    }

    static string FindRoot([CallerFilePath] string testFile = "")
    {
        return Path.GetDirectoryName(Path.GetDirectoryName(testFile));
    }
}
