/*
 * Boots the game and compares a first run with a later one. A fresh boot lands on the main menu
 * with STARTING_COINS and no challenges. A boot after saved prefs keeps the saved balance and
 * fills the list with MAX_ACTIVE_CHALLENGES challenges.
 */
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void FirstBootReachesTheMainMenuWithTheStartingBalance()
    {
        Assert.True(Program.Boot(600));
        Assert.Equal(Program.MainMenuLevel, Application.loadedLevelName);
        Assert.Equal(GameDataManager.Instance().integerConstants["STARTING_COINS"], AccountManager.Instance().Coins);
        Assert.Empty(ChallengeManager.Instance().ActiveChallengeList);
    }

    [Fact]
    public void LaterBootKeepsTheSavedBalanceAndDrawsChallenges()
    {
        PlayerPrefs.SetInt("SOLRALIOCharacterSelectedForFirstTime", 1);
        PlayerPrefs.SetInt("Coins", 1234);
        PlayerPrefs.Save();
        // The prefs are saved before Engine.Reset, and the data path is set again, so that the
        // boot reads them.
        Engine.Reset();
        Engine.PersistentDataPath = dataPath;

        Assert.True(Program.Boot(600));
        Assert.Equal(1234, AccountManager.Instance().Coins);
        Assert.Equal(GameDataManager.Instance().integerConstants["MAX_ACTIVE_CHALLENGES"], ChallengeManager.Instance().ActiveChallengeList.Count);
    }
}
