/*
 * Drives a character-select screen. It gathers the character objects into one indexed array,
 * slides the chosen one into the centre and the previous one off to a side, and updates the lock,
 * store, icon and label widgets to match. Setup builds the arrays and must run before any
 * selection; Start and SetCharacter call it while the setup flag is clear. ChangeCharacter and
 * SetCharacter pick the next visible slot and set target positions, SetupUIForSelectedCharacter
 * refreshes the UI, and FixedUpdate eases every object toward its target each physics step. The
 * chosen index is read from and written to SaveDataManager, and a static instance lets other code
 * reach the active component.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class TurtleChange : MonoBehaviour
{

    public GameObject Dogpound;

    public GameObject Leonardo;

    public GameObject Raphael;

    public GameObject Donatello;

    public GameObject Michaelangelo;

    public GameObject April;

    public GameObject Casey;

    public MeshSwapper CaseyMeshSwapper;

    /// <summary>
    /// Index into allCharacters of the shown character. Setup resets it to 0, the empty slot, so
    /// selectable values run from 1 upward.
    /// </summary>
    public int CharacterID = 1;

    public UILabel Name;

    public List<CharacterUIElement> characterPlayIcons = new List<CharacterUIElement>();

    public List<CharacterUIElement> characterUnlockIcons = new List<CharacterUIElement>();

    public List<CharacterUIElement> characterBars = new List<CharacterUIElement>();

    public List<CharacterUIElement> characterWeapons = new List<CharacterUIElement>();

    /// <summary>
    /// Target local position of the shown character. characterLeftPos and characterRightPos are the
    /// off-screen parking spots on either side, and SetCharacter uses them to choose which side a
    /// character enters from and leaves to.
    /// </summary>
    public Vector3 characterSelectedPos = new Vector3(0f, 0f, 0f);

    public Vector3 characterLeftPos = new Vector3(-10f, 0f, 0f);

    public Vector3 characterRightPos = new Vector3(10f, 0f, 0f);

    public UIButton inventoryButton;

    public UILabel selectButtonLabel;

    public UILabel lockedLabel;

    public UISlicedSprite lockedLabelBackground;

    public Animation lockedIcon;

    public UISlicedSprite lockedCoin;

    public CharacterSelectUI characterSelectUI;

    public CharacterSelectScript characterSelectScript;

    /// <summary>
    /// Set at the end of Setup. Start and SetCharacter check it so the arrays exist before any
    /// index is used.
    /// </summary>
    private bool setup;

    private string[] names;

    /// <summary>
    /// Slot 0 is always null; the rest hold Leonardo, Raphael, Donatello, Michaelangelo, Dogpound,
    /// April and Casey in that order. Casey's slot 7 is hard-coded in _SwapCasey.
    /// </summary>
    private GameObject[] allCharacters;

    /// <summary>
    /// Parallel to allCharacters; null where the object is missing or has no SOLRALIOCharacterInfo.
    /// </summary>
    private SOLRALIOCharacterInfo[] characterInfoList;

    /// <summary>
    /// True only for slots whose object carries character info. SetCharacter skips the other slots
    /// when stepping.
    /// </summary>
    private bool[] characterVisible;

    /// <summary>
    /// Per-slot target local position that FixedUpdate eases each object toward.
    /// </summary>
    private Vector3[] destPositions;

    private string playString;

    private string selectString;

    private string coinsFormatString;

    /// <summary>
    /// Saved selection read in Start and OnEnable; Start passes it to ChangeCharacter.
    /// </summary>
    private int setCharacter;

    /// <summary>
    /// Lock state of the shown character. SetupUIForSelectedCharacter and fixTheButtons recompute
    /// it, and it drives the inventory button and the select label.
    /// </summary>
    private bool isLocked;

    private CharacterUIElement currentPlayIcon;

    private CharacterUIElement currentUnlockIcon;

    private CharacterUIElement currentCharacterBar;

    private CharacterUIElement currentWeapon;

    /// <summary>
    /// Store label effect color captured in Setup. It is restored when an unlocked character is
    /// shown after the gray-out applied for locked ones.
    /// </summary>
    private Color storeBtnColor;

    private bool doneDisplayingLock;

    /// <summary>
    /// Character the UI was last built for; CharacterName and Character read it.
    /// </summary>
    private GameObject selectedChar;

    /// <summary>
    /// Excluded from serialization. The first Awake sets it and OnDestroy clears it.
    /// </summary>
    [NonSerialized]
    private static TurtleChange instance;

    /// <summary>
    /// Whether the lock icon is currently shown, so ShowLockIcon knows whether to fade it out or
    /// just hide it.
    /// </summary>
    public bool wasLocked = true;

    public static TurtleChange Instance()
    {
        return TurtleChange.instance;
    }

    public virtual SOLRALIOCharacterInfo[] CharacterInfoList
    {
        get
        {
            return this.characterInfoList;
        }
    }

    public virtual string CharacterName
    {
        get
        {
            // Null until a character has been shown, since Setup's initial refresh passes null.
            return (!(this.selectedChar == null)) ? this.selectedChar.name : null;
        }
    }

    public virtual SOLRALIOCharacterInfo Character
    {
        get
        {
            // Unlike CharacterName, this dereferences selectedChar without a null check, so a
            // character must be shown first.
            return (SOLRALIOCharacterInfo)this.selectedChar.GetComponent(typeof(SOLRALIOCharacterInfo));
        }
    }

    public virtual void Awake()
    {
        // The first component to wake keeps the slot; later ones leave it alone.
        if (TurtleChange.instance == null)
        {
            TurtleChange.instance = this;
        }
    }

    public virtual void Setup()
    {
        SOLRALIOCharacterInfo solraLioCharacterInfo;
        bool flag = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterSelectedForFirstTime", 0) == 0;
        // Saved here so the store label color can be restored after locked characters gray it out.
        this.storeBtnColor = this.characterSelectUI.storeButtonLabel.mEffectColor;
        // With no Casey assigned, the object comes from CaseyMeshSwapper. The equipped skin is
        // read from the info component on the swapper itself, the matching mesh is swapped in, and
        // the swapper's child becomes Casey.
        if (this.Casey == null)
        {
            solraLioCharacterInfo = (SOLRALIOCharacterInfo)this.CaseyMeshSwapper.gameObject.GetComponent<SOLRALIOCharacterInfo>();
            if (solraLioCharacterInfo.IsItemEquipped("WEAPONSKIN_CASEY1"))
            {
                this.CaseyMeshSwapper.Swap("CaseyHockey");
            }
            else
            {
                if (solraLioCharacterInfo.IsItemEquipped("WEAPONSKIN_CASEY2"))
                {
                    this.CaseyMeshSwapper.Swap("CaseyBaseball");
                }
            }
            this.Casey = this.CaseyMeshSwapper.GetChild();
            if (this.Casey != null)
            {
                this.Casey.name = "Casey";
            }
            // The swapper's own info component is removed once it has been used to choose the
            // mesh; ReplaceCharacterInfo does the same on demand.
            UnityEngine.Object.Destroy(solraLioCharacterInfo);
        }
        // Index 0 is left null so the first real character sits at 1, which the wrap-around in
        // SetCharacter relies on.
        this.allCharacters = new GameObject[] { null, this.Leonardo, this.Raphael, this.Donatello, this.Michaelangelo, this.Dogpound, this.April, this.Casey };
        this.CharacterID = 0;
        this.characterInfoList = new SOLRALIOCharacterInfo[(int)this.allCharacters.Length];
        this.characterVisible = new bool[(int)this.allCharacters.Length];
        this.destPositions = new Vector3[(int)this.allCharacters.Length];
        bool flag2 = false;
        for (int i = 0; i < (int)this.allCharacters.Length; i++)
        {
            GameObject gameObject2 = this.allCharacters[i];
            this.characterVisible[i] = false;
            if (gameObject2 != null)
            {
                // Every character starts parked at the left spot with that spot as its target, so
                // nothing moves until a selection is made.
                gameObject2.transform.localPosition = this.characterLeftPos;
                this.destPositions[i] = gameObject2.transform.localPosition;
                this.characterInfoList[i] = gameObject2.GetComponent(typeof(SOLRALIOCharacterInfo)) as SOLRALIOCharacterInfo;
                if (this.characterInfoList[i] != null)
                {
                    this.characterVisible[i] = true;
                    if (!this.characterInfoList[i].IsLocked())
                    {
                        flag2 = true;
                    }
                }
            }
            else
            {
                this.characterInfoList[i] = null;
            }
        }
        // If no character with info is unlocked, the first one found is unlocked and saved, so at
        // least one stays playable.
        if (!flag2)
        {
            for (int j = 0; j < (int)this.characterInfoList.Length; j++)
            {
                if (this.characterInfoList[j] != null)
                {
                    this.characterInfoList[j].SetLocked(false);
                    this.characterInfoList[j].Serialize();
                    break;
                }
                else
                {
                    continue;
                }
            }
        }
        this.coinsFormatString = LORNETIALocalization.Get("!!FORMAT_COINS");
        this.selectString = LORNETIALocalization.Get("!!BTN_SELECT");
        this.playString = LORNETIALocalization.Get("!!BTN_PLAY");
        this.setup = true;
        // Initial refresh with no object. It clears the lock widgets and sets the label from
        // isLocked without placing any character.
        this.SetupUIForSelectedCharacter(null, true, null, -1);
    }

    public virtual void ReplaceCharacterInfo()
    {
        // Removes the info component on the swapper's own object, the same step Setup takes after
        // reading the equipped skin.
        SOLRALIOCharacterInfo solraLioCharacterInfo = (SOLRALIOCharacterInfo)this.CaseyMeshSwapper.gameObject.GetComponent<SOLRALIOCharacterInfo>();
        UnityEngine.Object.Destroy(solraLioCharacterInfo);
    }

    public virtual void Start()
    {
        if (!this.setup)
        {
            this.Setup();
        }
        // The saved selection is read only once the first-time flag is nonzero; otherwise
        // CharacterID stays at 0 and no character is shown.
        if (SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterSelectedForFirstTime") != 0)
        {
            this.setCharacter = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterSelection");
        }
        if (SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterSelectedForFirstTime") != 0)
        {
            // ChangeCharacter adds its argument to CharacterID. When Setup has just reset that to
            // 0, the saved index acts as an absolute slot, e.g. a saved 3 gives 0 + 3 = 3.
            this.ChangeCharacter(this.setCharacter);
        }
    }

    public virtual void OnEnable()
    {
        // Only refreshes the stored index; the shown character does not change here.
        if (SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterSelectedForFirstTime") != 0)
        {
            this.setCharacter = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterSelection");
        }
        // Hides the lock icon whenever the screen is re-enabled; the next refresh brings it back
        // for locked characters.
        this.ShowLockIcon(false);
    }

    public virtual void OnDestroy()
    {
        // Clears the static slot whichever instance is destroyed.
        TurtleChange.instance = null;
    }

    public virtual void ChangeCharacter(int delta)
    {
        // The icon is hidden before stepping, and SetupUIForSelectedCharacter fades it back in if
        // the new character is locked.
        this.ShowLockIcon(false);
        this.SetCharacter(this.CharacterID + delta, false);
    }

    public virtual void SwapCasey(string itemId)
    {
        // Runs as a coroutine because the swapped mesh's child is read a frame later.
        this.StartCoroutine(this._SwapCasey(itemId));
    }

    private IEnumerator _SwapCasey(string itemId)
    {
        // Other item ids skip the swap but still run the steps below on the current child.
        if (itemId == "WEAPONSKIN_CASEY1")
        {
            this.CaseyMeshSwapper.Swap("CaseyHockey");
        }
        else
        {
            if (itemId == "WEAPONSKIN_CASEY2")
            {
                this.CaseyMeshSwapper.Swap("CaseyBaseball");
            }
        }
        // Waits one frame before reading the swapper's new child.
        yield return null;
        this.selectedChar = this.CaseyMeshSwapper.GetChild();
        this.selectedChar.name = "Casey";
        // The new Casey object replaces slot 7 in both arrays and becomes the store's character,
        // so later lookups use the swapped mesh's info component. The item is then equipped, saved
        // and its equip animation played.
        this.characterInfoList[7] = this.selectedChar.GetComponent(typeof(SOLRALIOCharacterInfo)) as SOLRALIOCharacterInfo;
        this.allCharacters[7] = this.selectedChar;
        this.characterSelectUI.storeUI.characterInfo = this.characterInfoList[7];
        this.characterInfoList[7].EquipItem(itemId, true);
        this.characterInfoList[7].Serialize();
        this.characterInfoList[7].PlayEquipAnim();
    }

    /// <summary>
    /// Moves the selection to newCharacterID, wrapping and skipping hidden slots. It sets slide
    /// targets for the old and new objects, then refreshes the UI; force makes both jump straight
    /// to their targets.
    /// </summary>
    public virtual void SetCharacter(int newCharacterID, bool force)
    {
        float single;
        if (!this.setup)
        {
            this.Setup();
        }
        // The sign of the requested step sets both the slide direction and the search direction;
        // zero counts as forward.
        int num = newCharacterID - this.CharacterID;
        int num1 = 0;
        // IDs below 1 wrap to the last slot and IDs past the end wrap to 1. The loop then walks in
        // the direction of num until it finds a visible slot, trying at most Length times. Example
        // with 8 slots: from 7 with delta +1, the request 8 wraps to 1, and if slot 1 is hidden
        // the walk tries 2 next.
        while (num1 < (int)this.allCharacters.Length)
        {
            if (newCharacterID < 1)
            {
                newCharacterID = (int)this.allCharacters.Length - 1;
            }
            else
            {
                if (newCharacterID >= (int)this.allCharacters.Length)
                {
                    newCharacterID = 1;
                }
            }
            if (this.characterVisible[newCharacterID])
            {
                break;
            }
            num1++;
            newCharacterID = (num >= 0 ? newCharacterID + 1 : newCharacterID - 1);
        }
        int characterID = this.CharacterID;
        GameObject gameObject = null;
        if (!RuntimeServices.EqualityOperator(this.allCharacters, null))
        {
            if ((characterID < 0 ? false : characterID < (int)this.allCharacters.Length))
            {
                gameObject = this.allCharacters[characterID];
            }
        }
        // The old character leaves on the side it is moving away from: forward steps send it to
        // the left spot and backward steps to the right. A zero step leaves its target unchanged.
        if (gameObject != null)
        {
            if ((characterID < 0 ? false : characterID < (int)this.destPositions.Length))
            {
                if (num > 0)
                {
                    this.destPositions[characterID] = this.characterLeftPos;
                }
                else
                {
                    if (num < 0)
                    {
                        this.destPositions[characterID] = this.characterRightPos;
                    }
                }
            }
        }
        this.CharacterID = newCharacterID;
        GameObject obj = null;
        if (!RuntimeServices.EqualityOperator(this.allCharacters, null))
        {
            if (!RuntimeServices.EqualityOperator(this.destPositions, null))
            {
                if ((this.CharacterID < 0 ? false : this.CharacterID < (int)this.allCharacters.Length))
                {
                    obj = this.allCharacters[this.CharacterID];
                    this.destPositions[this.CharacterID] = this.characterSelectedPos;
                    // A 4-unit margin for deciding whether the incoming character already sits on
                    // the correct side.
                    single = 4f;
                    if (obj != null)
                    {
                        // A forward step brings the new character in from the right. If it is
                        // within 4 of the left spot (x ≤ -10 + 4 = -6 with the default positions),
                        // it first jumps to the right spot, so it slides 10 → 0. Backward steps
                        // mirror this: x ≥ 10 - 4 = 6 jumps to the left spot.
                        if (num > 0 && !(obj.transform.localPosition.x > this.characterLeftPos.x + single))
                        {
                            obj.transform.localPosition = this.characterRightPos;
                        }
                        else if (num < 0 && !(obj.transform.localPosition.x < this.characterRightPos.x - single))
                        {
                            obj.transform.localPosition = this.characterLeftPos;
                        }
                    }
                }
            }
        }
        // The info is passed on so SetupUIForSelectedCharacter does not look it up and deserialize
        // it again.
        SOLRALIOCharacterInfo pageCharacterInfo = this.GetCharacterInfo();
        this.characterSelectScript.SetSelectedCharacterInfo(pageCharacterInfo);
        this.SetupUIForSelectedCharacter(obj, force, gameObject, characterID, pageCharacterInfo);
    }

    /// <summary>
    /// Re-applies the play, locked and lock-widget state for the current CharacterID. It does not
    /// move characters or change icons, bars or the store button.
    /// </summary>
    public virtual void fixTheButtons()
    {
        SOLRALIOCharacterInfo characterInfo;
        GameObject gameObject = null;
        // There is no range check here, so CharacterID must be a valid index. Slot 0 yields a null
        // object, and the block below is then skipped.
        gameObject = this.allCharacters[this.CharacterID];
        this.selectedChar = gameObject;
        if (NewNotificationsManager.Instance != null)
        {
            NewNotificationsManager.Instance.alertNotificationsToStateChange();
        }
        characterInfo = this.GetCharacterInfo();
        if (gameObject != null)
        {
            if (characterInfo != null)
            {
                this.isLocked = characterInfo.IsLocked();
                this.characterSelectUI.playButton.SetActive(!this.isLocked);
                this.characterSelectUI.lockedButton.SetActive(this.isLocked);
                if (this.lockedLabel != null)
                {
                    this.lockedLabel.enabled = false;
                }
                if (this.lockedLabelBackground != null)
                {
                    this.lockedLabelBackground.enabled = false;
                }
                if (this.lockedCoin != null)
                {
                    this.lockedCoin.enabled = characterInfo.IsLocked();
                }
            }
            else
            {
                Debug.Log("DUde is locked");
                this.characterSelectUI.playButton.SetActive(false);
                this.characterSelectUI.lockedButton.SetActive(true);
                this.isLocked = true;
                if (this.lockedLabel != null)
                {
                    this.lockedLabel.enabled = false;
                }
                if (this.lockedLabelBackground != null)
                {
                    this.lockedLabelBackground.enabled = false;
                }
                if (this.lockedCoin != null)
                {
                    this.lockedCoin.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// flag is the new shown state and wasLocked holds the old one.
    /// </summary>
    public virtual void ShowLockIcon(bool flag)
    {
        // Activated first so Play can run on it. Hiding an icon that was not shown just
        // deactivates it again, while hiding a shown icon fades it out and leaves it active.
        this.lockedIcon.gameObject.SetActive(true);
        if (!flag)
        {
            if (!this.wasLocked)
            {
                this.lockedIcon.gameObject.SetActive(false);
            }
            else
            {
                this.lockedIcon.Play("fade_out_sprite_50");
            }
        }
        else
        {
            this.lockedIcon.Play("fade_in_sprite_50");
        }
        this.wasLocked = flag;
        this.doneDisplayingLock = true;
    }

    /// <summary>
    /// Stops and restarts the intro animation on the play, locked and store buttons, then fades in
    /// their labels. All of this runs on the call itself, because the method returns an empty
    /// enumerator instead of yielding.
    /// </summary>
    public virtual IEnumerator HandlePlayStoreButtons()
    {
        Animation animation = null;
        Animation animation2 = null;
        Animation animation3 = null;
        animation = (Animation)this.characterSelectUI.playButton.GetComponentInChildren(typeof(Animation));
        if (animation != null)
        {
            animation.Stop();
        }
        animation2 = (Animation)this.characterSelectUI.lockedButton.GetComponentInChildren(typeof(Animation));
        if (animation2 != null)
        {
            animation2.Stop();
        }
        animation3 = (Animation)this.characterSelectUI.storeButton.GetComponentInChildren(typeof(Animation));
        if (animation3 != null)
        {
            animation3.Stop();
        }
        if (animation != null)
        {
            animation.Play("button_cut_intro");
        }
        if (animation2 != null)
        {
            animation2.Play("button_cut_intro");
        }
        if (animation3 != null)
        {
            animation3.Play("button_cut_intro");
        }
        this.characterSelectUI.playButtonLableAnim.Play("fade_in_sprite");
        this.characterSelectUI.storeButtonLableAnim.Play("fade_in_sprite");
        this.characterSelectUI.unlockButtonLabelAnim.Play("fade_in_sprite");
        return UnityRuntimeServices.EmptyEnumerator;
    }

    public virtual void SetCharacterIcon(string characterName)
    {
        // Started by name, which StartCoroutine allows for a method returning IEnumerator.
        this.StartCoroutine("HandlePlayStoreButtons");
        // This helper and the two below each hide the element chosen last time. They then find the
        // entry whose name equals the character object's name and show its element.
        if (!RuntimeServices.EqualityOperator(this.currentPlayIcon, null))
        {
            if (this.currentPlayIcon.element != null)
            {
                this.currentPlayIcon.element.SetActive(false);
            }
        }
        this.currentPlayIcon = this.characterPlayIcons.Find((CharacterUIElement searchElement) =>
        {
            return searchElement.name == characterName;
        });
        if (this.currentPlayIcon.element != null)
        {
            this.currentPlayIcon.element.SetActive(true);
        }
        if (!RuntimeServices.EqualityOperator(this.currentUnlockIcon, null))
        {
            if (this.currentUnlockIcon.element != null)
            {
                this.currentUnlockIcon.element.SetActive(false);
            }
        }
        this.currentUnlockIcon = this.characterUnlockIcons.Find((CharacterUIElement searchElement) =>
        {
            return searchElement.name == characterName;
        });
        if (this.currentUnlockIcon.element != null)
        {
            this.currentUnlockIcon.element.SetActive(true);
        }
        this.characterSelectUI.unlockIconRootAnim.Play();
        this.characterSelectUI.playIconRootAnim.Play();
    }

    public virtual void SetCharacterBar(string characterName, SOLRALIOUpgradeStoreCharacterMask characterMask)
    {
        if (!RuntimeServices.EqualityOperator(this.currentCharacterBar, null))
        {
            if (this.currentCharacterBar.element != null)
            {
                this.currentCharacterBar.element.SetActive(false);
            }
        }
        this.currentCharacterBar = this.characterBars.Find((CharacterUIElement searchElement) =>
        {
            return searchElement.name == characterName;
        });
        if (this.currentCharacterBar.element != null)
        {
            this.currentCharacterBar.element.SetActive(true);
        }
        // The shown bar is handed to CharacterSelectUI, and its CharacterBar is set to the level
        // for the given character mask.
        this.characterSelectUI.currentCharacterBar = this.currentCharacterBar.element;
        this.characterSelectUI.currentCharacterBar.GetComponent<CharacterBar>().SetLevel(characterMask);
    }

    public virtual void SetCharacterWeapon(string characterName)
    {
        if (!RuntimeServices.EqualityOperator(this.currentWeapon, null))
        {
            if (this.currentWeapon.element != null)
            {
                this.currentWeapon.element.SetActive(false);
            }
        }
        this.currentWeapon = this.characterWeapons.Find((CharacterUIElement searchElement) =>
        {
            return searchElement.name == characterName;
        });
        if (this.currentWeapon.element != null)
        {
            this.currentWeapon.element.SetActive(true);
        }
    }

    /// <summary>
    /// Overload without preloaded info; the full version fetches and deserializes the info when
    /// needed.
    /// </summary>
    public virtual void SetupUIForSelectedCharacter(GameObject obj, bool force, GameObject prevObj, int prevID)
    {
        this.SetupUIForSelectedCharacter(obj, force, prevObj, prevID, null);
    }

    /// <summary>
    /// Rebuilds the screen for obj: icons, bar, weapon, lock state, store button, inventory button,
    /// select label and analytics name. With force it also snaps obj and prevObj to their targets.
    /// A null obj only clears the lock widgets.
    /// </summary>
    public virtual void SetupUIForSelectedCharacter(GameObject obj, bool force, GameObject prevObj, int prevID, SOLRALIOCharacterInfo charinfo)
    {
        Color mEffectColor;
        this.selectedChar = obj;
        if (NewNotificationsManager.Instance != null)
        {
            NewNotificationsManager.Instance.alertNotificationsToStateChange();
        }
        if (obj != null)
        {
            // Info is fetched by CharacterID here, so callers must have set CharacterID to obj's
            // slot first.
            if (charinfo == null)
            {
                charinfo = this.GetCharacterInfo();
                charinfo.Deserialize();
            }
            this.SetCharacterIcon(obj.name);
            this.SetCharacterBar(obj.name, charinfo.characterMask);
            // Casey's weapon element name depends on the equipped skin. An object named "Casey"
            // with WEAPONSKIN_CASEY1 uses "CaseyHockeyStick"; otherwise it uses "CaseyBats".
            if (charinfo.characterMask != SOLRALIOUpgradeStoreCharacterMask.Casey)
            {
                this.SetCharacterWeapon(obj.name);
            }
            else
            {
                if (charinfo.IsItemEquipped("WEAPONSKIN_CASEY1"))
                {
                    this.SetCharacterWeapon(RuntimeServices.op_Addition(obj.name, "HockeyStick"));
                }
                else
                {
                    this.SetCharacterWeapon(RuntimeServices.op_Addition(obj.name, "Bats"));
                }
            }
            if (charinfo != null)
            {
                this.isLocked = charinfo.IsLocked();
                this.characterSelectUI.playButton.SetActive(!this.isLocked);
                this.characterSelectUI.lockedButton.SetActive(this.isLocked);
                // The icon fades in for locked characters; for unlocked ones it fades out if it
                // was shown.
                this.ShowLockIcon(this.isLocked);
                if (this.lockedLabel != null)
                {
                    this.lockedLabel.enabled = false;
                }
                if (this.lockedLabelBackground != null)
                {
                    this.lockedLabelBackground.enabled = false;
                }
                if (this.lockedCoin != null)
                {
                    this.lockedCoin.enabled = charinfo.IsLocked();
                }
                int num = 0;
                // Locked characters get a grayed store button: each element's saturation goes to 1
                // and the label effect color is remapped. Unlocked ones get saturation 0 and the
                // color saved in Setup.
                UIWidget[] uIWidgetArray = this.characterSelectUI.storeButtonElements;
                for (int i = (int)uIWidgetArray.Length; num < i; num++)
                {
                    if (this.isLocked)
                    {
                        uIWidgetArray[num].saturation = 1f;
                        mEffectColor = this.characterSelectUI.storeButtonLabel.mEffectColor;
                        // Color is a struct, so mEffectColor keeps the old channels. r becomes the
                        // largest of them and g and b take the old r. This runs once per element,
                        // so it compounds: (0.2, 0.5, 0.9) becomes (0.9, 0.2, 0.2), then (0.9,
                        // 0.9, 0.9).
                        this.characterSelectUI.storeButtonLabel.mEffectColor.r = Mathf.Max(mEffectColor.r, Mathf.Max(mEffectColor.b, mEffectColor.g));
                        this.characterSelectUI.storeButtonLabel.mEffectColor.g = mEffectColor.r;
                        this.characterSelectUI.storeButtonLabel.mEffectColor.b = mEffectColor.r;
                    }
                    if (!this.isLocked)
                    {
                        uIWidgetArray[num].saturation = 0f;
                        this.characterSelectUI.storeButtonLabel.mEffectColor = this.storeBtnColor;
                    }
                }
                this.characterSelectUI.storeButton.isEnabled = !this.isLocked;
            }
            else
            {
                // Reached when the slot has no info; the character shows as locked with the store
                // button grayed.
                Debug.Log("DUde is locked");
                this.characterSelectUI.playButton.SetActive(false);
                this.characterSelectUI.lockedButton.SetActive(true);
                this.isLocked = true;
                if (this.lockedLabel != null)
                {
                    this.lockedLabel.enabled = false;
                }
                if (this.lockedLabelBackground != null)
                {
                    this.lockedLabelBackground.enabled = false;
                }
                if (this.lockedCoin != null)
                {
                    this.lockedCoin.enabled = true;
                }
                int num1 = 0;
                UIWidget[] uIWidgetArray1 = this.characterSelectUI.storeButtonElements;
                for (int j = (int)uIWidgetArray1.Length; num1 < j; num1++)
                {
                    uIWidgetArray1[num1].saturation = 1f;
                    mEffectColor = this.characterSelectUI.storeButtonLabel.mEffectColor;
                    this.characterSelectUI.storeButtonLabel.mEffectColor.r = Mathf.Max(mEffectColor.r, Mathf.Max(mEffectColor.b, mEffectColor.g));
                    this.characterSelectUI.storeButtonLabel.mEffectColor.g = mEffectColor.r;
                    this.characterSelectUI.storeButtonLabel.mEffectColor.b = mEffectColor.r;
                }
            }
        }
        else
        {
            // No character is shown, so it counts as unlocked and the lock widgets are hidden.
            this.isLocked = false;
            if (this.lockedLabel != null)
            {
                this.lockedLabel.enabled = false;
            }
            if (this.lockedLabelBackground != null)
            {
                this.lockedLabelBackground.enabled = false;
            }
            if (this.lockedCoin != null)
            {
                this.lockedCoin.enabled = false;
            }
        }
        // A coming_soon character hides the inventory button and shows the coming-soon text, even
        // when unlocked.
        bool flag = false;
        if (charinfo != null)
        {
            flag = charinfo.coming_soon;
        }
        this.ShowInventoryButton((this.isLocked || flag ? false : true));
        if (this.selectButtonLabel != null)
        {
            if (flag)
            {
                this.selectButtonLabel.text = LORNETIALocalization.Get("!!COMING_SOON");
            }
            else
            {
                if (this.isLocked)
                {
                    // Locked characters show their unlock price on the select button.
                    this.selectButtonLabel.text = charinfo.unlockPrice.ToString();
                }
                else
                {
                    this.selectButtonLabel.text = this.playString;
                }
            }
        }
        Analytics instance = Analytics.GetInstance();
        if ((instance == null ? false : obj != null))
        {
            Analytics.TurtleName = obj.name;
            // The analytics name is normalised so both spellings report as "Dogpound".
            if (Analytics.TurtleName == "DogPound")
            {
                Analytics.TurtleName = "Dogpound";
            }
        }
        // With force the slide is skipped: both objects jump to their current targets. The new one
        // goes to characterSelectedPos and the old one to the side chosen in SetCharacter.
        if ((force ? !RuntimeServices.EqualityOperator(this.destPositions, null) : false))
        {
            if ((obj != null ? this.CharacterID >= 0 : false))
            {
                if (this.CharacterID < (int)this.destPositions.Length)
                {
                    obj.transform.localPosition = this.destPositions[this.CharacterID];
                }
            }
            if ((prevObj != null ? prevID >= 0 : false))
            {
                if (prevID < (int)this.destPositions.Length)
                {
                    prevObj.transform.localPosition = this.destPositions[prevID];
                }
            }
        }
    }

    public virtual void FixedUpdate()
    {
        // Each fixed step moves an object 8% of its remaining distance, so motion eases out: going
        // from x 10 toward 0 it passes 9.2, then 8.464, and so on.
        float single = 0.08f;
        float single1 = 0.001f;
        for (int i = 0; i < (int)this.allCharacters.Length; i++)
        {
            GameObject gameObject = this.allCharacters[i];
            if (gameObject != null)
            {
                Vector3 vector = this.destPositions[i] - gameObject.transform.localPosition;
                // Once every axis is within 0.001, the target is overwritten with the current
                // position so the object stops moving. Only z uses ≥ in this test.
                if (!(Mathf.Abs(vector.x) > single1) && !(Mathf.Abs(vector.y) > single1) && !(Mathf.Abs(vector.z) >= single1))
                {
                    this.destPositions[i] = gameObject.transform.localPosition;
                }
                else
                {
                    gameObject.transform.localPosition = gameObject.transform.localPosition + (vector * single);
                }
            }
        }
    }

    public virtual GameObject GetCharacterObject()
    {
        GameObject gameObject;
        // Out-of-range IDs give null rather than an exception; slot 0 also gives null.
        if ((this.CharacterID < 0 ? true : this.CharacterID >= (int)this.allCharacters.Length))
        {
            gameObject = null;
        }
        else
        {
            gameObject = this.allCharacters[this.CharacterID];
        }
        return gameObject;
    }

    public virtual SOLRALIOCharacterInfo GetCharacterInfo()
    {
        SOLRALIOCharacterInfo solraLioCharacterInfo;
        if ((this.CharacterID < 0 ? true : this.CharacterID >= (int)this.characterInfoList.Length))
        {
            solraLioCharacterInfo = null;
        }
        else
        {
            solraLioCharacterInfo = this.characterInfoList[this.CharacterID];
        }
        return solraLioCharacterInfo;
    }

    public virtual void CharacterSelected()
    {
        // Saves the shown slot; Start and OnEnable read it back on the next visit.
        SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterSelection", this.CharacterID);
    }

    public virtual void ShowInventoryButton(bool show)
    {
        if (this.inventoryButton != null)
        {
            // Activated first so GetComponentsInChildren, which skips inactive objects, finds the
            // children.
            this.inventoryButton.gameObject.SetActive(true);
            Component[] componentsInChildren = this.inventoryButton.gameObject.GetComponentsInChildren(typeof(Behaviour));
            if (!RuntimeServices.EqualityOperator(componentsInChildren, null))
            {
                int i = 0;
                Component[] componentArray = componentsInChildren;
                for (int j = (int)componentArray.Length; i < j; i++)
                {
                    Behaviour behaviour = componentArray[i] as Behaviour;
                    // Each matching child component is enabled or disabled to match show before
                    // the whole object is set active or inactive.
                    if ((behaviour as UISprite != null ? true : (object)behaviour as Collider != null ? true : behaviour as UILabel != null))
                    {
                        behaviour.enabled = show;
                    }
                }
            }
            NGUITools.SetActive(this.inventoryButton.gameObject, show);
        }
    }
}
