/*
 * These tests check that UIManager keeps one instance per panel class through Get, Show and Hide,
 * hides the current page when another is shown, keeps popups drawn above pages, and walks the back
 * button from the top popup down. Others drive single screens: the language panel reloading texts,
 * the options switches saved as server settings, the Facebook upgrade of a guest, recovery from a
 * lost server, the privacy policy popup, the fader and a card glow. Each test class instance
 * resets EngineLoop onto its own temporary folder and creates a fresh UIManager. Tests that need a
 * session call StartGuestSession, which counts every SESSION_STATE in sessions, so a later login
 * shows up as a count of 2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using golf;
using GolfServer;
using Mit_VideoAds;
using UnityEngine;
using Xunit;

// UIManager over the first commit's UISystem/UIFactory, with the engine stand-in's prefab placeholders.
[Collection("Engine")]
public class UITests : IDisposable
{
    readonly string dataFolder = Path.Combine(Path.GetTempPath(), "golf-ui-" + Guid.NewGuid().ToString("N"));
    readonly UIManager ui;
    GameServer server;
    /// <summary>
    /// Counts each SESSION_STATE received after StartGuestSession registered its handler.
    /// </summary>
    int sessions;

    public UITests()
    {
        EngineLoop.Reset();
        EngineLoop.SetDataFolder(dataFolder);
        UIManager.InputsEnabled = true;
        // A new UIManager for every test, created after the loop is reset.
        ui = new GameObject("UIManager").AddComponent<UIManager>();
    }

    public void Dispose()
    {
        // Cleared so no later test signs in with the user id this one set.
        Mit_Facebook.FacebookManager.StandInUserId = null;
        if (GolfNetworkManager.Instance != null && GolfNetworkManager.Instance.NetworkManager != null)
        {
            GolfNetworkManager.Instance.NetworkManager.CloseConnections();
        }
        EngineLoop.Reset();
        if (server != null)
        {
            server.Stop();
        }
        Directory.Delete(dataFolder, true);
    }

    [Fact]
    public void ShowHideAndGetShareOneInstancePerClass()
    {
        List<string> events = new List<string>();
        // Get creates the page without showing it, so it starts inactive.
        UIConnectingPage page = ui.Get<UIConnectingPage>();
        page.ShowStart += o => events.Add("ShowStart");
        page.ShowEnd += o => events.Add("ShowEnd");
        page.HideStart += o => events.Add("HideStart");
        page.HideEnd += o => events.Add("HideEnd");

        Assert.False(page.gameObject.activeSelf);
        Assert.Same(page, ui.Show<UIConnectingPage>());
        Assert.True(ui.IsActiveInScene<UIConnectingPage>());
        // A shown page is parented under the foreground canvas.
        Assert.Same(ui.CanvasForeground, page.transform.parent);

        Assert.Same(page, ui.Hide<UIConnectingPage>());
        Assert.False(page.gameObject.activeSelf);
        Assert.False(ui.IsActiveInScene<UIConnectingPage>());
        // Hiding what is already hidden runs no callbacks.
        ui.Hide<UIConnectingPage>();
        // Exactly one show and one hide pair, in order; the second Hide added nothing.
        Assert.Equal(new[] { "ShowStart", "ShowEnd", "HideStart", "HideEnd" }, events);
    }

    [Fact]
    public void ShowingAPageHidesTheOtherPageAndKeepsThePopups()
    {
        UIConnectingPage connecting = ui.Show<UIConnectingPage>();
        UIWaitingPopup waiting = ui.Show<UIWaitingPopup>();

        UITutorialIngamePage tutorial = ui.Show<UITutorialIngamePage>();

        Assert.False(connecting.gameObject.activeSelf);
        Assert.True(tutorial.gameObject.activeSelf);
        Assert.True(waiting.gameObject.activeSelf);
        // Popups are drawn over pages, whatever the order they were shown in.
        Assert.True(DrawOrder(waiting) > DrawOrder(tutorial));
    }

    [Fact]
    public void BackButtonGoesToTheTopPopupThenToThePage()
    {
        UIConnectingPage page = ui.Show<UIConnectingPage>();
        UIWaitingPopup first = ui.Show<UIWaitingPopup>();
        UIWaitConnectPopup second = ui.Show<UIWaitConnectPopup>();
        // Each stacked popup gets a higher Offset than the one below it.
        Assert.True(second.Offset > first.Offset);

        // With inputs off the back button does nothing and the top popup stays.
        UIManager.InputsEnabled = false;
        ui.HandleBackButton();
        Assert.True(second.gameObject.activeSelf);

        UIManager.InputsEnabled = true;
        ui.HandleBackButton();
        Assert.False(second.gameObject.activeSelf);
        Assert.True(first.gameObject.activeSelf);

        ui.HandleBackButton();
        Assert.False(first.gameObject.activeSelf);

        // The connecting page cannot be left with the back key.
        ui.HandleBackButton();
        Assert.True(page.gameObject.activeSelf);
    }

    [Fact]
    public void LanguagePanelConfirmReloadsTheTextsInThePickedLanguage()
    {
        // The texts are read from translations.xml in the persistent data folder, written here
        // with an English and a Spanish entry.
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "translations.xml"),
            "<translations><language id=\"en\"><text key=\"menu_confirm\">Confirm</text></language>" +
            "<language id=\"es\"><text key=\"menu_confirm\">Confirmar</text></language></translations>");
        GameObject config = new GameObject("config");
        config.SetActive(false);
        ConfigurationManager.Instance = config.AddComponent<ConfigurationManager>();
        ConfigurationParser.Initialize(new Dictionary<string, object>
        {
            { "languageList", new List<object> { Language("en", "English"), Language("es", "Español") } }
        });
        ConfigurationManager.Instance.LanguagesConfigHandler = new LanguagesConfigurationHandler();
        new GameObject("GameAudioManager").AddComponent<GameAudioManager>();
        LocalizationManager.Instance.ChangeLanguage("en");
        LocalizationManager.Instance.ReloadTexts();
        // The rows the prefab's scroller holds: system, en, es.
        UILanguagePanel panel = ui.Get<UILanguagePanel>();
        // Three rows, so index 2 is Spanish.
        for (int i = 0; i < 3; i++)
        {
            new GameObject("row").AddComponent<UILanguageItem>().transform.SetParent(panel.ScrollerController.scrollerContent.transform, false);
        }

        ui.Show<UILanguagePanel>();
        Assert.Equal("Confirm", panel.TfConfirm.text);
        // Picking Spanish and confirming closes the panel, saves "es", and shows the reloaded
        // Spanish text when reopened.
        panel.LanguageItems[2].Signal_OnClick();
        panel.Signal_OnConfirmRelease();

        Assert.False(ui.IsActiveInScene<UILanguagePanel>());
        Assert.Equal("es", LocalizationManager.Instance.SavedLangId);
        Assert.Equal("Confirmar", ui.Show<UILanguagePanel>().TfConfirm.text);
    }

    [Fact]
    public void OptionsStatusSwitchesAreSavedOnTheServer()
    {
        Account account = StartGuestSession();
        UIOptionsPage options = ui.Get<UIOptionsPage>();

        options.Signal_OnShareStatusChanged(false);
        options.Signal_OnFriendsStatusChanged(false);

        // Both switches off set two server settings to true; turning friends back on clears only
        // TURN_OFF_INCOMING_EVENTS, so DO_NOT_DISTURB belongs to the share switch.
        Assert.True(Frames.RunUntil(() => account.Settings.Count == 2 && account.Settings.Values.All(v => v)));
        options.Signal_OnFriendsStatusChanged(true);
        Assert.True(Frames.RunUntil(() => !account.Settings[setting.setting_enum.TURN_OFF_INCOMING_EVENTS]));
        Assert.True(account.Settings[setting.setting_enum.DO_NOT_DISTURB]);
    }

    [Fact]
    public void FacebookSignInUpgradesTheGuestUnlessCancelled()
    {
        Account account = StartGuestSession();
        new GameObject("GolfFacebook").AddComponent<GolfFacebook>();
        UIFacebookInviteLoginPopup invite = ui.Get<UIFacebookInviteLoginPopup>();

        // With no user id set the sign-in fails: the wait popup appears, is gone within half a
        // second, and the account stays anonymous.
        invite.Signal_OnLoginRelease();
        Assert.True(ui.IsActiveInScene<UIWaitConnectPopup>());
        EngineLoop.RunFor(0.5f);
        Assert.False(ui.IsActiveInScene<UIWaitConnectPopup>());
        Assert.Equal(create_session.realm_enum.cc_anonymous, account.Realm);

        // With an id set, the second press starts a second session, and the same server account
        // moves to the Facebook realm.
        Mit_Facebook.FacebookManager.StandInUserId = "4242";
        invite.Signal_OnLoginRelease();
        // The session starts again in the Facebook realm, on the same account.
        Assert.True(Frames.RunUntil(() => sessions == 2, 10f));
        Assert.Equal(create_session.realm_enum.FACEBOOK, account.Realm);
        Assert.Equal(create_session.realm_enum.FACEBOOK, LoginManager.Instance.PlayerLoginData.realm);
    }

    [Fact]
    public void ALostServerGivesTheNetworkPopupAndRetryLogsInAgain()
    {
        StartGuestSession();
        // The same port is reused so the client's retry reaches the new server.
        int port = server.TcpPort;
        server.Stop();
        UINetworkPopup popup = ui.Get<UINetworkPopup>();
        // The client gets up to 20 seconds to notice the lost connection and show the popup.
        Assert.True(Frames.RunUntil(() => popup.gameObject.activeInHierarchy, 20f));

        server = new GameServer();
        server.Start(port, 0, 0);
        popup.Signal_OnRetryRelease();
        Assert.True(Frames.RunUntil(() => sessions == 2, 10f));
        Assert.Equal(LoginManager.State.SessionStarted, LoginManager.Instance.GetState());
    }

    [Fact]
    public void PrivacyPolicyShowsTheAdConsentVariantAndADenialReachesTheAds()
    {
        new GameObject("Analytics").AddComponent<GolfGoliath>().gameObject.AddComponent<GolfAnalytics>();
        Scenes.StartGame(1);
        GolfGDPR gdpr = new GameObject("GolfGDPR").AddComponent<GolfGDPR>();
        gdpr.SetConfigurationParameters(new PrivacyPolicyParameters { isEnabled = true, variationPolicyWithAdConsentIsEnabled = true, repetitionsMaxTimes = 5, repetitionsSessionsInterval = 2 }, new AdConsentParameters());
        GolfVideoAds.Instance.OnDataFromSessionStateReceived(new video_ads_data { video_progressive_reward_data = new video_progressive_reward_data() });
        // Consent starts as given, so the denial visibly withdraws it.
        VideoAdsManager.SetTargetedAdsConsent(true);

        gdpr.Initialize("1", "ES", "");
        UIPrivacyPolicyPopup popup = ui.Get<UIPrivacyPolicyPopup>();
        Assert.True(popup.gameObject.activeInHierarchy);
        // The description is the ad-consent-with-rewards text.
        Assert.Equal(LocalizationManager.Instance.GetLocaleString("privacy_policy_descr_AdConsentWithRewards"), popup.TfDescription.text);
        popup.Signal_OnDenyRelease();

        Assert.False(ui.IsActiveInScene<UIPrivacyPolicyPopup>());
        Assert.False(VideoAdsManager.TargetedAdsConsentIsGiven);
        // Denying targeted ads still accepts the privacy policy.
        Assert.True(gdpr.PrivacyPolicyIsAccepted);
    }

    [Fact]
    public void FadeInAndOutGoesBlackForTheCallbackThenClearsAgain()
    {
        UIFader fader = ui.Fader;
        float alphaAtCallback = -1f;
        // The callback records Alpha at the moment it runs, which must be fully opaque, 1.
        fader.FadeInAndOut(0f, 0.5f, 0.5f, scored => alphaAtCallback = fader.Alpha);

        EngineLoop.RunFor(1f);
        Assert.Equal(1f, alphaAtCallback);
        EngineLoop.RunFor(1f);
        // A second later the fade is over and the fader is inactive, blocks no raycasts and is
        // hidden.
        Assert.False(fader.IsActive());
        Assert.False(fader.fadeGo.blocksRaycasts);
        Assert.False(fader.fadeGo.gameObject.activeSelf);
    }

    [Fact]
    public void ACardGlowTurnedOffAndOnAgainFadesAgain()
    {
        RandomCardAnim card = new GameObject("card").AddComponent<RandomCardAnim>();
        SpriteRenderer glow = new GameObject("glow").AddComponent<SpriteRenderer>();
        ((List<SpriteRenderer>)typeof(RandomCardAnim).GetField("premiumObjects", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(card)).Add(glow);
        EngineLoop.RunFor(0.5f);

        // Turning the card off and on must restart the fade, so the glow's alpha changes within a
        // tenth of a second.
        card.gameObject.SetActive(false);
        card.gameObject.SetActive(true);
        float alpha = glow.color.a;
        EngineLoop.RunFor(0.1f);
        Assert.NotEqual(alpha, glow.color.a);
    }

    static Dictionary<string, object> Language(string id, string name)
    {
        // One languageList entry with an empty country code and icon.
        return new Dictionary<string, object> { { "id", id }, { "countryCode", "" }, { "languageName", name }, { "languageIcon", "" } };
    }

    // A guest signed in on the in-process server; the rest of the session setup needs the whole game.
    Account StartGuestSession()
    {
        server = new GameServer();
        server.Start(0, 0, 0);
        GolfNetworkManager net = Scenes.StartGame(server.TcpPort);
        session_state session = null;
        // Registered before LoginToServer, so the first SESSION_STATE is counted; later logins
        // raise sessions.
        net.RegisterToEventByType(NetworkManager.EventType.Message, req.type_enum.SESSION_STATE, (s, e) => { session = e.response.session_state_data; sessions++; });
        net.LoginToServer();
        Assert.True(Frames.RunUntil(() => session != null));
        // Returns the server's own account record, so tests can check settings and realm on the
        // server side.
        return server.FindAccount(session.user_id);
    }

    static int DrawOrder(Component obj)
    {
        // Returns the index among its siblings, or -1 if it is not found.
        Transform parent = obj.transform.parent;
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i) == obj.transform)
            {
                return i;
            }
        }
        return -1;
    }
}
