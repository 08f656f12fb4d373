/*
 * Runs a prize wheel screen. Init hides the overlays and loads the spin count from the saved
 * "Pizza" integer, then ChoosePrizes draws distinct loot items by weight from four loot groups and
 * gives one to each of the eight PrizeScript slots. DoSpin uses up a spin and picks a random
 * Destination. A separate PizzaWheelUI animates the wheel, and Update polls it each frame, calling
 * OnWheelStop once when it has stopped. OnWheelStop maps the wheel angle, or Destination, to a
 * slot and shows its text, after which Update zooms that slot's sprite to the center. OKClicked
 * runs the won prize's action, and SkipClicked fades out and logs analytics; the Spin, stopped,
 * PrizeDecided and ShowPrize flags carry state between these calls.
 */
using System;

[Serializable]
public class WheelOfPizzaScript : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Number of wheel slots. ChoosePrizes sizes its prize array from this and then reads indices 0
    /// to 7, so a value below 8 would throw. OnWheelStop divides 360 by it to get the slice angle.
    /// </summary>
    [NonSerialized]
    public static int PRIZE_COUNT = (int) (8);

    public UIButtonMessage spinButton;

    public UILabel spinButtonLabel;

    public UnityEngine.GameObject ContinueButton;

    public UILabel ContinueButtonLabel;

    public UnityEngine.GameObject OKButton;

    public UIButton buyButton;

    public UILabel buyButtonLabel;

    public UIPanel buySlicesPanel;

    public UIPanel notEnoughCoinsPanel;

    public UnityEngine.GameObject fade;

    /// <summary>
    /// Slot object of the last won prize. OnWheelStop reassigns it, and Update scales, moves and
    /// straightens it toward Center while ShowPrize is set.
    /// </summary>
    public UnityEngine.GameObject PrizeSprite;

    /// <summary>
    /// Eight slot objects, paired by number with Prize1Script to Prize8Script; OnWheelStop maps
    /// slot numbers 1 to 8 onto them in that order.
    /// </summary>
    public UnityEngine.GameObject Prize1;

    public UnityEngine.GameObject Prize2;

    public UnityEngine.GameObject Prize3;

    public UnityEngine.GameObject Prize4;

    public UnityEngine.GameObject Prize5;

    public UnityEngine.GameObject Prize6;

    public UnityEngine.GameObject Prize7;

    public UnityEngine.GameObject Prize8;

    public UnityEngine.AudioClip WheelPrize;

    /// <summary>
    /// Per-slot prize holders that receive a loot item in ChoosePrizes and then supply the prize
    /// text and click action for the winning slot.
    /// </summary>
    public PrizeScript Prize1Script;

    public PrizeScript Prize2Script;

    public PrizeScript Prize3Script;

    public PrizeScript Prize4Script;

    public PrizeScript Prize5Script;

    public PrizeScript Prize6Script;

    public PrizeScript Prize7Script;

    public PrizeScript Prize8Script;

    /// <summary>
    /// Script of the won slot, set in OnWheelStop. OnWheelClick uses its runtime type to find the
    /// matching component on PrizeSprite.
    /// </summary>
    public PrizeScript PrizeScript;

    public UnityEngine.Transform Center;

    public UITexture RedArrowSprite;

    public UILabel JackpotLabel;

    public UILabel PrizeLabel;

    public UILabel SpinsLabel;

    public UISprite JackpotSprite1;

    public UISprite JackpotSprite2;

    public UISprite JackpotSprite3;

    public UnityEngine.Vector3 TouchStart;

    public UnityEngine.Vector3 TouchCurrent;

    public float TouchTimer;

    /// <summary>
    /// Reset sets this to 10 and OnWheelStop sets it to 0; GetSpinSpeed reports pizzaWheelUI's
    /// speed rather than this field.
    /// </summary>
    public float SpinSpeed;

    public int JackpotProgress;

    /// <summary>
    /// Shown jackpot value. Update steps it toward the saved "Jackpot" integer, up by 1 per frame
    /// or down by 100 per frame.
    /// </summary>
    public int JackpotNumber;

    /// <summary>
    /// Slot number from 1 to 8, set by DecidePrize or SetDestination. OnWheelStop uses it only when
    /// there is no flapper or the flapper reports collisions.
    /// </summary>
    public int Destination;

    /// <summary>
    /// In-memory spin count; Update reloads it from the saved "Pizza" integer every frame.
    /// </summary>
    public int Spins;

    public bool PrizesChosen;

    /// <summary>
    /// Set by DecidePrize and cleared only by Reset. DoSpin refuses to start while it is set, which
    /// allows one spin per Reset.
    /// </summary>
    public bool PrizeDecided;

    /// <summary>
    /// Set by OnWheelStop and cleared by Reset. It drives the prize zoom in Update and gates the
    /// prize action in OKClicked.
    /// </summary>
    public bool ShowPrize;

    public bool MustStop;

    /// <summary>
    /// True from DoSpin until Reset. While it is true, Update watches pizzaWheelUI for the wheel
    /// stopping instead of animating the hint arrow.
    /// </summary>
    public bool Spin;

    /// <summary>
    /// When zero or more, Init writes this value to the save as the spin count before reading it
    /// back; the default of -1 leaves the save as it is.
    /// </summary>
    public int debug_pizza_count = -1;

    public PizzaWheelUI pizzaWheelUI;

    /// <summary>
    /// Keys into GameDataManager's loot groups for the four prize categories. If a key is absent,
    /// ChoosePrizes skips that category without an error.
    /// </summary>
    private string coinLootGroup = "spin_coin";

    private string mutagenLootGroup = "spin_mutagen";

    private string extraSpinLootGroup = "spin_extra";

    private string gadgetLootGroup = "spin_gadget";

    /// <summary>
    /// Keeps OnWheelStop to one call per spin: Update sets it before calling OnWheelStop, and
    /// DoSpin clears it.
    /// </summary>
    private bool stopped;

    private ScoreManager scoreManager;

    /// <summary>
    /// Full-size scale of PrizeLabel. Update multiplies it by currPrizeLabelScale as that grows
    /// from 0 toward 1.
    /// </summary>
    private UnityEngine.Vector3 destPrizeLabelSize;

    private int origPrizeLabelLineWidth;

    private float currPrizeLabelScale;

    /// <summary>
    /// Rest heights of the buttons, captured in Awake. The buttons are parked at y -4000, and
    /// Update eases them back up to these heights.
    /// </summary>
    private float continueButtonY;

    private float spinButtonY;

    private PlayerController player_script;

    private bool showFreeSpin = true;

    private bool showEscape = true;

    private FlapperScript flapper;

    /// <summary>
    /// Set when prize setup fails; while it is set, Reset keeps the spin button inactive.
    /// </summary>
    private bool criticalError;

    [NonSerialized]
    public new static WheelOfPizzaScript Instance;

    /// <summary>
    /// Rate factor for the PrizeLabel grow animation in Update.
    /// </summary>
    public float asdf = 2.0f;

    /// <summary>
    /// Stores the static Instance and finds the flapper. It also records the label line width and
    /// the buttons' rest heights, which Init and Update need, so this has to run before Init.
    /// </summary>
    public virtual new void Awake()
    {
        Instance = this;
        flapper = (FlapperScript) UnityEngine.Object.FindObjectOfType(typeof(FlapperScript));
        destPrizeLabelSize = new UnityEngine.Vector3((float) (350), (float) (350), (float) (350));
        // Kept so that Update can scale the wrap width together with the label's size.
        origPrizeLabelLineWidth = PrizeLabel.lineWidth;
        if ((ContinueButton != null))
        {
            continueButtonY = ContinueButton.transform.localPosition.y;
        }
        
        if ((spinButton != null))
        {
            spinButtonY = spinButton.transform.localPosition.y;
        }
        
    }

    public virtual new void OnDestroy()
    {
        Instance = null;
    }

    public virtual void Start()
    {
    }

    /// <summary>
    /// Prepares one wheel session: it hides the overlays, loads the spin count, parks the continue
    /// button offscreen, collapses the prize label, picks prizes and resets the flags. It relies on
    /// Awake having already stored spinButtonY.
    /// </summary>
    public virtual void Init()
    {
        UnityEngine.Debug.LogWarning("THE PIZZA WHEEL IS AcTiVe");
        showFreeSpin = true;
        showEscape = true;
        NGUITools.SetActive(fade, false);
        NGUITools.SetActive(buySlicesPanel.gameObject, false);
        NGUITools.SetActive(notEnoughCoinsPanel.gameObject, false);
        if (debug_pizza_count >= 0)
        {
            SaveDataManager.Instance.SetSavedInt("Pizza", debug_pizza_count);
        }
        
        Spins = SaveDataManager.Instance.GetSavedInt("Pizza");
        SpinsLabel.text = "x " + Spins;
        // Continue starts offscreen at -4000; once the button is active, Update eases it up to
        // continueButtonY.
        UnityEngine.Vector3 continuePosition = ContinueButton.transform.localPosition;
        continuePosition.y = -4000;
        ContinueButton.transform.localPosition = continuePosition;
        // The spin button is put straight at its rest height here, but Reset later parks it at
        // -4000 again, so it still slides in.
        UnityEngine.Vector3 spinPosition = spinButton.transform.localPosition;
        spinPosition.y = spinButtonY;
        spinButton.transform.localPosition = spinPosition;
        ResetPrizeLabel();
        // The three category counts are expected to total eight, one per slot. Both branches call
        // ChoosePrizes. The else branch also sets criticalError, which makes Reset keep the spin
        // button hidden.
        if (((GameDataManager.Instance().integerConstants["NUMBER_OF_COIN_PRIZES_ON_WHEEL"] + GameDataManager.Instance().integerConstants["NUMBER_OF_MUTAGEN_PRIZES_ON_WHEEL"]) + GameDataManager.Instance().integerConstants["NUMBER_OF_GADGET_PRIZES_ON_WHEEL"]) == 8)
        {
            ChoosePrizes();
        }
        else
        {
            UnityEngine.Debug.LogError((object) "THERE ARE NOT 8 PRIZE OPTIONS FOR THE WHEEL. SKIPPING THE PRIZE STEP");
            criticalError = true;
            ChoosePrizes();
        }
        
        scoreManager = (ScoreManager) UnityEngine.Object.FindObjectOfType(typeof(ScoreManager));
        NGUITools.SetActive(OKButton, false);
        // ChoosePrizes can return early before its own call to Reset, so this call makes sure the
        // flags and buttons are still reset.
        Reset();
    }

    /// <summary>
    /// Collapses the label to zero size. Update grows it back through currPrizeLabelScale once
    /// ShowPrize is set.
    /// </summary>
    public virtual void ResetPrizeLabel()
    {
        PrizeLabel.transform.localScale = new UnityEngine.Vector3((float) (0), (float) (0), (float) (1));
        currPrizeLabelScale = 0;
    }

    /// <summary>
    /// Builds the eight slot prizes. For each category it draws distinct items by weight up to the
    /// configured count, fills the slots by category priority, shuffles them, then pushes them into
    /// the eight PrizeScripts and refreshes their icons. If a group is too small, or the free-spin
    /// group is empty, it sets criticalError and returns before any slot is touched, so the slots
    /// keep their previous items.
    /// </summary>
    public virtual void ChoosePrizes()
    {
        System.Collections.Generic.List<string> benefitsChosen = new System.Collections.Generic.List<string>();
        if (GameDataManager.Instance().lootGroups.ContainsKey(coinLootGroup))
        {
            // Requires at least as many entries as the number of distinct picks needed; otherwise
            // it flags the error and stops here.
            if (GameDataManager.Instance().lootGroups[coinLootGroup].Count < GameDataManager.Instance().integerConstants["NUMBER_OF_COIN_PRIZES_ON_WHEEL"])
            {
                criticalError = true;
                UnityEngine.Debug.LogError((object) "NOT ENOUGH COIN ITEMS IN THE SHEETS FOR WHEEL");
                return;
            }
            
            int count = 0;
            // Keeps drawing until enough distinct items are held, and a repeated pick does not
            // count. Example: needing 3 from A, B and C, the draws A, A, C, B leave count at 1, 1,
            // 2, then 3.
            while (count < GameDataManager.Instance().integerConstants["NUMBER_OF_COIN_PRIZES_ON_WHEEL"])
            {
                // The weight and item lists are rebuilt from the whole group on every pass, so
                // every draw can land on an item already chosen.
                System.Collections.Generic.List<float> lootWeights = new System.Collections.Generic.List<float>();
                System.Collections.Generic.List<object> loots = new System.Collections.Generic.List<object>();
                foreach (LootGroup lg in GameDataManager.Instance().lootGroups[coinLootGroup])
                {
                    lootWeights.Add((float) lg.weight);
                    loots.Add(lg.item);
                }
                
                string chosen_one = ComplexGuiUtilities.GetWeightedSelection(lootWeights, loots) as string;
                if (!benefitsChosen.Contains(chosen_one))
                {
                    benefitsChosen.Add(chosen_one);
                    count++;
                }
                
                UnityEngine.Debug.Log(chosen_one);
            }
        }
        
        System.Collections.Generic.List<string> mutagensChosen = new System.Collections.Generic.List<string>();
        // Same distinct weighted draw as the coin group, bounded by
        // NUMBER_OF_MUTAGEN_PRIZES_ON_WHEEL.
        if (GameDataManager.Instance().lootGroups.ContainsKey(mutagenLootGroup))
        {
            if (GameDataManager.Instance().lootGroups[mutagenLootGroup].Count < GameDataManager.Instance().integerConstants["NUMBER_OF_MUTAGEN_PRIZES_ON_WHEEL"])
            {
                criticalError = true;
                UnityEngine.Debug.LogError((object) "NOT ENOUGH MUTAGEN ITEMS IN THE SHEETS FOR WHEEL");
                return;
            }
            
            int count = 0;
            while (count < GameDataManager.Instance().integerConstants["NUMBER_OF_MUTAGEN_PRIZES_ON_WHEEL"])
            {
                System.Collections.Generic.List<float> lootWeights = new System.Collections.Generic.List<float>();
                System.Collections.Generic.List<object> loots = new System.Collections.Generic.List<object>();
                foreach (LootGroup lg in GameDataManager.Instance().lootGroups[mutagenLootGroup])
                {
                    lootWeights.Add((float) lg.weight);
                    loots.Add(lg.item);
                }
                
                string chosen_one = ComplexGuiUtilities.GetWeightedSelection(lootWeights, loots) as string;
                if (!mutagensChosen.Contains(chosen_one))
                {
                    mutagensChosen.Add(chosen_one);
                    count++;
                }
                
                UnityEngine.Debug.Log(chosen_one);
            }
        }
        
        System.Collections.Generic.List<string> extraSpinsChosen = new System.Collections.Generic.List<string>();
        // Only the first entry of the free-spin group is used; an empty group counts as an error.
        if (GameDataManager.Instance().lootGroups.ContainsKey(extraSpinLootGroup))
        {
            if (GameDataManager.Instance().lootGroups[extraSpinLootGroup].Count > 0)
            {
                extraSpinsChosen.Add(GameDataManager.Instance().lootGroups[extraSpinLootGroup][0].item);
            }
            else
            {
                criticalError = true;
                UnityEngine.Debug.LogError((object) "THE FREE SPIN ITEM IS MISSING. ADD IT TO THE SHEET AGAIN");
                return;
            }
            
        }
        
        System.Collections.Generic.List<string> gadgetsChosen = new System.Collections.Generic.List<string>();
        // Same distinct weighted draw again, bounded by NUMBER_OF_GADGET_PRIZES_ON_WHEEL.
        if (GameDataManager.Instance().lootGroups.ContainsKey(gadgetLootGroup))
        {
            if (GameDataManager.Instance().lootGroups[gadgetLootGroup].Count < GameDataManager.Instance().integerConstants["NUMBER_OF_GADGET_PRIZES_ON_WHEEL"])
            {
                criticalError = true;
                UnityEngine.Debug.LogError((object) "NOT ENOUGH GADGET ITEMS IN THE SHEETS FOR WHEEL");
                return;
            }
            
            int count = 0;
            while (count < GameDataManager.Instance().integerConstants["NUMBER_OF_GADGET_PRIZES_ON_WHEEL"])
            {
                System.Collections.Generic.List<float> lootWeights = new System.Collections.Generic.List<float>();
                System.Collections.Generic.List<object> loots = new System.Collections.Generic.List<object>();
                foreach (LootGroup lg in GameDataManager.Instance().lootGroups[gadgetLootGroup])
                {
                    lootWeights.Add((float) lg.weight);
                    loots.Add(lg.item);
                }
                
                string chosen_one = ComplexGuiUtilities.GetWeightedSelection(lootWeights, loots) as string;
                if (!gadgetsChosen.Contains(chosen_one))
                {
                    gadgetsChosen.Add(chosen_one);
                    count++;
                }
                
                UnityEngine.Debug.Log(chosen_one);
            }
        }
        
        int prizeCount = PRIZE_COUNT;
        string[] finalizedPrizes = new string[prizeCount];
        // Fills the slots by priority: all coin picks first, then gadgets, then mutagens, each
        // taken at a random index. Every slot left over gets the same free-spin item. Example: 4
        // coins, 2 gadgets and 1 mutagen fill 7 slots, and slot 8 is the free spin; when the
        // counts total eight, no slot gets it.
        for (int count = (int) (0); count < finalizedPrizes.Length; count++)
        {
            if (benefitsChosen.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, benefitsChosen.Count);
                finalizedPrizes[count] = benefitsChosen[index];
                // Remove takes out the first equal string, which is the indexed one because the
                // picks are distinct.
                benefitsChosen.Remove(benefitsChosen[index]);
            }
            else
            {
                if (gadgetsChosen.Count > 0)
                {
                    int index_1 = UnityEngine.Random.Range(0, gadgetsChosen.Count);
                    finalizedPrizes[count] = gadgetsChosen[index_1];
                    gadgetsChosen.Remove(gadgetsChosen[index_1]);
                }
                else
                {
                    if (mutagensChosen.Count > 0)
                    {
                        int index_2 = UnityEngine.Random.Range(0, mutagensChosen.Count);
                        finalizedPrizes[count] = mutagensChosen[index_2];
                        mutagensChosen.Remove(mutagensChosen[index_2]);
                    }
                    else
                    {
                        if (extraSpinsChosen.Count > 0)
                        {
                            finalizedPrizes[count] = extraSpinsChosen[0];
                        }
                        
                    }
                    
                }
                
            }
            
        }
        
        // The shuffle spreads the categories around the wheel, since the fill above groups them in
        // order.
        shuffleArray(finalizedPrizes);
        Prize1Script.lootItem = finalizedPrizes[0];
        Prize2Script.lootItem = finalizedPrizes[1];
        Prize3Script.lootItem = finalizedPrizes[2];
        Prize4Script.lootItem = finalizedPrizes[3];
        Prize5Script.lootItem = finalizedPrizes[4];
        Prize6Script.lootItem = finalizedPrizes[5];
        Prize7Script.lootItem = finalizedPrizes[6];
        Prize8Script.lootItem = finalizedPrizes[7];
        Prize1Script.UpdateIcon();
        Prize2Script.UpdateIcon();
        Prize3Script.UpdateIcon();
        Prize4Script.UpdateIcon();
        Prize5Script.UpdateIcon();
        Prize6Script.UpdateIcon();
        Prize7Script.UpdateIcon();
        Prize8Script.UpdateIcon();
        Reset();
    }

    /// <summary>
    /// In-place Fisher–Yates shuffle that returns the same array. The integer Random.Range excludes
    /// its maximum, so randomIndex runs from 0 to index inclusive.
    /// </summary>
    public virtual int[] shuffleArray(int[] array)
    {
        for (int index = (int) (array.Length - 1); index > 0; index--)
        {
            int randomIndex = UnityEngine.Random.Range(0, index + 1);
            int temp = array[index];
            array[index] = array[(int) randomIndex];
            array[(int) randomIndex] = temp;
        }
        
        return array;
    }

    /// <summary>
    /// Same in-place shuffle as the int overload, applied to strings.
    /// </summary>
    public virtual string[] shuffleArray(string[] array)
    {
        for (int index = (int) (array.Length - 1); index > 0; index--)
        {
            int randomIndex = UnityEngine.Random.Range(0, index + 1);
            string temp = array[index];
            array[index] = array[(int) randomIndex];
            array[(int) randomIndex] = temp;
        }
        
        return array;
    }

    /// <summary>
    /// Each frame this syncs the spin count and button texts from the save and eases the buttons
    /// toward their rest heights. It also detects when the wheel stops, loops the hint arrow while
    /// idle, animates the won prize and steps the jackpot counter.
    /// </summary>
    public virtual void Update()
    {
        bool bo = true;
        Spins = SaveDataManager.Instance.GetSavedInt("Pizza");
        SpinsLabel.text = "x " + Spins;
        spinButtonLabel.text = LORNETIALocalization.Get("!!PIZZA_SPIN");
        UIButtonHighlight highLight = (UIButtonHighlight) spinButton.GetComponent(typeof(UIButtonHighlight));
        // With no spins left, the continue label says continue, the spin text is dimmed and its
        // highlight is switched off. With spins, the label says skip instead.
        if (Spins <= 0)
        {
            ContinueButtonLabel.text = LORNETIALocalization.Get("!!PAUSE_MENU_CONTINUE");
            spinButtonLabel.color = new UnityEngine.Color((float) (0.75f), (float) (0.5f), (float) (0.5f), (float) (0.5f));
            if ((highLight != null))
            {
                highLight.inputEnabled = false;
            }
            
        }
        
        if (Spins > 0)
        {
            ContinueButtonLabel.text = LORNETIALocalization.Get("!!PIZZA_SKIP");
            spinButtonLabel.color = new UnityEngine.Color((float) (1), (float) (1), (float) (1), (float) (1));
            if ((highLight != null))
            {
                highLight.inputEnabled = true;
            }
            
        }
        
        if (ContinueButton.gameObject.activeInHierarchy)
        {
            UnityEngine.Vector3 continuePosition = ContinueButton.transform.localPosition;
            // Moves a fixed share of the remaining distance each frame. At 60 fps, t is about
            // 0.17, so about a sixth of the gap closes per frame.
            continuePosition.y = UnityEngine.Mathf.Lerp(continuePosition.y, continueButtonY, (UnityEngine.Time.deltaTime * 10));
            ContinueButton.transform.localPosition = continuePosition;
        }
        
        if (spinButton.gameObject.activeInHierarchy)
        {
            UnityEngine.Vector3 spinPosition = spinButton.transform.localPosition;
            spinPosition.y = UnityEngine.Mathf.Lerp(spinPosition.y, spinButtonY, (UnityEngine.Time.deltaTime * 10));
            spinButton.transform.localPosition = spinPosition;
            // The spin button is enabled only once it is within 1 unit of its rest height, and
            // then only if spins remain.
            if ((UnityEngine.Mathf.Abs((spinButton.transform.localPosition.y - spinButtonY)) < 1))
            {
                spinButton.enabled = (bool) (Spins > 0);
            }
            
        }
        
        // Spin stays true after the wheel stops, so stopped is what keeps OnWheelStop to a single
        // call until DoSpin clears it.
        if (Spin)
        {
            if (!pizzaWheelUI.IsSpinning() && !stopped)
            {
                stopped = true;
                OnWheelStop();
            }
            
        }
        else
        {
            // While idle with spins, the arrow falls 1500 units per second and loses 1 alpha per
            // second. Once alpha drops below zero, it jumps back to y 550 fully opaque, so it
            // loops about once a second.
            if (Spins != 0 && (RedArrowSprite != null))
            {
                UnityEngine.Vector3 arrowPosition = RedArrowSprite.transform.localPosition;
                arrowPosition.y = arrowPosition.y - (UnityEngine.Time.deltaTime * 1500);
                RedArrowSprite.transform.localPosition = arrowPosition;
                UnityEngine.Color arrowColor = RedArrowSprite.color;
                arrowColor.a = arrowColor.a - UnityEngine.Time.deltaTime;
                RedArrowSprite.color = arrowColor;
                if ((RedArrowSprite.color.a < 0))
                {
                    arrowPosition = RedArrowSprite.transform.localPosition;
                    arrowPosition.y = 550;
                    RedArrowSprite.transform.localPosition = arrowPosition;
                    arrowColor = RedArrowSprite.color;
                    arrowColor.a = 1;
                    RedArrowSprite.color = arrowColor;
                }
                
            }
            
        }
        
        // Each frame the prize sprite scales toward 2 on x and y, moves toward Center and turns
        // its Z angle toward 0, all at deltaTime times 2. The label grows toward full size at rate
        // asdf.
        if (ShowPrize == bo)
        {
            UnityEngine.Vector3 prizeScale = PrizeSprite.transform.localScale;
            prizeScale.x = UnityEngine.Mathf.Lerp(prizeScale.x, ((float) (2)), (UnityEngine.Time.deltaTime * 2));
            PrizeSprite.transform.localScale = prizeScale;
            prizeScale = PrizeSprite.transform.localScale;
            prizeScale.y = UnityEngine.Mathf.Lerp(prizeScale.y, ((float) (2)), (UnityEngine.Time.deltaTime * 2));
            PrizeSprite.transform.localScale = prizeScale;
            PrizeSprite.transform.localPosition = UnityEngine.Vector3.Lerp(PrizeSprite.transform.localPosition, Center.localPosition, (UnityEngine.Time.deltaTime * 2));
            UnityEngine.Vector3 prizeAngles = PrizeSprite.transform.eulerAngles;
            prizeAngles.z = UnityEngine.Mathf.Lerp(prizeAngles.z, ((float) (0)), (UnityEngine.Time.deltaTime * 2));
            PrizeSprite.transform.eulerAngles = prizeAngles;
            currPrizeLabelScale = UnityEngine.Mathf.Lerp(currPrizeLabelScale, ((float) (1)), (UnityEngine.Time.deltaTime * asdf));
            PrizeLabel.transform.localScale = (destPrizeLabelSize * currPrizeLabelScale);
            // Scaling the wrap width with the label keeps line breaks the same as it grows.
            PrizeLabel.lineWidth = ((int) ((origPrizeLabelLineWidth * currPrizeLabelScale)));
        }
        
        // Climbs by 1 per frame and drops by 100 per frame. Example: saved 250 and shown 400 gives
        // 300, then 200, then 50 frames of climbing to 250.
        if ((JackpotNumber < SaveDataManager.Instance.GetSavedInt("Jackpot")))
        {
            JackpotNumber++;
        }
        else
        {
            if ((JackpotNumber > SaveDataManager.Instance.GetSavedInt("Jackpot")))
            {
                JackpotNumber -= ((int) (100));
                JackpotLabel.text = string.Empty + JackpotNumber;
            }
            
        }
        
    }

    /// <summary>
    /// Decides which slot won, shows its text, plays the prize sound and enables OK. The stopped
    /// flag in Update keeps this to one call per spin.
    /// </summary>
    public virtual void OnWheelStop()
    {
        int rotationDestination;
        rotationDestination = default(int);
        // With a flapper that reports no collisions, the slot comes from the rotation of the
        // object this component sits on; otherwise it comes from Destination.
        if (((flapper != null) && (flapper.GetCollisionCount() <= 0)))
        {
            // Each slot spans 360 / 8 = 45 degrees, numbered from 1. Repeat first maps the angle
            // into 0 up to 360, so an angle of 100 gives floor(100 / 45) = 2, which is slot 3, and
            // 359 gives slot 8.
            float divisionDegrees = ((float) (360)) / PRIZE_COUNT;
            float wheelRotZ = UnityEngine.Mathf.Repeat(this.transform.localEulerAngles.z, 360);
            rotationDestination = ((int) ((1 + UnityEngine.Mathf.FloorToInt((wheelRotZ / divisionDegrees)))));
        }
        else
        {
            rotationDestination = Destination;
        }
        
        // A value outside 1 to 8 matches no case and leaves PrizeSprite as it was.
        switch (rotationDestination)
        {
            case 1:
                PrizeSprite = Prize1;
                break;
            case 2:
                PrizeSprite = Prize2;
                break;
            case 3:
                PrizeSprite = Prize3;
                break;
            case 4:
                PrizeSprite = Prize4;
                break;
            case 5:
                PrizeSprite = Prize5;
                break;
            case 6:
                PrizeSprite = Prize6;
                break;
            case 7:
                PrizeSprite = Prize7;
                break;
            case 8:
                PrizeSprite = Prize8;
                break;
        }
        
        // Maps the chosen sprite back to its script by reference. If the sprite matches none of
        // the eight, PrizeScript keeps its previous value.
        if ((PrizeSprite == Prize1))
        {
            PrizeScript = Prize1Script;
        }
        else
        {
            if ((PrizeSprite == Prize2))
            {
                PrizeScript = Prize2Script;
            }
            else
            {
                if ((PrizeSprite == Prize3))
                {
                    PrizeScript = Prize3Script;
                }
                else
                {
                    if ((PrizeSprite == Prize4))
                    {
                        PrizeScript = Prize4Script;
                    }
                    else
                    {
                        if ((PrizeSprite == Prize5))
                        {
                            PrizeScript = Prize5Script;
                        }
                        else
                        {
                            if ((PrizeSprite == Prize6))
                            {
                                PrizeScript = Prize6Script;
                            }
                            else
                            {
                                if ((PrizeSprite == Prize7))
                                {
                                    PrizeScript = Prize7Script;
                                }
                                else
                                {
                                    if ((PrizeSprite == Prize8))
                                    {
                                        PrizeScript = Prize8Script;
                                    }
                                    
                                }
                                
                            }
                            
                        }
                        
                    }
                    
                }
                
            }
            
        }
        
        // PrizeScript has to be set by this point, either from the chain above or from an earlier
        // spin.
        PrizeLabel.text = PrizeScript.GetPrizeText();
        TSGame.GetInstance().PlaySound(this.gameObject, WheelPrize, true, false, false);
        ShowPrize = true;
        SpinSpeed = 0;
        NGUITools.SetActive(OKButton, true);
    }

    public virtual void DecidePrize()
    {
        // The integer Random.Range excludes its maximum, so this gives a slot from 1 to 8.
        Destination = UnityEngine.Random.Range(1, 9);
        PrizeDecided = true;
    }

    /// <summary>
    /// Returns to the pre-spin state: speed 10, flags cleared, and both buttons parked at -4000 so
    /// Update can slide them up. Continue is made active, and spin is made active unless
    /// criticalError is set. The stopped flag and the prize label are not reset here.
    /// </summary>
    public virtual void Reset()
    {
        SpinsLabel.text = "x " + Spins;
        SpinSpeed = 10;
        PrizeDecided = false;
        ShowPrize = false;
        MustStop = false;
        Spin = false;
        UnityEngine.Vector3 continuePosition = ContinueButton.transform.localPosition;
        continuePosition.y = -4000;
        ContinueButton.transform.localPosition = continuePosition;
        UnityEngine.Vector3 spinPosition = spinButton.transform.localPosition;
        spinPosition.y = -4000;
        spinButton.transform.localPosition = spinPosition;
        NGUITools.SetActive(ContinueButton.gameObject, true);
        NGUITools.SetActive(spinButton.gameObject, !criticalError);
    }

    /// <summary>
    /// Starts a spin only when spins remain and no prize has been decided since the last Reset. It
    /// hides the arrow, picks a Destination, sets Spin and clears stopped so that Update fires
    /// OnWheelStop once. It then hides both buttons until Reset, counts the spin in the score, and
    /// returns whether a spin started.
    /// </summary>
    public virtual bool DoSpin()
    {
        if (((Spins > 0) && !PrizeDecided))
        {
            // Only the in-memory count is lowered here; Update reloads "Pizza" from the save every
            // frame, so PizzaWheelUI.StartSpin lowers the save once this returns true.
            Spins--;
            SpinsLabel.text = "x " + Spins;
            if ((RedArrowSprite != null))
            {
                UnityEngine.Color arrowColor = RedArrowSprite.color;
                arrowColor.a = 0;
                RedArrowSprite.color = arrowColor;
            }
            
            DecidePrize();
            Spin = true;
            stopped = false;
            NGUITools.SetActive(ContinueButton.gameObject, false);
            UnityEngine.Vector3 continuePosition = ContinueButton.transform.localPosition;
            continuePosition.y = -4000;
            ContinueButton.transform.localPosition = continuePosition;
            NGUITools.SetActive(spinButton.gameObject, false);
            if ((scoreManager != null))
            {
                scoreManager.IncrementWheelOfPizzaSpinCount();
            }
            
            return true;
        }
        
        return false;
    }

    public virtual int GetSpinsLeft()
    {
        return Spins;
    }

    public virtual bool IsShowingPrize()
    {
        return ShowPrize;
    }

    /// <summary>
    /// Uses PrizeScript's runtime type to look up the component on PrizeSprite, so it relies on
    /// OnWheelStop having set both.
    /// </summary>
    public virtual void OnWheelClick()
    {
        if ((PrizeSprite != null))
        {
            PrizeScript script = PrizeSprite.GetComponent(global::UnityScript.Lang.UnityRuntimeServices.GetTypeOf(this.PrizeScript)) as PrizeScript;
            if ((script != null))
            {
                script.DoClickAction();
            }
            
        }
        
    }

    /// <summary>
    /// Reports the animator's live speed rather than the SpinSpeed field.
    /// </summary>
    public virtual float GetSpinSpeed()
    {
        return pizzaWheelUI.GetSpinSpeed();
    }

    /// <summary>
    /// DoSpin calls DecidePrize, which overwrites Destination, so a value set here before DoSpin is
    /// lost. It only matters for OnWheelStop's fallback branch.
    /// </summary>
    public virtual void SetDestination(int destination)
    {
        Destination = (int) destination;
    }

    /// <summary>
    /// Hides OK first, then runs the prize action only while a prize is being shown.
    /// </summary>
    public virtual void OKClicked()
    {
        NGUITools.SetActive(OKButton, false);
        if (IsShowingPrize())
        {
            OnWheelClick();
        }
        
        UnityEngine.MonoBehaviour.print("Wheel OK Clicked");
    }

    /// <summary>
    /// Finds and caches the PlayerController on first use, hides the player's pizza, then fades out
    /// and sends the wheel analytics.
    /// </summary>
    public virtual void SkipClicked()
    {
        if ((player_script == null))
        {
            UnityEngine.GameObject playerObject = PlayerDataFunctions.GetPlayerObject();
            if ((playerObject != null))
            {
                player_script = (PlayerController) playerObject.GetComponent(typeof(PlayerController));
            }
            
        }
        
        if ((player_script != null))
        {
            UnityEngine.Debug.Log("Player Script Was no null");
            player_script.HidePizza();
        }
        
        UnityEngine.MonoBehaviour.print("Wheel Skip  Clicked");
        PlayerDataFunctions.instance.fadeOut();
        SendAnalytics();
    }

    /// <summary>
    /// Logs the wheel's coin earnings and prizes, and does nothing when no Analytics instance
    /// exists.
    /// </summary>
    public virtual void SendAnalytics()
    {
        Analytics analytics = Analytics.GetInstance();
        if ((analytics != null))
        {
            UnityEngine.MonoBehaviour.print("pizza analytics -   coins earned is " + Analytics.CoinsEarnedPizzaWheel);
            analytics.LogCoinsEarnedPizzaWheel();
            analytics.LogPizzaPrizes();
        }
        
    }

    public virtual new void Main()
    {
    }

}

