/*
 * Downloads a numbered set of configuration files (a value map, the game configuration,
 * translations, an A/B test file and one file per promo system), stores them in the persistent
 * data folder, and parses them once every file has finished. Start fetches a remote version number
 * and compares it with the version saved in PlayerPrefs. It then either starts one download
 * coroutine per file, or falls back to the files already on disk, writing the bundled TextAssets
 * first when needed. Every coroutine and the fallback path call ProcessConfigFile, which waits
 * until all "downloaded" flags are set. It then saves the responses, or reverts to the bundled
 * defaults on any error, before building the handlers, version matrix and language table, storing
 * the version and raising ConfigurationFileProcessed.
 */
using System;
using System.Collections; 
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Scene singleton: Awake assigns Instance, so other code reaches it through
/// ConfigurationManager.Instance, and a second instance would replace that reference.
/// </summary>
public class ConfigurationManager : MonoBehaviour
{
    public static ConfigurationManager Instance = null;
    /// <summary>
    /// Set to true while the version file and configuration files are being fetched. It is cleared
    /// in ProceedWithoutDownloading and, after a successful download, near the end of
    /// ProcessConfigFile.
    /// </summary>
    public static bool IsUploadingConfig = false;

    /// <summary>
    /// False from Start until a ProcessConfigFile pass completes parsing. It is set to true just
    /// before ConfigurationFileProcessed is raised. A later check started by OnSessionStateReceived
    /// does not reset it.
    /// </summary>
    [HideInInspector]
    public bool DataReady          = false;

    /// <summary>
    /// Bundled copies, written to disk by ProceedWithoutDownloading(true) when the bundled defaults
    /// must be used.
    /// </summary>
    public TextAsset TestConfigurationFile;
    public TextAsset TestValueMapFile;
    public TextAsset TestLocalizationFile;
    public TextAsset TestTreatABTestConfigFile;

    /// <summary>
    /// DEFAULT_LATEST is the version number treated as matching the bundled files.
    /// DEFAULT_LATEST_LOCAL replaces both the target and the stored version when the current server
    /// category is Local.
    /// </summary>
    const int DEFAULT_LATEST = 2;
    const int DEFAULT_LATEST_LOCAL = 1000;

    /// <summary>
    /// These names are used both as server file names and as file names under
    /// Application.persistentDataPath. Promo files are handled differently: they are fetched as
    /// TextAsset name plus ".xml" but saved and read under the bare TextAsset name.
    /// </summary>
    const string VALUE_MAP_FILE = "ValueMap.json";
    const string GAME_CONFIG_FILE = "GameConfiguration.json";
    const string LOCALIZATION_FILE = "translations.xml";
    const string TREAT_AB_TEST_FILE = "TreatABTestConfiguration.xml";

    #region Configuration Handlers
    public TiersConfigurationHandler TiersConfigs;
    public CustomizationDataHandler CustomizationConfigs;
    public EquipmentsConfigurationHandler EquipmentsConfigs;
    public HoleConfigHandler HolesConfigs;
    public BotConfigHandler BotConfigs;
    public ClubConfigurationHandler ClubConfig;
    public BallPowersConfigsHandler BallPowersConfigsHandler;
    public GeneralConfigHandler GeneralConfigs;
    public XPProgressionConfigurationHandler XpProgressionConfigsHandler;
    public ProductsDataHandler ProductsDataHandler;
    public ShopConfigurationHandler ShopConfigHandler;
    public BoxesConfigurationHandler BoxesConfigHandler;
    public LanguagesConfigurationHandler LanguagesConfigHandler;
    public GdprConfigHandler GdprConfigHandler;
    public ExtraProductsConfigHandler ExtraProductsConfigHandler;
    #endregion

    /// <summary>
    /// PlayerPrefs key holding the last configuration version that was parsed and applied.
    /// </summary>
    private string latestVersionId = "k_lstvrs_cnf";

    /// <summary>
    /// Name of the remote file whose body is the latest version number. It is read from the build
    /// configuration in Start and again in each CheckConfigurationFile call.
    /// </summary>
    private string currentLatestFile;

    /// <summary>
    /// Raised at the end of every ProcessConfigFile pass that reaches parsing. Subscribers can
    /// therefore be called again when a later check runs.
    /// </summary>
    public event System.Action ConfigurationFileProcessed;
    /// <summary>
    /// Raw A/B test text, returned by GetTreatABTestRawTextData. It stays empty until the "abTest"
    /// file has been read with non-empty content.
    /// </summary>
    private string treatABTestString = string.Empty;

