/*
 * Drives achievement progress through AchievementManager.Notify and checks the saved counts,
 * pending rewards and the achievements screen. The constructor boots to the main menu and cuts the
 * pizza group to tiers needing 3 and 10, so the tests can work with small counts; Dispose reloads
 * game data afterwards. MenuWithAchievementsScreen builds the screen and its list item prefab from
 * bare objects, setting each field that AchievementsUI and AchievementListItem read. Row then
 * finds a shown row by achievement id.
 */
using UnityEngine;
using Xunit;

public class AchievementTests : GameTest
{
    /// <summary>
    /// Assigned again by BootToMenu after a restart, so it always holds the manager of the current
    /// boot.
    /// </summary>
    AchievementManager achievements;

    // The booted game on the main menu, its pizza group cut to two tiers needing 3 and 10.
    public AchievementTests()
    {
        BootToMenu();
        GameDataManager.Instance().achievementsData["ACH_PIZZA_1"].countNeeded = 3;
        GameDataManager.Instance().achievementsData["ACH_PIZZA_2"].countNeeded = 10;
    }

    void BootToMenu()
    {
        Assert.True(Program.Boot(600));
        achievements = AchievementManager.Instance();
    }

    public override void Dispose()
    {
        base.Dispose();
        GameDataManager.Instance().Load(null);
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        // Parenting keeps each part under the screen or row object it belongs to.
        go.transform.parent = parent.transform;
        return go;
    }

    static UILabel Label(GameObject parent, string name) { return Child(parent, name).AddComponent<UILabel>(); }

    // The achievements screen as the main menu scene holds it, with its list item prefab.
    static CharacterSelectUI MenuWithAchievementsScreen()
    {
        CharacterSelectUI menu = new GameObject("CharacterSelect").AddComponent<CharacterSelectUI>();
        GameObject screen = new GameObject("AchievementsUI");
        AchievementsUI ui = screen.AddComponent<AchievementsUI>();
        ui.scrollingArea = Child(screen, "ScrollingArea");
        ui.scrollingArea.AddComponent<UIPanel>();
        ui.scrollingScript = ui.scrollingArea.AddComponent<UIDraggablePanel>();
        ui.animContainer = screen.AddComponent<Animation>();
        ui.backBtn = Child(screen, "Back");
        ui.backBtn.AddComponent<Animation>();
        ui.scrollerTopAnchor = Child(screen, "Top").transform;
        ui.scrollerBottomAnchor = Child(screen, "Bottom").transform;

        GameObject row = new GameObject("AchievementListItem");
        AchievementListItem item = row.AddComponent<AchievementListItem>();
        item.nameLabel = Label(row, "Name");
        item.descriptionLabel = Label(row, "Description");
        item.coinLabel = Label(row, "Coins");
        item.mutagenLabel = Label(row, "Ooze");
        item.countLabelTop = Label(row, "CountTop");
        item.countLabelBototm = Label(row, "CountBottom");
        item.fill = Child(row, "Fill").AddComponent<UISprite>();
        item.rewardGroup = Child(row, "Reward");
        item.progressBarGroup = Child(row, "Progress");
        item.rewardButtonGroup = Child(row, "RewardButton");
        // A tap on the reward button sends RewardButtonClicked to its own row. The test triggers
        // this with SendMessage("OnClick").
        UIButtonMessage button = item.rewardButtonGroup.AddComponent<UIButtonMessage>();
        button.target = row;
        button.functionName = "RewardButtonClicked";
        item.completeStamp = Child(row, "Stamp");
        item.coinGlow = Child(row, "CoinGlow");
        item.mutagenGlow = Child(row, "OozeGlow");
        item.trophyIcons = new[] { Child(row, "Trophy1"), Child(row, "Trophy2"), Child(row, "Trophy3") };
        item.trophyIconShadows = new[] { Child(row, "Shadow1"), Child(row, "Shadow2"), Child(row, "Shadow3") };
        ui.listItemPrefab = item;
        menu.achievementsUI = ui;
        // Two frames let the new components start before the screen is opened.
        Engine.RunFrames(2);
        return menu;
    }

    static AchievementListItem Row(string id)
    {
        // The prefab row is found as well. It holds no achievement, which is why the null check is
        // there.
        foreach (AchievementListItem row in Object.FindObjectsOfType<AchievementListItem>())
            if (row.GetAchievement() != null && row.GetAchievement().id == id) return row;
        return null;
    }

