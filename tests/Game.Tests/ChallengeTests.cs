/*
 * Tests that challenge progress is counted, paid and kept across restarts in the booted game. Each
 * test seeds PlayerPrefs with a returning player whose one saved active challenge is the ramp
 * challenge, then boots through Restart. Progress arrives through ChallengeManager.Notify and
 * counts only while a challenging character is set. The results screen and the challenges popup
 * are built by hand from components and then run for frames. The tests then check that rewards are
 * paid, a replacement challenge is drawn, and the active list survives a pause and a restart.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ChallengeTests : GameTest
{
    const SOLRALIOUpgradeStoreCharacterMask Leo = SOLRALIOUpgradeStoreCharacterMask.Leo;

    /// <summary>Boots a returning player (Leo unlocked) whose saved active challenge is the ramp one, needing 5.</summary>
    void BootWithRampChallenge()
    {
        PlayerPrefs.SetInt("SOLRALIOCharacterSelectedForFirstTime", 1);
        PlayerPrefs.SetInt("SOLRALIOCharacterInfo_Leo_IsLocked", 0);
        // ACTIVE_CHALLENGES holds a JSON array of ids, and the challenge's target of 5 is stored
        // under its own key; five jumpRamp notifications later complete it.
        PlayerPrefs.SetString("ACTIVE_CHALLENGES", "[\"CHALLENGE_RAMPS\"]");
        PlayerPrefs.SetInt("CHALLENGE_RAMPS_COUNT", 5);
        // 1234 is the baseline that later asserts compare against, as 1234 + 100 once the reward
        // is paid.
        PlayerPrefs.SetInt("Coins", 1234);
        Restart();
    }

    public override void Dispose()
    {
        // ResultsScreen creates a TALROLORObjectRecycler, so its static Instance is cleared here
        // before the base teardown.
        TALROLORObjectRecycler.Instance = null;
        base.Dispose();
    }

    void Restart()
    {
        // Prefs are saved before Engine.Reset, so the values set so far are written before the
        // engine state is reset.
        PlayerPrefs.Save();
        Engine.Reset();
        // The data path is set again after the reset so the next boot finds what the previous one
        // persisted.
        Engine.PersistentDataPath = dataPath;
        // Seed 7 makes the challenge draws repeat from run to run, so lists taken before and after
        // a restart can be compared.
        Random.InitState(7);
        Assert.True(Program.Boot(600));
    }

    static T Part<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The first name becomes the default clip, so at least one name is required, or names[0]
    /// throws.
    /// </summary>
    static Animation Clips(GameObject go, params string[] names)
    {
        Animation anim = go.AddComponent<Animation>();
        foreach (string n in names) anim.AddClip(new AnimationClip { name = n, length = 0.5f }, n);
        anim.clip = anim.GetClip(names[0]);
        return anim;
    }

    static ChallengeBar Bar(int i)
    {
        ChallengeBar bar = Part<ChallengeBar>("ChallengeBar" + i);
        bar.titleLabel = Part<UILabel>("Title", bar.transform);
        bar.descriptionLabel = Part<UILabel>("Description", bar.transform);
        // The loop builds two progress bars: "Total" (false) becomes the active bar and "Best"
        // (true) the inactive one, each with a fill sprite and one count label.
        foreach (bool single in new[] { false, true })
        {
            ChallengeProgressBar progress = Part<ChallengeProgressBar>(single ? "Best" : "Total", bar.transform);
            progress.fillSprite = Part<UISprite>("Fill", progress.transform);
            progress.labels.Add(Part<UILabel>("Count", progress.transform));
            if (single) bar.inactiveProgressBar = progress; else bar.activeProgressBar = progress;
        }
        bar.completeStamp = new GameObject("Stamp");
        Clips(bar.completeStamp, "stamp");
        bar.experianceParticle = Part<ParticleSystem>("Xp", bar.transform);
        return bar;
    }

    /// <summary>The post-game screen as its scene holds it.</summary>
    static ResultsUI ResultsScreen()
    {
        Part<TALROLORObjectRecycler>("TALROLORObjectRecycler");
        ResultsUI ui = Part<ResultsUI>("ResultsUI");
        ui.gamecenterButton = new GameObject("GameCenter");
        ui.gamecircleButton = new GameObject("GameCircle");
        ui.challengesGroup = new GameObject("Challenges");
        ui.statsGroup = new GameObject("Stats");
        ui.challengesAnimation = Clips(ui.challengesGroup, "results_item_slide_in", "results_item_slide_out");
        ui.statsAnimation = Clips(ui.statsGroup, "results_item_slide_in", "results_item_slide_out");
        CharacterBar characterBar = Part<CharacterBar>("Char - Leonardo");
        characterBar.levelLabel = Part<UILabel>("Level", characterBar.transform);
        characterBar.xpBar = Part<UISprite>("Xp", characterBar.transform);
        // The bar is registered under "Leo", the character the tests set as challenger, whose
        // experience the first test checks.
        ui.characterBars.Add(new CharacterUIElement { name = "Leo", element = characterBar.gameObject });
        // Three bars, one per active challenge.
        for (int i = 0; i < 3; i++) ui.challengeBars.Add(Bar(i));
        ui.backToLairButton = Part<BackToLairButton>("BackToLair");
        return ui;
    }

    /// <summary>The character screen's challenges popup, opened as its button does.</summary>
    static ChallengesUI OpenChallengesPopup()
    {
        CharacterSelectUI select = Part<CharacterSelectUI>("CharacterSelectUI");
        ChallengesUI popup = Part<ChallengesUI>("ChallengesPopup");
        select.challengesUI = popup;
        popup.popupAnimation = Clips(popup.gameObject, "settings_menu_intro", "settings_menu_outro");
        popup.backBtn = new GameObject("Back");
        Clips(Part<Transform>("BackAnim", popup.backBtn.transform).gameObject, "store_back_button", "store_back_button_out");
        for (int i = 0; i < 3; i++) popup.challengeBars.Add(Bar(i));
        // One frame runs before ChallengesClicked so the new components start, and one after it
        // lets the popup open.
        Engine.RunFrames(1);
        select.ChallengesClicked();
        Engine.RunFrames(1);
        return popup;
    }

    [Fact]
    public void FiveRampJumpsAsLeoArePaidOnTheResultsScreenAndKeptAfterARestart()
    {
        BootWithRampChallenge();
        ChallengeManager challenges = ChallengeManager.Instance();
        // Only one id was saved, yet three are active after boot.
        Assert.Equal(3, challenges.ActiveChallengeList.Count);
        // The challenger must be set before notifying; the third test shows nothing counts without
        // one.
        challenges.ChallengingCharacter = Leo;
        new GameObject("Game_Scene_Root").AddComponent<GameSceneRoot>();
        Engine.RunFrames(1);
        for (int i = 0; i < 5; i++) challenges.Notify("jumpRamp");
        Challenge ramps = challenges.ActiveChallenges["CHALLENGE_RAMPS"];
        Assert.True(ramps.Completed);
        // A snapshot of the list, so the replacement can be found with Except after the results
        // screen runs.
        List<Challenge> before = challenges.ActiveChallengeList.ToList();

        ResultsUI results = ResultsScreen();
        // With no particle system on any bar, the screen must still finish its sequence.
        foreach (ChallengeBar bar in results.challengeBars) bar.experianceParticle = null;   // bars with no particle
        Engine.RunFrames(1200);
        // The ramp reward is 100 coins plus 50 experience for Leo.
        Assert.Equal(1234 + 100, AccountManager.Instance().Coins);
        Assert.Equal(50, AccountManager.Instance().CharacterExperience["Leo"]);
        // Single requires exactly one new challenge, and the count stays three.
        Challenge replacement = challenges.ActiveChallengeList.Except(before).Single();
        Assert.Equal(3, challenges.ActiveChallengeList.Count);
        // The bar that showed the ramp challenge now shows the replacement's localized title and
        // its description.
        Assert.Equal(LORNETIALocalization.Get(replacement.Title) + replacement.Description,
            ramps.challengeBar.titleLabel.text + ramps.challengeBar.descriptionLabel.text);
        results.backToLairButton.SendMessage("OnClick");
        Engine.RunFrames(200);
        Assert.Equal(Program.MainMenuLevel, Application.loadedLevelName);

        List<string> active = challenges.ActiveChallengeList.Select(c => c.Description).ToList();
        // Pausing before Restart; the popup after the boot must list the same descriptions in the
        // same order.
        Engine.ApplicationPause(true);
        Restart();
        Assert.Equal(1234 + 100, AccountManager.Instance().Coins);
        Assert.Equal(active, OpenChallengesPopup().challengeBars.Select(b => b.descriptionLabel.text));
    }

    [Fact]
    public void ARewardStillPendingWhenTheAppClosedIsPaidAtTheNextBoot()
    {
        BootWithRampChallenge();
        ChallengeManager.Instance().ChallengingCharacter = Leo;
        // The challenge is completed without any results screen, so its reward is still pending
        // when the app pauses.
        for (int i = 0; i < 5; i++) ChallengeManager.Instance().Notify("jumpRamp");
        Engine.ApplicationPause(true);
        Restart();
        Assert.Equal(1234 + 100, AccountManager.Instance().Coins);
        // After the boot pays the reward, three uncompleted challenges are active.
        Assert.Equal(3, ChallengeManager.Instance().ActiveChallengeList.Count(c => !c.Completed));

        // Every challenge repeats: with all of them completed before, and an id saved by an
        // earlier version that is no longer loaded, a later boot still draws three.
        PlayerPrefs.SetString("COMPLETED_CHALLENGES", LitJson.JsonMapper.ToJson(GameDataManager.Instance().challengesData.Keys.ToList()));
        PlayerPrefs.SetString("ACTIVE_CHALLENGES", "[\"CHALLENGE_GONE\"]");
        PlayerPrefs.SetString("PENDING_CHALLENGES", "[\"CHALLENGE_GONE\"]");
        Restart();
        Assert.Equal(3, ChallengeManager.Instance().ActiveChallengeList.Count);
    }

    [Fact]
    public void WithoutAChallengerNothingCountsAndAnIdNotPendingPaysNothing()
    {
        BootWithRampChallenge();
        ChallengeManager challenges = ChallengeManager.Instance();
        for (int i = 0; i < 5; i++) challenges.Notify("jumpRamp");
        // No ChallengingCharacter was set, so five notifications leave progress at 0.
        Assert.Equal(0, challenges.ActiveChallenges["CHALLENGE_RAMPS"].CurrentProgress);

        // CompleteChallenge returns null for an id that is not pending, pays nothing and leaves
        // the challenge active.
        Assert.Null(challenges.CompleteChallenge("CHALLENGE_RAMPS"));
        Assert.Equal(1234, AccountManager.Instance().Coins);
        Assert.True(challenges.IsChallengeActive("CHALLENGE_RAMPS"));
    }
}