    /// <summary>
    /// Null until the game configuration has been deserialized, from download or from disk, in
    /// ProcessDownloadedFile.
    /// </summary>
    public Dictionary<string, object> LatestConfiguration
    {
        get
        {
            return latestConfiguration;
        }
    }

    /// <summary>
    /// The version being applied. It is raised to at least DEFAULT_LATEST before use and becomes
    /// the value saved under latestVersionId.
    /// </summary>
    private int latestConfigVersion = DEFAULT_LATEST;

    /// <summary>
    /// One Android version threshold per versionMatrixList row, in sheet order. GetClientVersionId
    /// searches it by index.
    /// </summary>
    private List<int> versionMatrixList = new List<int>();

    /// <summary>
    /// The requests are kept in fields so that ProcessConfigFile can save their bytes and dispose
    /// them once all files have finished.
    /// </summary>
    private WWW valueMapRequest;
    private WWW configRequest;
    private WWW localizationRequest;
    private WWW treatABTestConfigRequest;

    private Dictionary<string, object> latestConfiguration;

    /// <summary>
    /// Each coroutine sets its flag on failure as well as on success, so the flag means "finished".
    /// ProcessConfigFile needs all of them, plus every promo flag, before it proceeds.
    /// </summary>
    private bool valueMapDownloaded;
    private bool gameConfigDownloaded;
    private bool localizationDownloaded;
    private bool treatABTestConfigDownloaded;

    /// <summary>
    /// Any flag set here makes ProcessConfigFile discard the downloads and fall back to the bundled
    /// files.
    /// </summary>
    private bool valueMapError;
    private bool gameConfigError;
    private bool localizationError;
    private bool treatABTestConfigError;

    /// <summary>
    /// Per-promo entry set up in the inspector. The hidden fields carry that promo's download
    /// state, request and last text, in the same roles as the four fixed files.
    /// </summary>
    [System.Serializable]
    public class PromoSystemData
    {
        public string PromoSystemID;
        public TextAsset PromoTextAsset;
        [HideInInspector]
        public bool Downloaded;
        [HideInInspector]
        public WWW Request;
        [HideInInspector]
        public bool Error;
        [HideInInspector]
        public string LatestDataString;
    }

    [SerializeField]
    private PromoSystemData[] PromoSystems;
    /// <summary>
    /// Promo entries keyed by PromoSystemID, filled in Awake. The loops over all promos in this
    /// class read this dictionary.
    /// </summary>
    private Dictionary<string, PromoSystemData> m_kPromoSystems = new Dictionary<string, PromoSystemData>();

    /// <summary>
    /// Trims trailing slashes from the base path and surrounding slashes from the postfix, then
    /// joins them with a single slash and a trailing slash. For example, "base/" and "/ios/" give
    /// "base/ios/".
    /// </summary>
    public string GetAssetBundlePath()
    {
        var assetBundlePath = BuildConfigurationHandling.AssetBundlePathData.GetCurrentValue().TrimEnd('/') + "/" + BuildConfigurationHandling.AssetBundlePostfixData.GetCurrentValue().Trim('/') + "/";
        return assetBundlePath;
    }

    //Return all the Promo System Data
    public Dictionary<string,PromoSystemData> GetMcPromoSystemData()
    {
        // Returns the live dictionary rather than a copy, so a caller's changes affect the
        // download state used here.
        return m_kPromoSystems;
    }

    /// <summary>
    /// Dictionary.Add throws if two entries share a PromoSystemID. After copying, the serialized
    /// array is cleared and nulled, so the dictionary is the only holder of the entries.
    /// </summary>
    void Awake()
    {
        Instance = this;

        for(int i = 0; i < PromoSystems.Length; i++)
        {
            m_kPromoSystems.Add(PromoSystems[i].PromoSystemID, PromoSystems[i]);
        }
        Array.Clear(PromoSystems, 0, PromoSystems.Length);
        PromoSystems = null;

    }


    /// <summary>
    /// Resets DataReady before the first check so listeners do not read stale configuration.
    /// </summary>
    void Start()
    {
        currentLatestFile = BuildConfigurationHandling.LatestFileNameData.GetCurrentValue();

        DataReady = false;
        InitializeConfigurationFile();
    }


    private Dictionary<string, Dictionary<string, object>> configDataMap { get; set; }
    public void InitializeConfigurationFile()
    {
        CheckConfigurationFile();
    }

