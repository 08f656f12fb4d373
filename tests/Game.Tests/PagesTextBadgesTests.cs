/*
 * Tests the licence and privacy page screens, localized text, voice tables and the menus' new-item
 * badges. Most tests boot the game, build the few objects a screen or manager needs, run a frame
 * or more, and then check the web view, the tables or the badge. Dispose clears the static fields
 * these screens and managers set, so the next test starts with none of them.
 */
using System.Collections.Generic;
using System.IO;
using AssemblyCSharp;
using LanvaZa;
using Quadevex;
using UnityEngine;
using Xunit;

public class PagesTextBadgesTests : GameTest
{
    public override void Dispose()
    {
        // Statics are cleared after the base reset: the character index, the open flag, the back
        // button, the link's web view and the notifications manager instance.
        base.Dispose();
        CharacterSelectScript.Character = 0;
        PrivacyEULAUI.IsOpen = false;
        SampleWebViewSceneController.btn_back = null;
        EULALink.webView = null;
        NewNotificationsManager.Instance = null;
    }

    /// <summary>
    /// The page as shipped in streaming assets; the web view's text is compared with it.
    /// </summary>
    static string Shipped(string page) { return File.ReadAllText(Path.Combine(Application.streamingAssetsPath, page)); }

    /// <summary>The licence screen as the menu scene holds it: its page updater refreshes from a folder on this machine.</summary>
    PrivacyEULAUI LicenceScreen()
    {
        Assert.True(Program.Boot(600));
        new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
        GameObject screen = new GameObject("EULA");
        PageUpdater updater = screen.AddComponent<PageUpdater>();
        updater.pageName = "eula.htm";
        // A new, empty remote folder: no remote page replaces anything.
        updater.remoteURL = "file://" + NewFolder("remote");
        PrivacyEULAUI ui = screen.AddComponent<PrivacyEULAUI>();
        ui.isEULA = true;
        ui.webViewFactory = screen.AddComponent<WebViewFactory>();
        // One frame lets the components start before Display is called.
        Engine.RunFrames(1);
        return ui;
    }

    [Fact]
    public void LicenceScreenShowsTheShippedPageAndCloses()
    {
        PrivacyEULAUI ui = LicenceScreen();

        ui.Display();
        Engine.RunFrames(3);

        WebViewObject view = Object.FindObjectOfType<WebViewObject>();
        // Nothing was stored or remote, yet the view is expected to point at the data folder copy
        // and show the shipped text.
        Assert.Equal("file://" + dataPath + "/eula.htm", view.url);
        Assert.Equal(Shipped("eula.htm"), view.pageText);
        Assert.True(view.visibility);
        // Sent as the screen's back button would; afterwards the view is expected to be gone and
        // the open flag cleared.
        ui.SendMessage("BackClicked");
        Engine.RunFrames(1);
        Assert.Null(Object.FindObjectOfType<WebViewObject>());
        Assert.False(PrivacyEULAUI.IsOpen);
    }

    [Fact]
    public void PageMissingEverywhereShowsTheErrorPage()
    {
        PrivacyEULAUI ui = LicenceScreen();
        // A folder named eula.htm fills the spot where the page's file would go, so no local copy
        // can exist and the error page is expected.
        NewFolder("eula.htm"); // no stored copy, and none can be kept where the page belongs

        ui.Display();
        Engine.RunFrames(3);

        Assert.Equal("file:///android_asset/error.htm", Object.FindObjectOfType<WebViewObject>().url);
    }

    [Fact]
    public void EulaLinkShowsTheLicenceInTheWebViewAndCloses()
    {
        Assert.True(Program.Boot(600));
        new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
        // The prefabs the link and its controller instantiate.
        GameObject closeBar = Resources.Load("UI WebView") as GameObject;
        // The close bar prefab gets a btn_back child, the object checked as the back button below.
        new GameObject("btn_back").transform.parent = closeBar.transform;
        GameObject webViewPrefab = Resources.Load("WebViewEULA") as GameObject;
        webViewPrefab.AddComponent<SampleWebViewSceneController>().webViewFactory = webViewPrefab.AddComponent<WebViewFactory>();
        foreach (string page in new[] { "eula.htm", "pp.htm" })
        {
            // One updater per page; NewFolder returns the same empty remote folder both times.
            PageUpdater updater = webViewPrefab.AddComponent<PageUpdater>();
            updater.pageName = page;
            updater.remoteURL = "file://" + NewFolder("remote");
        }
        GameObject menu = new GameObject("Menu");
        GameObject link = new GameObject("EULALink");
        link.transform.parent = menu.transform;
        link.AddComponent<EULALink>();
        Engine.RunFrames(1);

        // Sent as a UI click would; three frames let the link open its web view.
        link.SendMessage("OnClick");
        Engine.RunFrames(3);

        WebViewObject view = Object.FindObjectOfType<WebViewObject>();
        Assert.Equal("file://" + dataPath + "/eula.htm", view.url);
        Assert.Equal(Shipped("eula.htm"), view.pageText);
        // The back button is shown while the page is open and hidden again after onBtnClose.
        Assert.True(SampleWebViewSceneController.btn_back.activeSelf);
        EULALink.webView.SendMessage("onBtnClose");
        Engine.RunFrames(1);
        Assert.Null(Object.FindObjectOfType<WebViewObject>());
        Assert.False(SampleWebViewSceneController.btn_back.activeSelf);
    }

