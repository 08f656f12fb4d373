/*
 * Tests the continue panel shown when a run fails and the pizza wheel that follows it.
 * BootWithPlayer boots and builds the objects a run scene holds, handing the disabled
 * PlayerController its collaborators directly. FailRun adds the panel with a given cost list, ooze
 * balance and run coins, then starts its countdown. FillWheelPrefab fills the blank wheel prefab
 * with loaded parts, set into the wheel's fields by name through reflection. OpenWheel combines
 * these with a saved pizza count and a fixed seed before opening the wheel as the controller does.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class ContinueTests : GameTest
{
    // The booted game plus the player a run's scene holds; its PlayerController stays disabled
    // (its Start needs the whole level), so what its InitGame would fetch is handed on here.
    static PlayerController BootWithPlayer(int runCoins)
    {
        Assert.True(Program.Boot(600));
        GameObject player = new GameObject("Player");
        player.transform.parent = new GameObject("Level").transform;
        PlayerDataFunctions.scoreManager = player.AddComponent<ScoreManager>();
        ScoreManager.instance.Init();
        // These run coins are what TimeUpBanksTheRunsCoinsAndOpensTheWheel expects to see added to
        // the account when time runs out.
        ScoreManager.instance.addCoin(runCoins);
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.enabled = false;
        controller.playerData = player.AddComponent<PlayerDataFunctions>();
        controller.music_manager = new GameObject("SoundBank").AddComponent<MusicManager>();
        // bEventScript is a private instance field; if the name did not match, GetField would
        // return null and SetValue would throw.
        typeof(PlayerController).GetField("bEventScript", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(controller, new GameObject("BossEventManager").AddComponent<BossEventManager>());
        new GameObject("GameSceneRoot").AddComponent<GameSceneRoot>();
        return controller;
    }

    // The continue panel on the HUD, started as PlayerController does when a run fails.
    static ContinueUI FailRun(string costList, int ooze, int runCoins)
    {
        BootWithPlayer(runCoins);
        // The cost list is a comma-separated string; with "2,4,8" the first continue costs 2.
        GameDataManager.Instance().stringConstants["CONTINUE_COST_LIST"] = costList;
        AccountManager.Instance().Ooze = ooze;
        GameObject panel = new GameObject("Panel - Continue");
        ContinueUI ui = panel.AddComponent<ContinueUI>();
        ui.costLabel = new GameObject("Cost").AddComponent<UILabel>();
        ui.fillSprite = new GameObject("Fill").AddComponent<UISprite>();
        ui.timerLabel = new GameObject("Timer").AddComponent<UILabel>();
        ui.continueCheck = new GameObject("ContinueCheck");
        // CombatHUD is pointed at this panel before Init and StartCountDown, which run in that
        // order.
        new GameObject("CombatHUD").AddComponent<CombatHUD>().continueUI = ui;
        ui.Init();
        ui.StartCountDown();
        return ui;
    }

    // The shipped wheel prefab (a blank asset here) filled with the parts the wheel's scripts use.
    static void FillWheelPrefab()
    {
        GameObject root = TSGame.GetInstance().wheelOfPizzaPrefab;
        GameObject wheelGo = Part(root, "PizzaWheel");
        WheelOfPizzaScript wheel = wheelGo.AddComponent<WheelOfPizzaScript>();
        wheel.pizzaWheelUI = wheelGo.AddComponent<PizzaWheelUI>();
        wheel.pizzaWheelUI.wheel = wheel;
        Part(root, "Flapper").AddComponent<FlapperScript>();
        wheel.spinButton = Button(root, "SpinButton", wheelGo, "SpinClicked");
        wheel.OKButton = Button(root, "OKButton", wheelGo, "OKClicked").gameObject;
        wheel.ContinueButton = Button(root, "ContinueButton", wheelGo, "SkipClicked").gameObject;
        // Each label name must match a public field of WheelOfPizzaScript exactly, because
        // GetField looks it up by that string.
        foreach (string label in new[] { "spinButtonLabel", "ContinueButtonLabel", "PrizeLabel", "SpinsLabel", "JackpotLabel" })
            typeof(WheelOfPizzaScript).GetField(label).SetValue(wheel, Part(root, label).AddComponent<UILabel>());
        wheel.buySlicesPanel = Part(root, "BuySlices").AddComponent<UIPanel>();
        wheel.notEnoughCoinsPanel = Part(root, "NotEnoughCoins").AddComponent<UIPanel>();
        wheel.fade = Part(root, "Fade");
        wheel.Center = Part(root, "Center").transform;
        // One CollectEffect is loaded and shared by all eight prizes.
        GameObject collectEffect = (GameObject)Resources.Load("CollectEffect", typeof(GameObject));
        // Slots 1 to 8 inclusive fill the fields Prize1…Prize8 and Prize1Script…Prize8Script.
        for (int i = 1; i <= 8; i++)
        {
            GameObject slot = Part(wheelGo, "Prize" + i);
            PrizeScript prize = slot.AddComponent<PrizeScript>();
            prize.WheelOfPizza = wheel;
            prize.CollectEffect = collectEffect;
            prize.Sprite = Part(slot, "Sprite" + i).AddComponent<UISprite>();
            prize.Label = Part(slot, "Label" + i).AddComponent<UILabel>();
            typeof(WheelOfPizzaScript).GetField("Prize" + i).SetValue(wheel, slot);
            typeof(WheelOfPizzaScript).GetField("Prize" + i + "Script").SetValue(wheel, prize);
        }
    }

    static GameObject Part(GameObject parent, string name)
    {
        // Parts are loaded by name under "WheelOfPizza/" and reparented under the given object.
        GameObject go = (GameObject)Resources.Load("WheelOfPizza/" + name, typeof(GameObject));
        go.transform.parent = parent.transform;
        return go;
    }

    static UIButtonMessage Button(GameObject parent, string name, GameObject target, string function)
    {
        // The NGUI UIButtonMessage forwards a click to target as the named method, so sending
        // OnClick to the button object runs the spin, OK or skip handler.
        UIButtonMessage button = Part(parent, name).AddComponent<UIButtonMessage>();
        button.target = target;
        button.functionName = function;
        return button;
    }

    static WheelOfPizzaScript OpenWheel(int pizzas)
    {
        PlayerController controller = BootWithPlayer(0);
        FillWheelPrefab();
        // The saved Pizza count is the number of spins the wheel offers.
        SaveDataManager.Instance.SetSavedInt("Pizza", pizzas);
        Random.InitState(1); // a draw where the first spin lands on a coin prize
        controller.HandleWheelOfPizza();
        return WheelOfPizzaScript.Instance;
    }

    public override void Dispose()
    {
        // FailRun changes CONTINUE_COST_LIST in the game data, so the data is loaded again through
        // Load(null) before the base teardown.
        GameDataManager.Instance().Load(null);
        base.Dispose();
    }

    [Fact]
    public void ContinuePaysTheFirstCostInOoze()
    {
        ContinueUI ui = FailRun("2,4,8", 10, 0);
        Assert.Equal("2", ui.costLabel.text);
        // A click pays the first cost: 10 − 2 leaves 8 ooze.
        ui.gameObject.SendMessage("OnClick");
        Assert.Equal(8, AccountManager.Instance().Ooze);
    }

    [Fact]
    public void WithTooLittleOozeContinueChargesNothingAndOffersToBuy()
    {
        // One ooze is less than the first cost of 2, so nothing is charged and continueCheck is
        // shown instead.
        ContinueUI ui = FailRun("2,4,8", 1, 0);
        ui.gameObject.SendMessage("OnClick");
        Assert.Equal(1, AccountManager.Instance().Ooze);
        Assert.True(ui.continueCheck.activeSelf);
    }

    [Fact]
    public void TimeUpBanksTheRunsCoinsAndOpensTheWheel()
    {
        FailRun("2,4,8", 10, 37);
        FillWheelPrefab();
        SaveDataManager.Instance.SetSavedInt("Pizza", 3);
        int coins = AccountManager.Instance().Coins;
        Engine.RunFrames(60 * 3);
        Engine.ApplicationPause(true); // going to the background restarts the countdown
        Engine.RunFrames(60 * 3);
        // Six seconds have passed, but the pause restarted the countdown, so the run's coins are
        // not yet banked.
        Assert.Equal(coins, AccountManager.Instance().Coins);
        Engine.RunFrames(60 * 2 + 20);
        // About 140 more frames end the countdown: the 37 run coins are banked, and the wheel
        // shows the three saved pizzas as spins.
        Assert.Equal(coins + 37, AccountManager.Instance().Coins);
        Assert.Equal("x 3", WheelOfPizzaScript.Instance.SpinsLabel.text);
    }

    [Fact]
    public void ASpinOnACoinPrizePaysItAndUsesOnePizza()
    {
        WheelOfPizzaScript wheel = OpenWheel(3);
        int coins = AccountManager.Instance().Coins;
        Engine.RunFrames(60);
        wheel.spinButton.gameObject.SendMessage("OnClick");
        // A spin uses one pizza at once, before the wheel stops.
        Assert.Equal(2, SaveDataManager.Instance.GetSavedInt("Pizza"));
        Engine.RunFrames(300);
        Assert.True(wheel.OKButton.activeSelf);
        string prize = wheel.PrizeScript.lootItem;
        wheel.OKButton.SendMessage("OnClick");
        // The prize paid is the one whose slot field matches the wheel's Destination.
        Assert.Same(typeof(WheelOfPizzaScript).GetField("Prize" + wheel.Destination + "Script").GetValue(wheel), wheel.PrizeScript);
        Assert.StartsWith("COIN_", prize);
        // The coin amount comes from integerConstants keyed by the prize id, and it is added to
        // both the account and the run's score.
        int amount = GameDataManager.Instance().integerConstants[prize];
        Assert.Equal(coins + amount, AccountManager.Instance().Coins);
        Assert.Equal(amount, ScoreManager.instance.coinCount);
        // Collecting the prize uses no further pizza.
        Assert.Equal(2, SaveDataManager.Instance.GetSavedInt("Pizza"));

        Engine.RunFrames(60);
        wheel.ContinueButton.SendMessage("OnClick");
        Engine.RunFrames(200);
        // The destroyed wheel compares false under Unity's object equality, and the Postgame scene
        // has loaded.
        Assert.False(wheel);
        Assert.Equal("Postgame", Application.loadedLevelName);
        Assert.True(PlayerDataFunctions.instance);   // the player, taken out of its level, comes along
    }

    [Fact]
    public void ASecondSpinBeforeTheWheelIsResetIsRefused()
    {
        WheelOfPizzaScript wheel = OpenWheel(3);
        Assert.True(wheel.DoSpin());
        // A second DoSpin before the wheel resets returns false and costs no pizza, so 3 − 1
        // leaves 2 spins.
        Assert.False(wheel.DoSpin());
        Assert.Equal(2, wheel.GetSpinsLeft());
    }
}