    /// <summary>
    /// ParseVersionMatrix and ParseLanguages read sheets through ConfigurationParser.GetList, so
    /// this must run before them on every pass.
    /// </summary>
    private void ParseConfigurationData()
    {
        ConfigurationParser.Initialize(latestConfiguration);
    }

    /// <summary>
    /// Creates fresh handler instances on every parse pass, replacing any from an earlier pass.
    /// </summary>
    void InitializeHandlers()
    {
        GeneralConfigs = new GeneralConfigHandler();
        TiersConfigs = new TiersConfigurationHandler();
        CustomizationConfigs = new CustomizationDataHandler();
        EquipmentsConfigs = new EquipmentsConfigurationHandler();
        HolesConfigs = new HoleConfigHandler();
        BotConfigs = new BotConfigHandler();
        ClubConfig = new ClubConfigurationHandler();
        BallPowersConfigsHandler = new BallPowersConfigsHandler();
        XpProgressionConfigsHandler = new XPProgressionConfigurationHandler();
        ProductsDataHandler = new ProductsDataHandler();
        ShopConfigHandler = new ShopConfigurationHandler();
        BoxesConfigHandler = new BoxesConfigurationHandler();
        LanguagesConfigHandler = new LanguagesConfigurationHandler();
        GdprConfigHandler = new GdprConfigHandler();
        ExtraProductsConfigHandler = new ExtraProductsConfigHandler();
    }


    /// <summary>
    /// Returns true as soon as one expected file is absent from persistentDataPath. Promo files are
    /// checked under their TextAsset name. With no promos, only the four fixed files are checked.
    /// </summary>
    public bool CheckMissingFiles()
    {
        bool missing = false;

        List<string> files = new List<string> { VALUE_MAP_FILE, GAME_CONFIG_FILE, LOCALIZATION_FILE, TREAT_AB_TEST_FILE };

        foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
        {
            files.Add(kPromo.Value.PromoTextAsset.name);
        }

        foreach (string file in files)
        {
            if (!CheckFileDownloaded(file))
            {
                missing = true;
                break;
            }
        }

        return missing;
    }

    public bool CheckFileDownloaded(string fileName)
    {
        var path = Path.Combine(Application.persistentDataPath, fileName);

        return File.Exists(path);
    }

    /// <summary>
    /// Existence is checked under filepath, while SaveFile always writes under
    /// Application.persistentDataPath.
    /// </summary>
    public void CheckExistOnDrive(TextAsset asset, string filename, string filepath)
    {
        FileInfo file = new FileInfo(Path.Combine(filepath, filename));
        if (!file.Exists)
        {
            SaveFile(asset.bytes, filename);
        }
    }

    /// <summary>
    /// Public entry point, also used by OnSessionStateReceived. Each call starts a new
    /// LoadLatestVersionFile coroutine.
    /// </summary>
    public void CheckConfigurationFile()
    {
        currentLatestFile = BuildConfigurationHandling.LatestFileNameData.GetCurrentValue();

        StartCoroutine(LoadLatestVersionFile());
    }