    [Fact]
    public void ThreePizzasUnlockTierOneWhosePayoutOpensTierTwo()
    {
        // Three notifications reach tier one's cut need of 3. UpdateGameCenter then runs, but as
        // asserted below it posts nothing to AGSAchievementsClient.Progress.
        for (int i = 0; i < 3; i++) achievements.Notify(AchievementTypes.Collection, "collectPizza");
        achievements.UpdateGameCenter();
        Assert.Equal(3, SaveDataManager.Instance.GetSavedInt("ACH_PIZZA_1_CURRENT_COUNT", 0));
        // Tier one now counts as pending: it is unlocked, but its reward has not been taken.
        Assert.Contains("ACH_PIZZA_1", SaveDataManager.Instance.GetSavedString("PENDING_ACHIEVEMENTS"));
        Assert.True(NewNotificationsManager.Instance.isGeneralNotificationSet(NewNotificationsManager.MainNotificationArea.ACHIEVEMENTS));
        Assert.Empty(AGSAchievementsClient.Progress);
        // The pause is raised before the engine reset, as a device does when it leaves the app.
        Engine.ApplicationPause(true);
        // An id saved by an earlier version whose achievement is no longer loaded is skipped.
        PlayerPrefs.SetString("ACTIVE_ACHIEVEMENTS", "[\"ACH_GONE\"]");
        PlayerPrefs.SetString("COMPLETED_ACHIEVEMENTS", "[\"ACH_GONE\"]");
        PlayerPrefs.Save();
        Engine.Reset();
        Engine.PersistentDataPath = dataPath;
        BootToMenu();

        CharacterSelectUI menu = MenuWithAchievementsScreen();
        menu.AchievementsClicked();
        Engine.RunFrames(2);
        AchievementListItem row = Row("ACH_PIZZA_1");
        Assert.Equal("Collect 3 pizzas", row.descriptionLabel.text);
        Assert.True(row.rewardButtonGroup.activeSelf);
        int coins = AccountManager.Instance().Coins;
        // The click reaches the row through its UIButtonMessage and pays tier one's reward.
        row.rewardButtonGroup.SendMessage("OnClick");
        Engine.RunFrames(2);

        // The payout is the balance before the click plus coinReward. For example, a balance of
        // 500 with a reward of 100 gives 600, both in the account and in the saved Coins key.
        int paid = coins + GameDataManager.Instance().achievementsData["ACH_PIZZA_1"].coinReward;
        Assert.Equal(paid, AccountManager.Instance().Coins);
        Assert.Equal(paid, SaveDataManager.Instance.GetSavedInt("Coins", 0));
        // The same row object now shows tier two, with the 3 pizzas carried over and counted
        // against 10.
        Assert.Equal("ACH_PIZZA_2", row.GetAchievement().id);
        Assert.Equal("3 / 10", row.countLabelTop.text);
        Assert.Equal("Collect 10 pizzas", row.descriptionLabel.text);
        // Opening the screen again rebuilds the list: tier two has a row and tier one has none.
        menu.AchievementsClicked();
        Assert.Equal("3 / 10", Row("ACH_PIZZA_2").countLabelTop.text);
        Assert.Null(Row("ACH_PIZZA_1"));
    }

    [Fact]
    public void APendingTierStaysAndAnUnknownKeyChangesNothing()
    {
        // Four pizzas are sent. Tier one stops at its need of 3 while its reward is pending, but
        // tier two keeps counting and reaches 4.
        for (int i = 0; i < 4; i++) achievements.Notify(AchievementTypes.Collection, "collectPizza");
        // Neither this key nor the Defeat notification below matches any achievement, and the loop
        // checks that every non-pizza achievement is still at 0.
        achievements.Notify(AchievementTypes.Collection, "collectNothing");
        achievements.Notify(AchievementTypes.Defeat, "nobody");
        Assert.Equal(3, SaveDataManager.Instance.GetSavedInt("ACH_PIZZA_1_CURRENT_COUNT", 0));
        Assert.Equal(4, SaveDataManager.Instance.GetSavedInt("ACH_PIZZA_2_CURRENT_COUNT", 0));
        foreach (Achievement a in achievements.ActiveAchievementList)
            if (a.GroupID != "pizza") Assert.Equal(0, a.CurrentProgress);
    }
}
