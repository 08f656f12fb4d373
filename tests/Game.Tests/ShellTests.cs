/*
 * Exercises game-shell behaviour after Program.Boot: screen fades and their callbacks, one answer
 * per back-button press, and the sound and music options silencing audio. It also covers
 * achievement progress that is queued, written to disk and read back after an Engine reset, and
 * Fire TV remote navigation of highlighted buttons. The nested MonoBehaviours act as a screen's
 * back handler and as the menu that receives button messages.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ShellTests : GameTest
{
    // A screen's back-button handler, as the UI screens call it from their Update.
    class BackHandler : MonoBehaviour
    {
        public int presses;
        /// <summary>
        /// Counts only the frames in which HandleBackButton returns true; the test expects one true
        /// answer per press across all handlers.
        /// </summary>
        void Update() { if (TSGame.HandleBackButton()) presses++; }
    }

    // The menu a button's message goes to.
    class Menu : MonoBehaviour
    {
        public List<string> pressed = new List<string>();
        /// <summary>
        /// Reached by name through UIButtonMessage's functionName "Pressed", with the pressed
        /// button's GameObject, so the method name must match.
        /// </summary>
        void Pressed(GameObject button) { pressed.Add(button.name); }
    }

    public override void Dispose()
    {
        // The Fire TV test sets this flag; resetting it before base.Dispose keeps it from carrying
        // into later tests.
        ConfigurationManager.Instance.ActiveIsFireTV = false;
        base.Dispose();
    }

    static TSGame BootGame()
    {
        // Boot must succeed before GetInstance is called.
        Assert.True(Program.Boot(600));
        return TSGame.GetInstance();
    }

    [Fact]
    public void FadeRunsItsCallbackOnceWhenDone()
    {
        TSGame game = BootGame();
        int outDone = 0, inDone = 0;
        game.FadeOut(() => outDone++);
        // Five frames are too few for the fade to finish, so the callback has not run yet. After
        // 60 more frames it has run exactly once and the fade alpha is 1.
        Engine.RunFrames(5);
        Assert.Equal(0, outDone);
        Engine.RunFrames(60);
        Assert.Equal(1, outDone);
        Assert.Equal(1f, game.GetScreenFadeAlpha());

        game.FadeIn(() => inDone++);
        Engine.RunFrames(60);
        Assert.Equal(1, inDone);
        Assert.Equal(1, outDone);
        // Once the fade-in completes, the fade texture is switched off.
        Assert.False(game.fade_texture.enabled);

        // A fade to where the screen already is calls back at once, and only once.
        game.FadeIn(() => inDone++);
        Engine.RunFrames(10);
        Assert.Equal(2, inDone);
    }

    [Fact]
    public void BackButtonIsAnsweredOncePerFrame()
    {
        BootGame();
        BackHandler first = new GameObject("Store").AddComponent<BackHandler>();
        BackHandler second = new GameObject("Achievements").AddComponent<BackHandler>();
        // Both handlers see the same held Escape in one frame, and a sum of 1 shows that only one
        // of them was answered.
        Input.SetKey(KeyCode.Escape, true);
        Engine.RunFrames(1);
        Assert.Equal(1, first.presses + second.presses);

        // Releasing Escape for a frame makes the next press a new one, so the total reaches 2.
        Input.SetKey(KeyCode.Escape, false);
        Engine.RunFrames(1);
        Input.SetKey(KeyCode.Escape, true);
        Engine.RunFrames(1);
        Assert.Equal(2, first.presses + second.presses);
    }

    [Fact]
    public void SoundAndMusicOptionsSilenceWhatTheyCover()
    {
        TSGame game = BootGame();
        GameObject musicObject = new GameObject("Music");
        MusicManager music = musicObject.AddComponent<MusicManager>();
        music.musicSource = musicObject.AddComponent<AudioSource>();
        music.run_music_names = new List<string> { "run1", "run2" };
        music.run_music_paths = new List<string> { "Music/run1", "Music/run2" };
        music.dead_music_name = "dead";
        music.dead_music_path = "Music/dead";
        // With sound off, one-shots play at volume 0, but music stays at volume 1 until
        // Options_Music_On is also 0.
        SaveDataManager.Instance.SetSavedInt("Options_Sound_On", 0);

        Assert.Equal(0f, game.PlayOneShot(new AudioClip(), 0.8f).volume);
        music.PlayRun();
        Engine.RunFrames(1);
        Assert.True(music.musicSource.isPlaying && music.musicSource.loop);
        Assert.StartsWith("run", music.musicSource.clip.name);
        Assert.Equal(1f, music.musicSource.volume);

        SaveDataManager.Instance.SetSavedInt("Options_Music_On", 0);
        music.PlayDead();
        Engine.RunFrames(1);
        Assert.Equal("dead", music.musicSource.clip.name);
        // The dead track plays once, unlike the looping run tracks.
        Assert.False(music.musicSource.loop);
        Assert.Equal(0f, music.musicSource.volume);
    }

    [Fact]
    public void QueuedAchievementProgressSurvivesARestart()
    {
        SOLRALIOGameCenter center = SOLRALIOGameCenter.GetInstance();
        center.queueUnreportedAchievements = true;
        center.QueueAchievement("RUN_1000", 40f);
        center.QueueAchievement("RUN_1000", 75.5f);
        center.Serialize();
        // The reset plus the restored data path act as a restart; the new instance reads the saved
        // file during its first frame.
        Engine.Reset();
        Engine.PersistentDataPath = dataPath;

        SOLRALIOGameCenter again = SOLRALIOGameCenter.GetInstance();
        again.queueUnreportedAchievements = true;
        Engine.RunFrames(1);
        again.QueueAchievement("RUN_1000", 10f);
        again.Serialize();
        string xml = File.ReadAllText(Path.Combine(dataPath, SOLRALIOGameCenter.SERIALIZED_ACHIEVEMENTS_FILENAME));
        Assert.Contains("AchievementID=\"RUN_1000\"", xml);
        // The file still holds 75.5 for RUN_1000 after a lower 10 was queued for the same ID.
        Assert.Contains("PercentComplete=\"75.5\"", xml);
    }

    [Fact]
    public void RemoteMovesTheHighlightAndPressesTheButton()
    {
        ConfigurationManager.Instance.ActiveIsFireTV = true;
        BootGame();
        Assert.True(RezPicker.Instance.UsingFireTV);
        new GameObject("FireTV").AddComponent<FireTVControllerSupport>();
        Menu menu = new GameObject("Menu").AddComponent<Menu>();
        UIButtonHighlight[] buttons = new UIButtonHighlight[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject b = new GameObject("Button" + i);
            UIButtonMessage message = b.AddComponent<UIButtonMessage>();
            message.target = menu.gameObject;
            message.functionName = "Pressed";
            buttons[i] = b.AddComponent<UIButtonHighlight>();
            buttons[i].index = i;
            buttons[i].buttonMessageObject = message;
        }
        // After one frame, the button with index 0 holds the highlight.
        Engine.RunFrames(1);
        Assert.True(buttons[0].Highlighted);

        Input.SetAxis("Horizontal", 1);
        // Two frames of Horizontal at 1 move the highlight one button to the right, to index 1.
        Engine.RunFrames(2);
        Input.SetAxis("Horizontal", 0);
        Assert.False(buttons[0].Highlighted);
        Assert.True(buttons[1].Highlighted);

        // Space presses the highlighted button, so the menu receives Pressed with Button1 only.
        Input.SetKey(KeyCode.Space, true);
        Engine.RunFrames(1);
        Assert.Equal(new[] { "Button1" }, menu.pressed);
    }
}