    /// <summary>
    /// Decides between using the bundled files, downloading, or reusing disk files. Example with a
    /// non-local server: remote "5", stored 3, gives needUpdate and starts the downloads. Remote
    /// "2" uses the bundled files. Remote 5, stored 5, with no files missing, reuses the disk
    /// copies.
    /// </summary>
    private IEnumerator LoadLatestVersionFile()
    {
        WWW latestRequest = new WWW(BuildConfigurationHandling.ConfigurationData.GetCurrentValue() + "/" + currentLatestFile);
        IsUploadingConfig = true;
        yield return latestRequest;
        Debug.Log("-->> CONFIG - LATEST DOWNLOADED: " + latestRequest.text);

        if (latestRequest.error == null)
        {
            // int.Parse throws a FormatException if the response body is not a plain integer.
            latestConfigVersion = int.Parse(latestRequest.text);
            int latest = DEFAULT_LATEST;

            // A missing PlayerPrefs key reads as DEFAULT_LATEST (2) here, unlike
            // GetUsedConfigurationVersion, which reads it as 0.
            int usedConfigurationVersion = PlayerPrefs.GetInt(latestVersionId, DEFAULT_LATEST);
            // On a Local server both values become 1000. needUpdate is then true only for a remote
            // version above 1000, and the equality branch below matches only a remote value of
            // exactly 1000.
            if (GolfNetworkManager.Instance.CurrentServerData.Category == MobileNetworking.ServerInfo.ServerCategory.Local)
            {
                latest = DEFAULT_LATEST_LOCAL;
                usedConfigurationVersion = DEFAULT_LATEST_LOCAL;
            }
            bool needUpdate = usedConfigurationVersion < latestConfigVersion;
            bool missingFiles = CheckMissingFiles();
            Debug.Log("Loaded following latest configuration version -> AVAILABLE:" + latestConfigVersion + " - CURRENT:" + usedConfigurationVersion + " - MISSING FILES: " + missingFiles);

            // Raises a remote value below the default. For example, a remote 1 becomes 2 and then
            // matches latest on a non-local server.
            if (DEFAULT_LATEST > latestConfigVersion)
                latestConfigVersion = DEFAULT_LATEST;

            // When this matches, the bundled files are written and used, whatever version is
            // stored and whether or not files are missing.
            if (latestConfigVersion == latest) //DEFAULT - NOT UPDATED - SAME AS IN EDITOR
            {
                latestConfigVersion = latest;
                ProceedWithoutDownloading(true);
            }
            else if (needUpdate || missingFiles)
            {
                Debug.Log("**** CONFIGURATION MANAGER DATA NEED UPDATE - now is:" + usedConfigurationVersion + " ,latestConfigVersion:" + latestConfigVersion);

                // Invalidates the manifests of the other download managers before a new
                // configuration is fetched.
                EnvAndHolesDownloadsManager.Get().InvalidateManifest();
                TierImagesDownloadsManager.Get().InvalidateManifest();
                MonkeyDatabasesDownloadManager.Get().InvalidateManifest();

                IsUploadingConfig = true;

                // Clearing every flag makes ProcessConfigFile wait until all the coroutines below
                // have finished.
                valueMapDownloaded = false;
                gameConfigDownloaded = false;
                localizationDownloaded = false;
                treatABTestConfigDownloaded = false;

                foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
                {
                    kPromo.Value.Downloaded = false;
                    kPromo.Value.Error = false;
                }

                valueMapError = false;
                gameConfigError = false;
                localizationError = false;
                treatABTestConfigError = false;

                // These coroutines run concurrently. Each calls ProcessConfigFile when it
                // finishes, and only the call that comes after every flag is set gets past the
                // gate.
                StartCoroutine(LoadPromoFile(latestConfigVersion));
                StartCoroutine(LoadValueMapFile(latestConfigVersion));
                StartCoroutine(LoadGameConfigurationFile(latestConfigVersion));
                StartCoroutine(LoadLocalizationFile(latestConfigVersion));
                StartCoroutine(LoadTreatABTestConfigFile(latestConfigVersion));
            }
            else
            {
                Debug.Log("**** CONFIGURATION MANAGER DATA ALREADY UP-TO-DATE: ver." + latestConfigVersion);
                ProceedWithoutDownloading(false);
            }
        }
        else
        {
            Debug.Log("ERROR: " + latestRequest.error);
            // If the version request fails, the bundled files are forced only when the stored
            // version is below 2 (a missing key reads as 0). Otherwise the disk files are reused
            // with the current latestConfigVersion.
            bool forceSave = PlayerPrefs.GetInt(latestVersionId, 0) < DEFAULT_LATEST;
            if (forceSave)
            {
                latestConfigVersion = DEFAULT_LATEST;
            }
            ProceedWithoutDownloading(forceSave);
        }
    }


    /// <summary>
    /// Optionally overwrites the disk files with the bundled assets, then reads each file back from
    /// disk. It clears all error flags and calls ProcessConfigFile(false), which saves no request
    /// bytes.
    /// </summary>
    private void ProceedWithoutDownloading(bool forceSaveFile)
    {
        if (forceSaveFile)
        {
            SaveFile(TestValueMapFile.bytes, VALUE_MAP_FILE);
            SaveFile(TestConfigurationFile.bytes, GAME_CONFIG_FILE);
            SaveFile(TestLocalizationFile.bytes, LOCALIZATION_FILE);
            SaveFile(TestTreatABTestConfigFile.bytes, TREAT_AB_TEST_FILE);

            foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
            {
                SaveFile(kPromo.Value.PromoTextAsset.bytes, kPromo.Value.PromoTextAsset.name);
            }
        }

        IsUploadingConfig = false;

        // Reading "gameConfig" from disk fills latestConfiguration. Each successful read with
        // non-empty text sets its downloaded flag, which opens the ProcessConfigFile gate.
        ProcessDownloadedFile("valueMap", string.Empty, false);
        ProcessDownloadedFile("gameConfig", string.Empty, false);
        ProcessDownloadedFile("localization", string.Empty, false);
        ProcessDownloadedFile("abTest", string.Empty, false);
        foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
        {
            ProcessDownloadedFile(kPromo.Value.PromoSystemID, string.Empty, false);
        }

        // Clearing the errors lets ProcessConfigFile reach parsing instead of falling back again.
        // This also ends the nested call made from its error branch.
        valueMapError = false;
        gameConfigError = false;
        localizationError = false;
        treatABTestConfigError = false;

        foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
        {
            kPromo.Value.Error = false;
        }

        ProcessConfigFile(false);
    }

