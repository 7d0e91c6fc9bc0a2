using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in and the singletons are process-wide, so these tests share one collection.
[Collection("Engine")]
public class ConfigurationTests : IDisposable
{
    /// <summary>
    /// Built from the source file's path, so the shipped files are read from the checkout whatever
    /// the build output folder. Folder 2 under it is the bundled version the tests compare against.
    /// </summary>
    static readonly string ShippedFolder = Path.Combine(FindRoot(), "data", "config");

    /// <summary>
    /// A fresh folder for each test instance, so no test sees files another test left behind.
    /// Dispose deletes it.
    /// </summary>
    readonly string dataFolder = Path.Combine(Path.GetTempPath(), "cfgtests-" + Guid.NewGuid().ToString("N"));
    readonly string serverFolder;
    HttpListener server;
    /// <summary>
    /// Set only by ServeVersion. A test without a server gets its own URL on a port that refuses
    /// connections.
    /// </summary>
    string serverUrl;
    /// <summary>
    /// Incremented by the listener task with Interlocked and read by the test thread. Requests for
    /// latest.txt are not counted, so 0 means no configuration file was fetched.
    /// </summary>
    int fileRequests;

    /// <summary>
    /// The engine is reset before the data folder is set, so static state left by an earlier test
    /// does not leak into this one.
    /// </summary>
    public ConfigurationTests()
    {
        serverFolder = Path.Combine(dataFolder, "server");
        EngineLoop.Reset();
        EngineLoop.SetDataFolder(dataFolder);
    }

    /// <summary>
    /// Closing the listener first makes the pending GetContextAsync throw, which ends the accept
    /// loop. The system language is restored because the localization test changes it.
    /// </summary>
    public void Dispose()
    {
        if (server != null)
            server.Close();
        EngineLoop.Reset();
        Application.systemLanguage = SystemLanguage.English;
        if (Directory.Exists(dataFolder))
            Directory.Delete(dataFolder, true);
    }

