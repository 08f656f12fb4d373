/*
 * Boots the game with Program.Boot and checks account state: saved values and coins surviving a
 * restart, cloud sync of saved keys, character levels worked out from experience, and a coin
 * credit from a loot group. Each test boots on its own. Restart resets the engine and points it
 * back at the test's dataPath before booting again, so the second boot reads what the first one
 * wrote. Dispose undoes the static state these tests change, such as the sign-in service flag, the
 * shared score manager and the loaded game data, so it does not carry into later tests.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AccountTests : GameTest
{
    public override void Dispose()
    {
        base.Dispose();
        AGSClient.SetServiceReady(false);
        PlayerDataFunctions.scoreManager = null;
        // Tests here edit loaded game data in place (one rewrites lootGroups), so the data is
        // loaded again after each test.
        GameDataManager.Instance().Load(null);
    }

    void Restart()
    {
        Engine.Reset();
        // The path is set again after Reset so that the second boot reads the save files the first
        // boot wrote.
        Engine.PersistentDataPath = dataPath;
        Assert.True(Program.Boot(600));
    }

    [Fact]
    public void SavedValuesSurviveARestartAndTouchedKeysGoToTheCloud()
    {
        Assert.True(Program.Boot(600));
        SaveDataManager save = SaveDataManager.Instance;
        // A key that was never saved returns the default it is given, here 7.
        Assert.Equal(7, save.GetSavedInt("NeverSaved", 7));
        save.SetSavedInt("Runs", 3);
        save.SetSavedString("Name", "Don");
        // Save runs before Restart so that Runs and Name are on disk for the second boot.
        save.Save();
        Restart();
        Assert.Equal(3, SaveDataManager.Instance.GetSavedInt("Runs", 0));
        Assert.Equal("Don", SaveDataManager.Instance.GetSavedString("Name"));

        // On a device with cloud sync, the sign-in service's answer starts the sync: cloud values
        // come in and every touched key goes out.
        RezPicker.Instance.useWispersynch = true;
        AGSClient.SetServiceReady(true);
        AGSGameDataMap cloud = AGSWhispersyncClient.GetGameData();
        // The cloud holds 9 for Runs against the local 3. After the new-data event the cloud value
        // wins, as the next assert shows.
        cloud.GetLatestNumber("Runs").Set(9);
        SaveDataManager.Instance.SetSavedInt("Wins", 4);
        AGSWhispersyncClient.RaiseNewCloudData();
        Assert.Equal(9, SaveDataManager.Instance.GetSavedInt("Runs", 0));
        Assert.Equal(4, SaveDataManager.Instance.GetSavedInt("Wins", 0));   // no cloud value: kept
        SaveDataManager.Instance.Save();
        // The touched string keys go out as one serialized string in which each key is followed by
        // a comma. Name is still listed even though it was set before the restart.
        Assert.Contains("Name,", cloud.GetLatestString("SERIALIZED_STRING_KEYS_TO_WISPERSYNC").GetValue());
    }

    [Fact]
    public void CoinsShowOnTheDisplayAndSurviveARestart()
    {
        Assert.True(Program.Boot(600));
        SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterSelectedForFirstTime", 1);
        GameObject go = new GameObject("CoinDisplay");
        CoinDisplay display = go.AddComponent<CoinDisplay>();
        display.label = go.AddComponent<UILabel>();
        // One frame lets the display's start-up code fill the label with the starting balance.
        Engine.RunFrames(1);
        Assert.Equal(GameDataManager.Instance().integerConstants["STARTING_COINS"].ToString(), display.label.text);

        AccountManager.Instance().Coins = 123;
        // Setting Coins updates the label at once, with no further frame run.
        Assert.Equal("123", display.label.text);
        // The balance is written with SaveToDisk before the restart; the test then expects 123 to
        // come back.
        AccountManager.Instance().SaveToDisk();
        Restart();
        Assert.Equal(123, AccountManager.Instance().Coins);
    }

    [Fact]
    public void CharacterLevelComesFromExperienceAndLevelData()
    {
        Assert.True(Program.Boot(600));
        // With 150 XP against the loaded level table, Don is level 2 and a quarter of the way to
        // level 3. Leo has no entry in the JSON, so he stays at level 1.
        SaveDataManager.Instance.SetSavedString("CharacterExperience", "{\"Don\":150}");
        AccountManager account = AccountManager.Instance();
        Assert.Equal(2, account.GetCharacterLevel(SOLRALIOUpgradeStoreCharacterMask.Don));
        Assert.Equal(0.25f, account.GetCharacterLevelProgress(SOLRALIOUpgradeStoreCharacterMask.Don));
        Assert.Equal(1, account.GetCharacterLevel(SOLRALIOUpgradeStoreCharacterMask.Leo));
        // Asking for one level past MaxLevel gives the xpRequired of the level_10 entry.
        Assert.Equal(GameDataManager.Instance().levelsData["level_10"].xpRequired, account.GetXpForLevel(account.MaxLevel + 1));
    }

    // An enemy's loot group (EnemyManager, on a player the run scene holds) with one coin item.
    [Fact]
    public void ALootGroupOfOneCoinItemCreditsItsAmount()
    {
        Assert.True(Program.Boot(600));
        // The group is replaced by a single item of weight 1, so the weighted draw has only
        // COIN_10 to choose from.
        GameDataManager.Instance().lootGroups["enemy_basic"] = new List<LootGroup> { new LootGroup { item = "COIN_10", weight = 1 } };
        GameObject player = new GameObject("Player");
        player.AddComponent<PlayerDataFunctions>().animationTarget = new GameObject("Don").AddComponent<Animation>();
        // The coin count is read from this static, which Dispose sets back to null.
        PlayerDataFunctions.scoreManager = player.AddComponent<ScoreManager>();
        GameObject meter = new GameObject("SpeedMeter");
        meter.AddComponent<SpeedMeter>().TimePie2 = new GameObject("TimePie2");
        meter.AddComponent<TALROLORObjectRecycler>().RegisterPool("TimePie2", SpeedMeter.instance.TimePie2, 3, true);

        AccountManager.Instance().GiveLootGroupBasedAward("enemy_basic");
        // The credit is not checked right away. Thirty frames run first, and the count is then 10,
        // the amount of the COIN_10 item.
        Engine.RunFrames(30);
        Assert.Equal(10, PlayerDataFunctions.scoreManager.coinCount);
    }
}