    /// <summary>
    /// Builds base/version/ValueMap.json, for example ".../5/ValueMap.json" for version 5. On
    /// failure it sets only the error flag. After either outcome the file counts as finished.
    /// </summary>
    IEnumerator LoadValueMapFile(int latestConfigVersion)
    {
        var fullPath = BuildConfigurationHandling.ConfigurationData.GetCurrentValue() + "/" + latestConfigVersion + "/" + "ValueMap.json";
        valueMapRequest = new WWW(fullPath);

        yield return valueMapRequest;

        if (valueMapRequest.isDone && string.IsNullOrEmpty(valueMapRequest.error))
        {
            ProcessDownloadedFile("valueMap", valueMapRequest.text, true);

            // This call returns early unless every other file has already finished.
            ProcessConfigFile(true);
        }
        else
        {
            valueMapError = true;
        }

        valueMapDownloaded = true;
        // On failure ProcessConfigFile is still called, so that the last file to finish triggers
        // the fallback to the bundled files.
        if (valueMapError)
            ProcessConfigFile(true);
    }

    IEnumerator LoadGameConfigurationFile(int latestConfigVersion)
    {
        var fullPath = BuildConfigurationHandling.ConfigurationData.GetCurrentValue() + "/" + latestConfigVersion + "/" + "GameConfiguration.json";
        configRequest = new WWW(fullPath);

        yield return configRequest;

        if (configRequest.isDone && string.IsNullOrEmpty(configRequest.error))
        {
            ProcessDownloadedFile("gameConfig", configRequest.text, true);

            ProcessConfigFile(true);
        }
        else
        {
            gameConfigError = true;
            Debug.LogError("GAME CONFIG ERROR: " + configRequest.error);
        }

        gameConfigDownloaded = true;
        if (gameConfigError)
            ProcessConfigFile(true);
    }