    [Fact]
    public void ServerAnsweringTheBundledVersionParsesTheShippedFiles()
    {
        // The server reports version 2, the same as the bundled one. The manager should download
        // nothing and still write GameConfiguration.json into persistent data.
        ServeVersion("2", null);
        ConfigurationManager manager = StartConfigurationManager(true);

        Assert.Equal(0, fileRequests);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "GameConfiguration.json")));
        Assert.Equal(2, manager.GetUsedConfigurationVersion());

        // The ids the rest of the game looks up without checks.
        Assert.True(manager.TiersConfigs.TiersConfigByID.ContainsKey(1));
        foreach (TierConfig tier in manager.TiersConfigs.TiersConfigByID.Values)
        {
            Assert.NotNull(manager.HolesConfigs.GetEnvConfig(tier.Environment));
            Assert.NotEmpty(tier.Prizes);
            Assert.NotEmpty(tier.RewardXpWin);
        }
        foreach (int id in new[] { 500, 600, 700 })
        {
            Assert.NotEmpty(manager.ClubConfig.ClubConfigsById[id].UpgradeCosts);
        }
        foreach (int id in new[] { 0, 1000, 1500 })
        {
            Assert.True(manager.CustomizationConfigs.GetItems().ContainsKey(id));
        }
        for (int level = 2; level <= 4; level++)
        {
            Assert.NotNull(manager.BotConfigs.Get((golf.ownership_info.level_type)level));
        }
        Assert.Equal(BoxCategory.timedPremium, manager.BoxesConfigHandler.GetTimedBoxConfig(5002).Category);
        Assert.True(manager.GeneralConfigs.GetIntValue("maxPingInactivityTime", 0) > 0);
        Assert.NotEmpty(manager.XpProgressionConfigsHandler.progressDictionary);
        Assert.Equal("Español", manager.LanguagesConfigHandler.GetLanguageData("es", "languageName"));
        // English is the language Dispose restores, so the bundled English text is expected here.
        Assert.Equal("Yes", LocalizationManager.Instance.GetLocaleString("menu_yes"));
    }

    [Fact]
    public void NewerServerVersionIsDownloadedThenReusedFromDisk()
    {
        // Replace changes every "fee": 50, in the file to 77. Tier 2's fee therefore shows whether
        // the downloaded files or the bundled ones were parsed.
        ServeVersion("3", text => text.Replace("\"fee\": 50,", "\"fee\": 77,"));
        ConfigurationManager manager = StartConfigurationManager(true);

        Assert.Equal(4, fileRequests);
        Assert.Equal(77, manager.TiersConfigs.TiersConfigByID[2].Fee);
        Assert.Equal(3, manager.GetUsedConfigurationVersion());

        // Next start: same version and files on disk, so nothing is downloaded.
        PlayerPrefs.Save();
        EngineLoop.Reset();
        EngineLoop.SetDataFolder(dataFolder);
        // Zeroed so the next assertion counts only the requests made by the second start.
        fileRequests = 0;
        manager = StartConfigurationManager(true);

        Assert.Equal(0, fileRequests);
        Assert.Equal(77, manager.TiersConfigs.TiersConfigByID[2].Fee);
    }

    // A file the server lacks is answered last: the set falls back to the bundled files and the
    // bundled version is stored, so the next start downloads the newer version again.
    [Theory]
    [InlineData("ValueMap.json")]
    [InlineData("promo.xml")]
    public void FailedDownloadOfANewerVersionFallsBackAndStoresTheBundledVersion(string missingFile)
    {
        ServeVersion("3", text => text.Replace("\"fee\": 50,", "\"fee\": 77,"));
        // promo.xml is added to the server's version 3 and then one file is deleted. Answer delays
        // the 404 for the missing file by 300 ms, so that failure comes after the other files have
        // arrived.
        File.WriteAllText(Path.Combine(serverFolder, "3", "promo.xml"), "<promo/>");
        File.Delete(Path.Combine(serverFolder, "3", missingFile));
        // The manager is built with a promo system named promo, so promo.xml is part of the set it
        // downloads.
        ConfigurationManager manager = StartConfigurationManager(true, "promo");

        // Fee 50 and version 2 show that the whole set fell back to the bundled files, including
        // the ones that did download.
        Assert.Equal(50, manager.TiersConfigs.TiersConfigByID[2].Fee);
        Assert.Equal(2, manager.GetUsedConfigurationVersion());
    }

    [Fact]
    public void UnreachableServerOnFreshInstallUsesTheBundledFiles()
    {
        // The URL points at a port that was just released, so the request is refused and the
        // bundled version 2 is used.
        ConfigurationManager manager = StartConfigurationManager(false);

        Assert.Equal(50, manager.TiersConfigs.TiersConfigByID[2].Fee);
        Assert.Equal(2, manager.GetUsedConfigurationVersion());
    }

    [Fact]
    public void ClubsFollowClientVersionAndTakeUpgradePricesFromTheirCustomizationItem()
    {
        ConfigurationManager manager = CreateManager();
        // The handlers are built after these hand-made sheets are loaded. Example: Club_A comes
        // back as club_a and Sand as TerrainType.Sand. Item 500's upgradePurchaseTag "up" matches
        // the purchase row of type up, which gives prices "10, 20" parsed to 10 and 20. The item's
        // rarity premium also carries over to the club.
        ConfigurationParser.Initialize(Sheets(
            ("customizationList", new[] { Row(("id", 500L), ("upgradePurchaseTag", "up"), ("rarity", "premium")) }),
            ("purchasesUpgradesList", new[] { Row(("type", "up"), ("priceList", "10, 20"), ("currencyList", "coins,cash")) }),
            ("club", new[]
            {
                Row(("id", 500L), ("tag", "Club_A"), ("type", "Sand"), ("maxValuePerLevel", "2,4"), ("maxClientVersion", 3L)),
                Row(("id", 600L), ("tag", "club_b"), ("type", "Ice"), ("minClientVersion", 1L), ("maxClientVersion", 3L)),
            })));
        // Assigned before the club handler is constructed, because the club's rarity and upgrade
        // prices come from the customization items.
        manager.CustomizationConfigs = new CustomizationDataHandler();
        ClubConfigurationHandler clubs = new ClubConfigurationHandler();

        // The version matrix is empty, so this client is version id 0 and club 600 is left out.
        ClubConfig club = Assert.Single(clubs.ClubConfigs);
        Assert.Equal("club_a", club.Tag);
        Assert.Equal(TerrainType.Sand, club.Terrain);
        Assert.Equal(CustomizationItemRarity.premium, club.Rarity);
        Assert.Equal(new[] { 10, 20 }, club.UpgradeCosts);
    }

    [Fact]
    public void LocalizationFallsBackToEnglishThenToTheKey()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        // In this file es defines only key a, while en defines both a and b.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "translations.xml"),
            "<translations><language id=\"en\"><text key=\"a\">A</text><text key=\"b\">B</text></language>" +
            "<language id=\"es\"><text key=\"a\">Á</text></language></translations>");
        LocalizationManager loc = LocalizationManager.Instance;
        loc.ChangeLanguage("es");
        loc.ReloadTexts();

        // Key a comes from Spanish, key b falls back to English, and an unknown key comes back as
        // itself.
        Assert.Equal("Á", loc.GetLocaleString("a"));
        Assert.Equal("B", loc.GetLocaleString("b"));
        Assert.Equal("missing_key", loc.GetLocaleString("missing_key"));
        // es-MX counts as defined through es, but not when the second argument is true.
        Assert.True(loc.LanguageIsDefined("es-MX"));
        Assert.False(loc.LanguageIsDefined("es-MX", true));

        // An unknown id is still saved as the chosen language, while the texts come from English.
        loc.ChangeLanguage("xx");
        Assert.Equal("xx", loc.SavedLangId);
        Assert.Equal("A", loc.GetLocaleString("a"));

        // "system" takes the language from Application.systemLanguage, here Spanish, so key a
        // gives the es text.
        Application.systemLanguage = SystemLanguage.Spanish;
        loc.ChangeLanguage("system");
        Assert.Equal("Á", loc.GetLocaleString("a"));
    }

    // --- helpers ---

    ConfigurationManager StartConfigurationManager(bool serverUp, string promo = null)
    {
        // Without a server the address is a free loopback port, so the request is refused.
        string url = serverUp ? serverUrl : "http://127.0.0.1:" + FreePort();
        // Both settings are static, so a start uses the last values set. The version file name
        // latest.txt matches the file ServeVersion writes.
        BuildConfigurationHandling.ConfigurationData = new BuildConfigurationHandling.Setting("test", url);
        BuildConfigurationHandling.LatestFileNameData = new BuildConfigurationHandling.Setting("latest", "latest.txt");

        GameObject netGo = new GameObject("net");
        netGo.SetActive(false);
        // The instance is assigned by hand with an empty ServerData, and its object is left
        // inactive.
        GolfNetworkManager.Instance = netGo.AddComponent<GolfNetworkManager>();
        typeof(GolfNetworkManager).GetProperty("CurrentServerData").SetValue(GolfNetworkManager.Instance, new ServerData());

        ConfigurationManager manager = CreateManager(promo);
        bool processed = false;
        // The event must have fired by the time DataReady is true, as the second assertion below
        // checks.
        manager.ConfigurationFileProcessed += () => processed = true;

        // Each pass steps one engine frame and sleeps 1 ms so the listener task can answer. After
        // 30 s the loop stops and the DataReady assertion fails.
        DateTime deadline = DateTime.UtcNow.AddSeconds(30);
        while (!manager.DataReady && DateTime.UtcNow < deadline)
        {
            EngineLoop.Step();
            Thread.Sleep(1);
        }
        Assert.True(manager.DataReady);
        Assert.True(processed);
        return manager;
    }

    // A ConfigurationManager as the preload scene holds it: the bundled files as its text assets and
    // no promo systems, or the one named.
    static ConfigurationManager CreateManager(string promo = null)
    {
        // The fields are filled while the object is inactive and it is activated last, so anything
        // the manager does on activation already sees them.
        GameObject go = new GameObject("config");
        go.SetActive(false);
        ConfigurationManager manager = go.AddComponent<ConfigurationManager>();
        string bundled = Path.Combine(ShippedFolder, "2");
        manager.TestConfigurationFile = new TextAsset(File.ReadAllText(Path.Combine(bundled, "GameConfiguration.json")));
        manager.TestValueMapFile = new TextAsset(File.ReadAllText(Path.Combine(bundled, "ValueMap.json")));
        manager.TestLocalizationFile = new TextAsset(File.ReadAllText(Path.Combine(bundled, "translations.xml")));
        manager.TestTreatABTestConfigFile = new TextAsset(File.ReadAllText(Path.Combine(bundled, "TreatABTestConfiguration.xml")));
        // PromoSystems is a private instance field. It is set by reflection to an empty array, or
        // to one entry whose id and asset name are both the given promo.
        typeof(ConfigurationManager).GetField("PromoSystems", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(manager, promo == null ? new ConfigurationManager.PromoSystemData[0]
                : new[] { new ConfigurationManager.PromoSystemData { PromoSystemID = promo, PromoTextAsset = new TextAsset("<promo/>") { name = promo } } });
        go.SetActive(true);
        return manager;
    }

    // Serves <version file> and <version>/<file> over loopback HTTP, as the server stand-in does.
    void ServeVersion(string version, Func<string, string> editGameConfig)
    {
        string versionFolder = Path.Combine(serverFolder, version);
        Directory.CreateDirectory(versionFolder);
        File.WriteAllText(Path.Combine(serverFolder, "latest.txt"), version);
        foreach (string file in Directory.GetFiles(Path.Combine(ShippedFolder, "2")))
        {
            string text = File.ReadAllText(file);
            if (editGameConfig != null && Path.GetFileName(file) == "GameConfiguration.json")
                text = editGameConfig(text);
            File.WriteAllText(Path.Combine(versionFolder, Path.GetFileName(file)), text);
        }

        // HttpListener requires every prefix to end with a slash.
        serverUrl = "http://127.0.0.1:" + FreePort();
        server = new HttpListener();
        server.Prefixes.Add(serverUrl + "/");
        server.Start();
        // The accept loop runs on the thread pool and maps each request path under serverFolder.
        // Answer is not awaited, so a delayed 404 does not hold up later requests.
        System.Threading.Tasks.Task.Run(async () =>
        {
            while (server.IsListening)
            {
                HttpListenerContext context;
                // Throws once Dispose closes the listener, which ends the task.
                try { context = await server.GetContextAsync(); }
                catch (Exception) { return; }
                string path = Path.Combine(serverFolder, context.Request.Url.AbsolutePath.TrimStart('/'));
                if (!path.EndsWith("latest.txt"))
                    Interlocked.Increment(ref fileRequests);
                _ = Answer(context, path);
            }
        });
    }

    // A missing file is answered 404 after a while, so its download ends after the others.
    static async System.Threading.Tasks.Task Answer(HttpListenerContext context, string path)
    {
        // Example: a request for 3/ValueMap.json after that file was deleted waits 300 ms, then
        // gets a 404 with an empty body.
        if (!File.Exists(path))
            await System.Threading.Tasks.Task.Delay(300);
        byte[] body = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
        context.Response.StatusCode = File.Exists(path) ? 200 : 404;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    static int FreePort()
    {
        // Port 0 makes the OS choose a free loopback port. It is released at once, so the caller
        // either binds it itself or, with no server, gets a refused connection.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static Dictionary<string, object> Row(params (string key, object value)[] cells)
    {
        // A key given twice keeps its last value.
        Dictionary<string, object> row = new Dictionary<string, object>();
        foreach (var cell in cells)
            row[cell.key] = cell.value;
        return row;
    }

    static Dictionary<string, object> Sheets(params (string name, Dictionary<string, object>[] rows)[] sheets)
    {
        // Each sheet becomes a List<object> of its rows, stored under the sheet's name. That is
        // the shape passed to ConfigurationParser.Initialize here.
        Dictionary<string, object> config = new Dictionary<string, object>();
        foreach (var sheet in sheets)
            config[sheet.name] = new List<object>(sheet.rows);
        return config;
    }

    // The checkout this file was compiled from, whatever the build output folder.
    static string FindRoot([CallerFilePath] string thisFile = "")
    {
        // Going two folders up from tests/ConfigurationTests.cs gives the root that holds
        // data/config.
        return Path.GetDirectoryName(Path.GetDirectoryName(thisFile));
    }
}