    [Fact]
    public void TextComesFromTheCurrentLanguage()
    {
        // Lookups use the current language, English here; an unknown key gives an empty string,
        // not the key.
        Assert.Equal("OK", LORNETIALocalization.Get("!!AB_OK"));
        Assert.Equal("en", LORNETIALocalization.ReturnStringLang());
        Assert.Equal(string.Empty, LORNETIALocalization.Get("!!NO_SUCH_KEY"));
    }

    [Fact]
    public void VoiceTablesComeFromTheCharactersBundle()
    {
        Assert.True(Program.Boot(600));
        new GameObject("CharacterSelect");
        CharacterSelectScript.Character = 3; // Don
        // The character's bundle is vo_don_en; the enemy bundle enemy_baxter_en is loaded whatever
        // the character.
        VOBundle don = (Resources.Load("vo/vo_don_en") as GameObject).AddComponent<VOBundle>();
        don.entries.Add(new VOBundle.Entry { key = "vo_enemy_attack", clipNames = { "Don_001" }, clipPaths = { "vo/don/Don_001" } });
        VOBundle baxter = (Resources.Load("vo/enemy_baxter_en") as GameObject).AddComponent<VOBundle>();
        baxter.entries.Add(new VOBundle.Entry { key = "vo_baxter_near", clipNames = { "Baxter_001" }, clipPaths = { "vo/baxter/Baxter_001" } });

        VO_Manager vo = new GameObject("VO_Manager").AddComponent<VO_Manager>();
        Engine.RunFrames(1);

        // Each table maps "clipNames" and "clipPaths" to the lists from the bundle's entries.
        Assert.Equal(new List<string> { "Don_001" }, vo.vo_enemy_attack["clipNames"]);
        Assert.Equal(new List<string> { "vo/baxter/Baxter_001" }, vo.vo_baxter_near["clipPaths"]);
    }

    NewNotificationLocation badge;

    /// <summary>The character menu with Leonardo shown and a badge of the given area and tab.</summary>
    void MenuWithBadge(NewNotificationsManager.MainNotificationArea area, STORE_TAB tab)
    {
        Assert.True(Program.Boot(600));
        GameObject manager = new GameObject("CharacterManager");
        manager.SetActive(false);
        TurtleChange turtles = manager.AddComponent<TurtleChange>();
        turtles.enabled = false; // its Setup needs the whole menu
        manager.SetActive(true);
        // The private selected character is set by reflection; its name, Leonardo, is the one the
        // store notification checks use.
        typeof(TurtleChange).GetField("selectedChar", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(turtles, new GameObject("Leonardo"));
        badge = new GameObject("Badge").AddComponent<NewNotificationLocation>();
        badge.mainArea = area;
        badge.storeTab = tab;
        Engine.RunFrames(1);
    }

    [Fact]
    public void NewGadgetBadgeShowsUntilTheTabIsOpened()
    {
        MenuWithBadge(NewNotificationsManager.MainNotificationArea.CHARACTER_STORE, STORE_TAB.GADGETS);
        // Hidden before anything is unlocked.
        Assert.False(badge.gameObject.activeSelf);

        // Unlocking a gadget sets the notification for Leonardo's GADGETS tab and shows the badge;
        // unsetting it hides the badge again.
        NewNotificationsManager.Instance.ItemJustUnlocked(GameDataManager.Instance().storeData["GADGET_LASER"]);

        Assert.True(NewNotificationsManager.Instance.isStoreNotificationSetForCharacterAndTab("Leonardo", STORE_TAB.GADGETS));
        Assert.True(badge.gameObject.activeSelf);
        NewNotificationsManager.Instance.UnsetNotificationForShopCharacter("Leonardo", STORE_TAB.GADGETS);
        Assert.False(NewNotificationsManager.Instance.isStoreNotificationSetForCharacterAndTab("Leonardo", STORE_TAB.GADGETS));
        Assert.False(badge.gameObject.activeSelf);
    }

    [Fact]
    public void CompletedAchievementBadgeShowsUntilTheListIsOpened()
    {
        MenuWithBadge(NewNotificationsManager.MainNotificationArea.ACHIEVEMENTS, STORE_TAB.NONE);
        AchievementData data = GameDataManager.Instance().achievementsData["ACH_SMOKE_BOMB"];

        // Notifying the action countNeeded times completes the achievement, which shows the
        // achievements badge.
        for (int i = 0; i < data.countNeeded; i++) AchievementManager.Instance().Notify(AchievementTypes.Action, "useSmokeBomb");

        Assert.True(badge.gameObject.activeSelf);
        NewNotificationsManager.Instance.UnsetGeneralNotification(NewNotificationsManager.MainNotificationArea.ACHIEVEMENTS);
        Assert.False(badge.gameObject.activeSelf);
    }

    [Fact]
    public void NullUnlockIsLoggedAndIgnored()
    {
        MenuWithBadge(NewNotificationsManager.MainNotificationArea.CHARACTER_STORE, STORE_TAB.NONE);

        // A null item is only logged; no badge is shown.
        NewNotificationsManager.Instance.ItemJustUnlocked(null);

        Assert.Contains(Engine.Logs, l => l.Contains("ItemJustUnlocked passed a null item"));
        Assert.False(badge.gameObject.activeSelf);
    }
}