    /// <summary>
    /// Downloads the promo files one after another, each as TextAsset name plus ".xml". With no
    /// promo systems the loop does nothing, every promo counts as finished, and no call is made
    /// here.
    /// </summary>
    IEnumerator LoadPromoFile(int latestConfigVersion)
    {
        foreach(KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
        {
            var fullPath = BuildConfigurationHandling.ConfigurationData.GetCurrentValue() + "/" + latestConfigVersion + "/" + kPromo.Value.PromoTextAsset.name + ".xml";
            // Keeps this promo counted as unfinished while its request is in flight. A success
            // sets the flag again through ProcessDownloadedFile.
            kPromo.Value.Downloaded = false;
            kPromo.Value.Request = new WWW(fullPath);

            yield return kPromo.Value.Request;

            if (kPromo.Value.Request.isDone && string.IsNullOrEmpty(kPromo.Value.Request.error))
            {
                ProcessDownloadedFile(kPromo.Value.PromoSystemID, kPromo.Value.Request.text, true);

                // After the final promo succeeds, this call can pass the gate, because every
                // earlier promo is already marked downloaded.
                ProcessConfigFile(true);
            }
            else
            {
                kPromo.Value.Error = true;
            }
        }

        // Failed promos are marked finished only here, after the loop, so the gate stays closed
        // until the last request completes.
        foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
        {
            kPromo.Value.Downloaded = true;
        }
        // The call is needed only after errors, because a success on the final promo has already
        // triggered ProcessConfigFile inside the loop.
        if (ThereArePromoErrors())
            ProcessConfigFile(true);
    }

    /// <summary>
    /// Same pattern as LoadValueMapFile, for TREAT_AB_TEST_FILE under the version folder. A failure
    /// sets only the error flag.
    /// </summary>
    IEnumerator LoadTreatABTestConfigFile(int latestConfigVersion)
    {
        var fullPath = BuildConfigurationHandling.ConfigurationData.GetCurrentValue() + "/" + latestConfigVersion + "/" + TREAT_AB_TEST_FILE;
        treatABTestConfigRequest = new WWW(fullPath);

        yield return treatABTestConfigRequest;

        if (treatABTestConfigRequest.isDone && string.IsNullOrEmpty(treatABTestConfigRequest.error))
        {
            ProcessDownloadedFile("abTest", treatABTestConfigRequest.text, true);

            ProcessConfigFile(true);
        }
        else
        {
            treatABTestConfigError = true;
        }

        treatABTestConfigDownloaded = true;
        if (treatABTestConfigError)
            ProcessConfigFile(true);
    }

    /// <summary>
    /// Same pattern, for translations.xml. A failure is logged as an error along with the request's
    /// message.
    /// </summary>
    IEnumerator LoadLocalizationFile(int latestConfigVersion)
    {
        string fullPath = BuildConfigurationHandling.ConfigurationData.GetCurrentValue() + "/" + latestConfigVersion + "/" + "translations.xml";
        localizationRequest = new WWW(fullPath);

        yield return localizationRequest;

        if (localizationRequest.isDone && string.IsNullOrEmpty(localizationRequest.error))
        {
            ProcessDownloadedFile("localization", localizationRequest.text, true);

            ProcessConfigFile(true);
        }
        else
        {
            localizationError = true;
            Debug.LogError("LOCALIZATION ERROR: " + localizationRequest.error);
        }

        localizationDownloaded = true;
        if (localizationError)
            ProcessConfigFile(true);
    }

    /// <summary>
    /// Dispatches on id. When justDownloaded is false, the text is read from disk, and a missing
    /// file gives an empty string. A flag is set only for non-empty text; otherwise it keeps its
    /// current value.
    /// </summary>
    void ProcessDownloadedFile(string id, string reqText, bool justDownloaded)
    {
        if (id == "valueMap")
        {
            if (!justDownloaded)
                reqText = LoadFile(VALUE_MAP_FILE);
            if (reqText != null && reqText.Length > 0)
            {
                valueMapDownloaded = true;
            }
            else
                Debug.LogError("ERROR: ValueMap file file exceeded 1 MB");

        }
        else if (id == "gameConfig")
        {
            if (!justDownloaded)
                reqText = LoadFile(GAME_CONFIG_FILE);
            if (reqText != null && reqText.Length > 0)
            {
                // Expects a top-level JSON object holding a "gameConfig" entry. If that key is
                // absent, the indexer throws KeyNotFoundException.
                var dictionary = SBS.JSON.Json.Deserialize(reqText) as Dictionary<string, object>;
                latestConfiguration = dictionary[id] as Dictionary<string, object>;

                gameConfigDownloaded = true;
            }
            else
                Debug.LogError("ERROR: GameConfiguration file exceeded 1 MB");
        }
        else if( id == "abTest")
        {
            if (!justDownloaded)
                reqText = LoadFile(TREAT_AB_TEST_FILE);
            
            if( reqText != null && reqText.Length > 0 )
            {
                treatABTestConfigDownloaded = true;
                treatABTestString = reqText;
            }
        }
        else if(IsPromo(id))
        {
            if (!justDownloaded)
                reqText = LoadFile(m_kPromoSystems[id].PromoTextAsset.name);

            if ( reqText != null && reqText.Length > 0)
            {
                m_kPromoSystems[id].LatestDataString = reqText;                
                m_kPromoSystems[id].Downloaded = true;
            }
        }
        else
                localizationDownloaded = true;


    }

    private bool IsPromo(string strPromoSystem)
    {
        foreach(KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
        {
            if (kPromo.Value.PromoTextAsset.name == strPromoSystem || kPromo.Value.PromoSystemID == strPromoSystem)
            {
                return true;
            }

        }

        return false;
    }

    /// <summary>
    /// Returns true when there are no promo systems.
    /// </summary>
    private bool DownloadedAllPromoSystems()
    {
        foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
        {
            if (!kPromo.Value.Downloaded)
            {
                return false;
            }


        }
        return true;
    }

    private bool ThereArePromoErrors()
    {
        foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
        {
            if (kPromo.Value.Error)
            {
                return true;
            }

        }

        return false;
    }

    public string GetTreatABTestRawTextData()
    {
        return treatABTestString;
    }

    /// <summary>
    /// Gate first: the calls that arrive before every file has finished only log and return. After
    /// the gate, any error reverts to the bundled defaults. Otherwise, downloaded bytes are saved
    /// when justDownloaded is true, then the configuration is parsed, the version stored and
    /// listeners notified.
    /// </summary>
    void ProcessConfigFile(bool justDownloaded)
    {
        if (!gameConfigDownloaded || !valueMapDownloaded || !localizationDownloaded || !DownloadedAllPromoSystems()
            || !treatABTestConfigDownloaded)
        {
            Debug.LogWarning("ProcessConfigFile RETURN - " + gameConfigDownloaded + " " + valueMapDownloaded + " " + localizationDownloaded + " " + treatABTestConfigDownloaded);
            return;
        }

        bool errorInDowload = valueMapError || gameConfigError || localizationError || ThereArePromoErrors() || treatABTestConfigError;

        if (errorInDowload == false)
        {
            // Only the download path reaches this with justDownloaded true, after all the
            // coroutines have assigned their request fields.
            if (justDownloaded)
            {
                SaveFile(valueMapRequest.bytes, VALUE_MAP_FILE);
                SaveFile(configRequest.bytes, GAME_CONFIG_FILE);
                SaveFile(localizationRequest.bytes, LOCALIZATION_FILE);
                SaveFile(treatABTestConfigRequest.bytes, TREAT_AB_TEST_FILE);

                foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
                {
                    SaveFile(kPromo.Value.Request.bytes, kPromo.Value.PromoTextAsset.name);
                    // Each promo request is disposed right after its bytes are written to disk.
                    kPromo.Value.Request.Dispose();
                }


                valueMapRequest.Dispose();
                configRequest.Dispose();
                localizationRequest.Dispose();
                treatABTestConfigRequest.Dispose();
            }
        }
        else
        {
            Debug.LogWarning("errorInDownload - " + valueMapError + " " + gameConfigError + " " + localizationError);
            // latestConfigVersion is set to 2 before the nested call parses the defaults and
            // stores the version, so a later start sees the failed target as still to download.
            latestConfigVersion = DEFAULT_LATEST; //FORCE CONFIGURATION BACK TO DEFAULT in case of no internet 
            ProceedWithoutDownloading(true);
            return;
        }

        // Texts are reloaded first. ParseConfigurationData then has to come before
        // InitializeHandlers, ParseVersionMatrix and ParseLanguages.
        LocalizationManager.Instance.ReloadTexts();

        ParseConfigurationData();
        InitializeHandlers();
        ParseVersionMatrix();
        ParseLanguages();

        if (GolfPromotions.Instance != null)
        {
            GolfPromotions.Instance.OnConfigDataParsed(justDownloaded);
        }

        Debug.Log("**** CONFIGURATION MANAGER DATA PARSED v." + latestConfigVersion);

        // On a Local server 0 is stored. GetUsedConfigurationVersion then returns 0, so
        // OnSessionStateReceived rechecks for any positive version.
        if (GolfNetworkManager.Instance.CurrentServerData.Category == MobileNetworking.ServerInfo.ServerCategory.Local)
        {
            PlayerPrefs.SetInt(latestVersionId, 0);
        }
        else
        {
            PlayerPrefs.SetInt(latestVersionId, latestConfigVersion);
        }
        PlayerPrefs.Save();

        // The fallback path already cleared this flag in ProceedWithoutDownloading.
        if (justDownloaded)
        {
            IsUploadingConfig = false;
        }

        DataReady = true;

        if (ConfigurationFileProcessed != null)
        {
            ConfigurationFileProcessed();
        }
    }

    /// <summary>
    /// Each getter reads one key from GeneralConfigs with a literal fallback value. Except for
    /// GetPomIsEnabled, they dereference GeneralConfigs, which is assigned only in
    /// InitializeHandlers.
    /// </summary>
    public bool GetRateIsEnabled()
    {
        return GeneralConfigs.GetBoolValue("rateIsEnabled", false);
    }

    public int GetRateMinGamesWonSinceStart()
    {
        return GeneralConfigs.GetIntValue("rateMinGamesWonSinceStart", 3);
    }


    public int GetRateMinGamesWonSinceLastPopup()
    {
        return GeneralConfigs.GetIntValue("rateMinGamesWonSinceLastPopup", 5);
    }

    public int GetRateMinConnectionTimeSeconds()
    {
        return GeneralConfigs.GetIntValue("rateMinConnectionTimeSeconds", 20);
    }

    public int GetRateNumMinimumSessionStarts()
    {
        return GeneralConfigs.GetIntValue("rateNumMinimumSessionStarts", 2);
    }

    public int GetRateDaysIntervalBeforeAskingAgain()
    {
        return GeneralConfigs.GetIntValue("rateDaysIntervalBeforeAskingAgain", 7);
    }

    public bool GetRateIntermediatePopupIsEnabledIos()
    {
        return GeneralConfigs.GetBoolValue("rateIntermediatePopupIsEnabledIos", false);
    }

    public bool GetRateIntermediatePopupIsEnabledAndroid()
    {
        return GeneralConfigs.GetBoolValue("rateIntermediatePopupIsEnabledAndroid", false);
    }

    public int GetRateMaxPopupsPerVersion()
    {
        return GeneralConfigs.GetIntValue("rateMaxPopupsPerVersion", 3);
    }

    public int GetFacebookReferralRewardCoins()
    {
        return GeneralConfigs.GetIntValue("facebookReferralRewardCoins", 2000);
    } 

    public bool GetPomIsEnabled()
    {
        // Lets callers ask before the first parse, returning false in that case.
        if (GeneralConfigs == null)
            return false;

        return GeneralConfigs.GetBoolValue("pomPromoIsEnabled", false);
    }

    /// <summary>
    /// Returns an empty string for a missing file, which ProcessDownloadedFile treats as "not
    /// loaded". Otherwise it returns the whole file as text.
    /// </summary>
    string LoadFile(string fileName)
    {
        var path = Path.Combine(Application.persistentDataPath, fileName);
        if (!File.Exists(path))
        {
            Debug.LogError("Configuration file: " + fileName + " not found!");
            return string.Empty;
        }

        StreamReader reader = new StreamReader(path);
        string json = string.Empty;
        using (reader)
        {
            json = reader.ReadToEnd();
        }

        reader.Close();
        return json;
    }

    /// <summary>
    /// FileMode.Create truncates an existing file, so the saved file always holds exactly
    /// fileBytes.
    /// </summary>
    void SaveFile(byte[] fileBytes, string fileName)
    {
        var path = Path.Combine(Application.persistentDataPath, fileName);
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            stream.Seek(0, SeekOrigin.Begin);
            stream.Write(fileBytes, 0, fileBytes.Length);
            stream.Flush();
        }
    }

    public int GetUsedConfigurationVersion()
    {
        // A missing key reads as 0 here, while LoadLatestVersionFile uses 2 as its default.
        return PlayerPrefs.GetInt(latestVersionId, 0);
    }


    //LANGUAGES ====================================== 
    private Dictionary<string,Dictionary<string,string>> languageDictionary;

    /// <summary>
    /// Rebuilds a map from language id to its countryCode, languageName and languageIcon. Add
    /// throws if two rows share an id.
    /// </summary>
    void ParseLanguages()
    {
        languageDictionary = new Dictionary<string , Dictionary<string , string>>();

        List<ConfigurationRow> list = ConfigurationParser.GetList("languageList");

        for (int i = 0; i < list.Count; i++) {

            Dictionary<string , string> dictionary = new Dictionary<string , string>();

            dictionary.Add("countryCode", list[i].GetString("countryCode"));
            dictionary.Add("languageName", list[i].GetString("languageName"));
            dictionary.Add("languageIcon", list[i].GetString("languageIcon"));
            languageDictionary.Add(list[i].GetString("id"), dictionary);
        }
    }


    //VERSION MATRIX

    void ParseVersionMatrix()
    {
        // Adds one entry per row, passing 0 as the fallback for androidVersion.
        List<ConfigurationRow> list = ConfigurationParser.GetList("versionMatrixList");
        versionMatrixList = new List<int>();

        foreach (ConfigurationRow obj in list)
        { 
            int versionId = 0;
            versionId = obj.GetInt("androidVersion", 0);
            versionMatrixList.Add(versionId);
            Debug.Log("<color=cyan> ParseVersionMatrix </color>");
        }
    }

    /// <summary>
    /// Scans from the end and returns the highest index whose threshold is at or below versionId.
    /// For example, with [0, 120, 150], 130 gives 1 and 200 gives 2. A value below every threshold,
    /// or an empty list, gives 0.
    /// </summary>
    public int GetClientVersionId(int versionId)
    {
        int count = versionMatrixList.Count;

        for(int i = count - 1; i >= 0; --i)
        {
            if(versionId >= versionMatrixList[i])
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Starts a full check only when the server reports a version above the stored one. DataReady
    /// stays true while that check runs.
    /// </summary>
    public void OnSessionStateReceived(int latest_configuration)
    {
        int usedConfigurationVersion = Instance.GetUsedConfigurationVersion();
        Debug.LogWarning("OnSessionStateReceived - latest_configuration: " + latest_configuration + " - usedConfigurationVersion: " + usedConfigurationVersion);

        if (latest_configuration > usedConfigurationVersion)
        {
            CheckConfigurationFile();
        }
    }
}
