using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: does the engine's part of the boot. It creates the objects the first scenes hold,
/// runs frames until the main menu level has loaded, and prints what start-up produced. The
/// game's own code does the rest.
/// </summary>
public static class Program
{
    public const string MainMenuLevel = "SOLRALIO_Main_Menu";

    public static int Main(string[] args)
    {
        string data = args.Length > 1 && args[0] == "--data" ? args[1]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-host");
        Engine.Reset();
        Engine.PersistentDataPath = data;
        bool loaded = Boot(3000);
        Console.WriteLine(Report(loaded));
        return loaded ? 0 : 1;
    }

    /// <summary>
    /// Creates the boot scene's objects and runs frames until the main menu has loaded or
    /// maxFrames have run. Returns whether the main menu loaded.
    /// </summary>
    public static bool Boot(int maxFrames)
    {
        Engine.LevelLoaded += name =>
        {
            if (name == "Startup") new GameObject("Startup").AddComponent<Startup>();
        };
        GameObject game = new GameObject("SOLRALIOGame");
        game.SetActive(false); // the scene sets its objects' fields before they wake
        game.AddComponent<LoadingSpinnerUI>();
        GameObject fade = new GameObject("Fade");
        fade.transform.parent = game.transform;
        game.AddComponent<TSGame>().fade_texture = fade.AddComponent<GUITexture>();
        game.AddComponent<SaveDataManager>();
        game.AddComponent<AccountManager>();
        game.AddComponent<AchievementManager>();
        game.AddComponent<ChallengeManager>();
        game.AddComponent<Analytics>();
        game.AddComponent<NewNotificationsManager>();
        new GameObject("UpgradeStoreDataSource").AddComponent<UpgradeStoreDataSource>().transform.parent = game.transform;
        game.SetActive(true);
        new GameObject("RezPicker").AddComponent<RezPicker>();
        for (int i = 0; i < maxFrames && Application.loadedLevelName != MainMenuLevel; i++)
            Engine.RunFrames(1);
        return Application.loadedLevelName == MainMenuLevel;
    }

    /// <summary>The state start-up produced, as printed after the log.</summary>
    public static string Report(bool loaded)
    {
        AccountManager account = AccountManager.Instance();
        ChallengeManager challenges = ChallengeManager.Instance();
        string active = string.Join(", ", challenges.ActiveChallengeList.ConvertAll(c => c.id));
        return "---- start-up\n"
            + "level: " + Application.loadedLevelName + (loaded ? "" : " (main menu not reached)") + "\n"
            + "resolution folder: " + RezPicker.DirName + "\n"
            + "coins: " + account.Coins + "\n"
            + "ooze: " + account.Ooze + "\n"
            + "achievements loaded: " + AchievementManager.Instance().ActiveAchievements.Count + "\n"
            + "challenges loaded: " + GameDataManager.Instance().challengesData.Count + "\n"
            + "active challenges: " + (active.Length > 0 ? active : "none");
    }
}