/// <summary>
/// In play mode with both a prefab and a parent set, it hides the scene's wheel and adds a fresh
/// copy under the parent. It switches the copy off and on so its activation callbacks run again.
/// </summary>
[Serializable]
public class WheelOfPizzaTest : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject wheelPrefab;

    public UnityEngine.GameObject wheelParent;

    public UnityEngine.GameObject wheelInstanceInScene;

    public virtual void Start()
    {
        if (((UnityEngine.Application.isPlaying && (wheelPrefab != null)) && (wheelParent != null)))
        {
            if ((wheelInstanceInScene != null))
            {
                NGUITools.SetActive(wheelInstanceInScene, false);
            }
            
            UnityEngine.GameObject wheel = NGUITools.AddChild(wheelParent, wheelPrefab);
            if ((wheel != null))
            {
                NGUITools.SetActive(wheel, false);
                NGUITools.SetActive(wheel, true);
            }
            
        }
        
    }

    public virtual new void Main()
    {
    }

}

/// <summary>
/// Component holding two destination numbers, each defaulting to 0.
/// </summary>
[Serializable]
public class WheelPegScript : UnityEngine.MonoBehaviour
{
    public int leftDestination = 0;

    public int rightDestination = 0;

    public virtual new void Main()
    {
    }

}
