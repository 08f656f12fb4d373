/*
 * Draws a debug cheat menu with Unity's immediate-mode GUI, but only while the static
 * showCheatMenu is true and disableAllCheats is false; even then only a master toggle shows until
 * cheatsActive is turned on. The controls depend on the loaded scene. In "EndlessRunner" they
 * drive gameplay: the boss flag, level transitions, the speed meter, a repeating drone spawn and
 * scripted damage. In any other scene they edit saved currencies, gadget, weapon and enhancement
 * levels, character experience and prefs. The inventory and upgrade methods first call
 * SetScriptVars, which looks up the character-select objects and sets scriptVarsGood; they do
 * nothing when that lookup fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class CheatMenuScript : MonoBehaviour
{
		/// <summary>
		/// scriptVarsGood starts true, but SetScriptVars overwrites it on each call, so this value
		/// only matters before the first call.
		/// </summary>
		public CheatMenuScript ()
		{
				this.scriptVarsGood = true;
		}

		[NonSerialized]
		public static CheatMenuScript Instance;
		/// <summary>
		/// Master switch, flipped by the header button or SetCheatActive; while false, OnGUI draws
		/// only the header.
		/// </summary>
		private bool cheatsActive;
		/// <summary>
		/// This flag and the three after it are only flipped by their toggle methods and returned
		/// by the matching *Active getters; nothing in this class acts on them.
		/// </summary>
		private bool noDeath;
		private bool easyTurtleTime;
		private bool superEnergyOrbs;
		private bool superEasyBoss;
		/// <summary>
		/// Must be true for OnGUI to draw anything at all.
		/// </summary>
		[NonSerialized]
		public static bool showCheatMenu;
		/// <summary>
		/// LaserTime only starts the repeating drone spawn while this is false.
		/// </summary>
		public bool isInLaserTime;
		/// <summary>
		/// This field and the next three are filled by LaserTime and read by HandleLaserTime, so
		/// HandleLaserTime needs LaserTime to have run first.
		/// </summary>
		private UpgradeManager upgrade_manager;
		private GameObject playerObject;
		private PlayerDataFunctions playerScript;
		private PlayerController playerEngine;
		/// <summary>
		/// Result of the last SetScriptVars lookup; each inventory and upgrade method returns early
		/// when it is false.
		/// </summary>
		private bool scriptVarsGood;
		/// <summary>
		/// This field and the next three are cached by SetScriptVars from the "CharacterSelect" and
		/// "CharacterManager" objects.
		/// </summary>
		private GameObject CharacterSelect;
		private CharacterSelectScript character_script;
		private GameObject CharacterManager;
		private TurtleChange change_character_script;
		/// <summary>
		/// OnGUI returns at once while this is true, and it starts true, so the menu stays hidden
		/// until other code clears it.
		/// </summary>
		[NonSerialized]
		public static bool disableAllCheats = true;
		
		public virtual void Awake ()
		{
				// Instance is set in Awake, before Start runs the duplicate check. A duplicate that
				// arrives while the kept copy lives leaves Instance on the kept copy.
				if (Instance == null)
						Instance = this;
		}
		
		public virtual void Start ()
		{
				// FindObjectsOfType counts the active loaded instances of this component, this one
				// included. A second copy, for example one brought in when a scene reloads,
				// destroys its own GameObject. A sole copy is marked to persist across scene
				// loads.
				Component[] components = (Component[])UnityEngine.Object.FindObjectsOfType (GetType ());
				if (components.Length > 1) {
						UnityEngine.Object.Destroy (gameObject);
				} else {
						UnityEngine.Object.DontDestroyOnLoad (this);
				}
				
		}
		
		public virtual void OnGUI ()
		{
				// Unity can call OnGUI several times per frame for layout and repaint, but
				// GUI.Button returns true only on the click event, so each action runs once per
				// click.
				if (!showCheatMenu || disableAllCheats) {
						return;
				}
				
				// Layout is relative to the screen: three columns at 15%, 40% and 65% of the
				// width, buttons 17% by 9%, and rows 1.1 button heights apart. On a 1280x720
				// screen the buttons are 217.6x64.8 and the spacing is 71.28. Rows fall at y=10,
				// then (int)(10+71.28)=81, then (int)(81+71.28)=152, with the fraction dropped at
				// each step.
				float btnWidth = (float)Screen.width * 0.17f;
				float btnHeight = (float)Screen.height * 0.09f;
				float leftX = (float)Screen.width * 0.15f;
				int currY = 10;
				int topY = currY;
				float midX = (float)Screen.width * .4f;
				float rightX = (float)Screen.width * .65f;
				float verticalPadding = btnHeight * 1.1f;
				// The title label and the toggle button share the same rectangle, so they are
				// drawn on top of each other.
				GUI.Label (new Rect (leftX, currY, btnWidth, btnHeight), "CHEAT MENU");
				string cheatHeader = string.Empty;
				// The header names the state a click would produce: "OFF" while cheats are on,
				// "ON" while they are off.
				if (this.cheatsActive) {
						cheatHeader = "Cheat Menu OFF";
				} else {
						cheatHeader = "Cheat Menu ON";
				}

				if (GUI.Button (new Rect (leftX, currY, btnWidth, btnHeight), cheatHeader)) {
						this.cheatsActive = !this.cheatsActive;
				}
				
				// Runs after the toggle, so a click that turns cheats off hides the rest of the
				// menu in that same event.
				if (!this.cheatsActive) {
						return;
				}
				
				// The scene name picks between the gameplay controls and the save-data controls.
				if (Application.loadedLevelName == "EndlessRunner") {
						currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (leftX, currY, btnWidth, btnHeight), "Load Boss")) {
								this.LoadBoss ();
						}
						currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (leftX, currY, btnWidth, btnHeight), "Load Level 2")) {
								this.LoadLevel (2);
						}
						currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (leftX, currY, btnWidth, btnHeight), "Load Level 3")) {
								this.LoadLevel (3);
						}
						currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (leftX, currY, btnWidth, btnHeight), "Force Turtle Time")) {
								float oldMeter;
								
								PlayerDataFunctions player = PlayerDataFunctions.GetPlayerScript ();
								
								if (player != null) {
										SpeedMeter meter = player.GetSpeedMeter ();
										
										if (meter != null) {
												bool keepAddingSpeed = true;
												
												// AddSpeed is called until meter_level reaches
												// max_meter, or reaches GetMaxCap when that cap is
												// nonzero (0 counts as no cap). The loop also stops
												// when a call leaves the level unchanged, so an
												// AddSpeed that does nothing cannot loop forever.
												// Example: level 2, max 5, cap 0 gives three calls,
												// unless one of them stalls.
												while (keepAddingSpeed && meter.meter_level < meter.max_meter && (meter.GetMaxCap () == 0 || meter.meter_level < meter.GetMaxCap ())) {
														
														oldMeter = (float)meter.meter_level;
														
														meter.AddSpeed ();
														
														keepAddingSpeed = meter.meter_level != oldMeter;
												}
										}
								}
						}
						
						// Each column restarts one row below the header at topY + verticalPadding,
						// so the three columns line up.
						currY = (int)((float)topY + verticalPadding);
						if (GUI.Button (new Rect (midX, currY, btnWidth, btnHeight), "Load Driving 1")) {
								this.LoadDrivingLevel (1);
						}
						
						currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (midX, currY, btnWidth, btnHeight), "Load Driving 2")) {
								this.LoadDrivingLevel (2);
						}
						
						currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (midX, currY, btnWidth, btnHeight), "Load Driving 3")) {
								this.LoadDrivingLevel (3);
						}

						currY = (int)((float)topY + verticalPadding);
						if (GUI.Button (new Rect (rightX, currY, btnWidth, btnHeight), "Load Driving Boss")) {
								this.LoadDrivingBossLevel ();
						}

						currY = (int)((float)currY + verticalPadding);
						

						if (GUI.Button (new Rect (rightX, currY, btnWidth, btnHeight), "LaserTime")) {
								this.LaserTime ();
						}

						currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (rightX, currY, btnWidth, btnHeight), "Hurt yourself and stop caring")) {
								SpeedMeter.GetInstance ().SummonKraangPodAndShutDown ();
						}

						currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (rightX, currY, btnWidth, btnHeight), "Kill Yourself")) {

								// Calls KillYourSelf on the speed meter, then
								// finishTurtleTime(true) on the van controller twice.
								SpeedMeter.GetInstance ().KillYourSelf ();
				VanController.Instance.finishTurtleTime (true);
				VanController.Instance.finishTurtleTime (true);
						}
				} else {
						currY = (int)((float)currY + verticalPadding);
						// RuntimeServices.op_Addition is the Boo runtime's dynamic "+", which
						// joins the text with the int here. The label shares its rectangle with
						// the button below it.
						GUI.Label (new Rect (leftX, currY, btnWidth, btnHeight), RuntimeServices.op_Addition ("Your Coins: ", SaveDataManager.Instance.GetSavedInt ("Coins")));
						if (GUI.Button (new Rect (leftX, currY, btnWidth, btnHeight), "Add 10000 Coins")) {
								this.AddCoins (10000);
						}
				
						currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (leftX, currY, btnWidth, btnHeight), "Add 10000 Mutagen")) {
								this.AddMutagen (10000);
						}
				
						currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (leftX, currY, btnWidth, btnHeight), "Give all Gadgets")) {
								// AllGadgets(5) fills every gadget slot with 5; "Clear Gadgets"
								// further down passes 0.
								this.AllGadgets (5);
						}
				
						currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (leftX, currY, btnWidth, btnHeight), "Unlock Characters")) {
								this.UnlockCharacters ();
						}
				
						currY = (int)((float)currY + verticalPadding);
						// The state label and the toggle button share one rectangle, and the
						// button text names the state a click would switch to; the Easy Turtle
						// Time and Easy Boss rows follow the same pattern.
						GUI.Label (new Rect (leftX, currY, btnWidth, btnHeight), RuntimeServices.op_Addition ("NoDeath is: ", this.noDeath));
						string noDeathLabel = null;
						if (this.noDeath) {
								noDeathLabel = "Turn No Death OFF";
						} else {
								noDeathLabel = "Turn No Death ON";
						}
						if (GUI.Button (new Rect (leftX, currY, btnWidth, btnHeight), noDeathLabel)) {
								this.NoDeath ();
						}
						
						currY = (int)((float)currY + verticalPadding);
						GUI.Label (new Rect (leftX, currY, btnWidth, btnHeight), RuntimeServices.op_Addition ("Easy Turtle Time is: ", this.easyTurtleTime));
						string easyTTLabel = null;
						if (this.easyTurtleTime) {
								easyTTLabel = "Turn Easy TT OFF";
						} else {
								easyTTLabel = "Turn Easy TT ON";
						}
						if (GUI.Button (new Rect (leftX, currY, btnWidth, btnHeight), easyTTLabel)) {
								this.EasyTurtleTime ();
						}
				
						currY = (int)((float)currY + verticalPadding);
						string superBossLabel = null;
						GUI.Label (new Rect (leftX, currY, btnWidth, btnHeight), RuntimeServices.op_Addition ("Easy Boss: ", this.superEasyBoss));
						if (this.superEasyBoss) {
								superBossLabel = "Easy Boss OFF";
						} else {
								superBossLabel = "Easy Boss ON";
						}
						if (GUI.Button (new Rect (leftX, currY, btnWidth, btnHeight), superBossLabel)) {
								this.SuperEasyBoss ();
						}
						
						currY = (int)((float)currY + verticalPadding);
						// The pizza count is read from SaveDataManager on every OnGUI call, so it
						// reflects AddPizza and ClearPizza at once.
						GUI.Label (new Rect (leftX, currY, btnWidth, btnHeight), RuntimeServices.op_Addition ("Your Pizza: ", SaveDataManager.Instance.GetSavedInt ("Pizza")));
						if (GUI.Button (new Rect (leftX, currY, btnWidth, btnHeight), "Add 20 Pizza")) {
								this.AddPizza (20);
						}
						// The middle column holds the clear and max actions for saved progress.
						currY = (int)((float)topY + verticalPadding);
						if (GUI.Button (new Rect (midX, currY, btnWidth, btnHeight), "Clear Coins")) {
								this.ClearCoins ();
						}
						
				        currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (midX, currY, btnWidth, btnHeight), "Clear Pizza")) {
								this.ClearPizza ();
						}
				
						currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (midX, currY, btnWidth, btnHeight), "Clear Gadgets")) {
								this.AllGadgets (0);
						}
				
						currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (midX, currY, btnWidth, btnHeight), "Clear Inventory")) {
								ClearInventory ();
						}
				
						currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (midX, currY, btnWidth, btnHeight), "Max Weapons")) {
								this.MaxWeapons (3);
						}
				
						currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (midX, currY, btnWidth, btnHeight), "All Enhancements")) {
								this.AllEnhancements (5);
						}
				
						// The right column reuses MaxWeapons and AllEnhancements with level 0 to
						// clear.
						currY = (int)((float)topY + verticalPadding);
						if (GUI.Button (new Rect (rightX, currY, btnWidth, btnHeight), "Clear Weapons")) {
								this.MaxWeapons (0);
						}
				
						currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (rightX, currY, btnWidth, btnHeight), "Clear Enhancements")) {
								this.AllEnhancements (0);
						}
				
						currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (rightX, currY, btnWidth, btnHeight), "Clear Achievements")) {
								SOLRALIOAchievements temp = SOLRALIOAchievements.GetInstance ();
								if (temp != null) {
										temp.ResetAllAchievements ();
								}
						}

						currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (rightX, currY, btnWidth, btnHeight), "Add EXP")) {
								// Walks every value of the character mask enum and keys experience
								// by its ToString name. An existing entry below the XP for
								// MaxLevel gains 201; the check comes before the add, so 900 with
								// a threshold of 1000 becomes 1101. A missing entry is created at
								// 101.
								foreach (SOLRALIOUpgradeStoreCharacterMask character in Enum.GetValues(typeof(SOLRALIOUpgradeStoreCharacterMask))) {
										if (AccountManager.Instance().CharacterExperience.ContainsKey(character.ToString())) {
												int xp = AccountManager.Instance().CharacterExperience[(character.ToString())];
												if(xp < AccountManager.Instance().GetXpForLevel(AccountManager.Instance().MaxLevel)){
														AccountManager.Instance().CharacterExperience[(character.ToString())] += 201;
												}
										} else {
												AccountManager.Instance().CharacterExperience[(character.ToString())] = 101;
										}
								}
						}
						
						currY = (int)((float)currY + verticalPadding);
						
						if (GUI.Button (new Rect (rightX, currY, btnWidth, btnHeight), "Show GameCircle Achievements")) {
								AGSClient.ShowGameCircleOverlay ();
						}
						
						currY = (int)((float)currY + verticalPadding);
						if (GUI.Button (new Rect (midX, currY, btnWidth, btnHeight), "Clear PlayerPrefs")) {
								// DeleteAll removes every PlayerPrefs key for the app.
								UnityEngine.PlayerPrefs.DeleteAll ();
						}
				}
		}
		
		public virtual void LaserTime ()
		{
				// Caches the player object, its PlayerDataFunctions and PlayerController, and the
				// controller's upgrade manager. It then schedules HandleLaserTime to run at once
				// and every 10 seconds after that.
				if (!this.isInLaserTime) {
						this.playerObject = PlayerDataFunctions.GetPlayerObject ();
						this.playerScript = (PlayerDataFunctions)this.playerObject.GetComponent (typeof(PlayerDataFunctions));
						this.playerEngine = (PlayerController)this.playerObject.GetComponent (typeof(PlayerController));
						this.upgrade_manager = this.playerEngine.GetUpgradeManager ();
						this.InvokeRepeating ("HandleLaserTime", (float)0, (float)10);
				}
		}
		
		public virtual void HandleLaserTime ()
		{
				// The resource path is "Prefabs/", then "_hirez/" or "_lowrez/" depending on
				// RezPicker.IsLowRez, then the first entry of gadget_objects. The instance is
				// spawned at the world origin, given drone level 1, and Cheer(false) is called on
				// the player.
				string gadget_name = RuntimeServices.op_Addition (RuntimeServices.op_Addition ("Prefabs/", !RezPicker.IsLowRez ? "_hirez/" : "_lowrez/"), this.upgrade_manager.gadget_objects [0]);
				this.playerScript.gadget_object = ObjectRecycler.Instantiate (Resources.Load (gadget_name) as GameObject, Vector3.zero, Quaternion.identity);
				((DroneManager)this.playerScript.gadget_object.GetComponent (typeof(DroneManager))).SetLevel (1);
				this.playerScript.Cheer (false);
		}
		
		public virtual void AddCoins (int num)
		{
				// Adds to AccountManager's Coins, then refreshes the on-screen coin label.
				AccountManager.Instance ().Coins = AccountManager.Instance ().Coins + num;
				this.updateCoinLabel ();
		}
		
		public virtual void AddMutagen (int num)
		{
				// Adds to AccountManager's Ooze; the label refresh after it writes the saved
				// "Coins" value, not the mutagen total.
				AccountManager.Instance ().Ooze = AccountManager.Instance ().Ooze + num;
				this.updateCoinLabel ();
		}
		
		public virtual void AllGadgets (int num)
		{
				// Returns before touching anything if the character-select or character-manager
				// objects cannot be found.
				this.SetScriptVars ();
				if (!this.scriptVarsGood) {
						return;
				}
				// Gadget slots 0 to 5 on the select screen are set first, then the stack counts of
				// the six named gadgets on the current character's info are set to the same value.
				this.character_script.gadget_inventory [0] = num;
				this.character_script.gadget_inventory [1] = num;
				this.character_script.gadget_inventory [2] = num;
				this.character_script.gadget_inventory [3] = num;
				this.character_script.gadget_inventory [4] = num;
				this.character_script.gadget_inventory [5] = num;
				this.change_character_script.GetCharacterInfo ().SetStackCount ("GADGET_LASER", num);
				this.change_character_script.GetCharacterInfo ().SetStackCount ("GADGET_SHIELD", num);
				this.change_character_script.GetCharacterInfo ().SetStackCount ("GADGET_PIZZACATCHER", num);
				this.change_character_script.GetCharacterInfo ().SetStackCount ("GADGET_HEADSTART", num);
				this.change_character_script.GetCharacterInfo ().SetStackCount ("GADGET_COINMULTIPLIER", num);
				this.change_character_script.GetCharacterInfo ().SetStackCount ("GADGET_TURTLESAVER", num);
		}
		
		public virtual void UpgradeAllGadgets (int level)
		{
				// Sets the upgrade level of the same six named gadgets used by AllGadgets, on the
				// character returned by TurtleChange.GetCharacterInfo.
				this.SetScriptVars ();
				if (!this.scriptVarsGood) {
						return;
				}
				this.change_character_script.GetCharacterInfo ().SetUpgradeLevelForItem ("GADGET_LASER", level);
				this.change_character_script.GetCharacterInfo ().SetUpgradeLevelForItem ("GADGET_SHIELD", level);
				this.change_character_script.GetCharacterInfo ().SetUpgradeLevelForItem ("GADGET_PIZZACATCHER", level);
				this.change_character_script.GetCharacterInfo ().SetUpgradeLevelForItem ("GADGET_HEADSTART", level);
				this.change_character_script.GetCharacterInfo ().SetUpgradeLevelForItem ("GADGET_COINMULTIPLIER", level);
				this.change_character_script.GetCharacterInfo ().SetUpgradeLevelForItem ("GADGET_TURTLESAVER", level);
		}
		
		public virtual void UnlockCharacters ()
		{
		}
		
		public virtual void NoDeath ()
		{
				this.noDeath = !this.noDeath;
		}
		
		public virtual void EasyTurtleTime ()
		{
				this.easyTurtleTime = !this.easyTurtleTime;
				Debug.Log (" Easy Turtle Time ");
		}
		
		public virtual void SuperEnergyOrbs ()
		{
				this.superEnergyOrbs = !this.superEnergyOrbs;
				Debug.Log (" Super Energy Orbs ");
		}
		
		public virtual void SuperEasyBoss ()
		{
				this.superEasyBoss = !this.superEasyBoss;
				Debug.Log (" Super Easy Boss");
		}
		
		public virtual void AddPizza (int num)
		{
				// Reads the saved "Pizza" int, adds num, and writes the sum back.
				SaveDataManager.Instance.SetSavedInt ("Pizza", (SaveDataManager.Instance.GetSavedInt ("Pizza") + num));
		}
		
		public virtual void ClearPizza ()
		{
				// Overwrites the saved "Pizza" count with 0.
				SaveDataManager.Instance.SetSavedInt ("Pizza", 0);
		}

		public virtual void ClearCoins ()
		{
				// Sets AccountManager's Coins to 0, then refreshes the label.
				AccountManager.Instance ().Coins = 0;
				this.updateCoinLabel ();
		}

		public virtual void updateCoinLabel ()
		{
				string pathToCoinObject = null;
				// GameObject converts to bool through Unity's operator, which is false for null.
				// If "Game_Scene_Root" exists the in-game "Gold_Display" label is used; otherwise
				// the menu label path is used.
				if (ObjectRecycler.GOFind ("Game_Scene_Root")) {
						pathToCoinObject = "Gold_Display";
				} else {
						pathToCoinObject = "Label - Coins/UILabel";
				}
				GameObject gameObject = ObjectRecycler.GOFind (pathToCoinObject);
				// Returns quietly when the label object or its UILabel is missing. Otherwise the
				// label shows the saved "Coins" int as text.
				if (gameObject != null) {
						UILabel component = (UILabel) gameObject.GetComponent (typeof(UILabel));
						if (component) {
								component.text = RuntimeServices.op_Addition (string.Empty, SaveDataManager.Instance.GetSavedInt ("Coins"));
						} else {
								return;
						}
				} else {
						return;
				}
		}
		
		/// <summary>
		/// Lets other code set the master switch without the header button.
		/// </summary>
		public virtual void SetCheatActive (bool flag)
		{
				this.cheatsActive = flag;
		}
		
		/// <summary>
		/// This getter and the three after it expose the toggle flags to other scripts; each
		/// returns the field as it stands.
		/// </summary>
		public virtual bool noDeathActive ()
		{
				return this.noDeath;
		}
		
		public virtual bool easyTurtleTimeActive ()
		{
				return this.easyTurtleTime;
		}
		
		public virtual bool superEnergyOrbsActive ()
		{
				return this.superEnergyOrbs;
		}
		
		public virtual bool superEasyBossActive ()
		{
				return this.superEasyBoss;
		}
		
		/// <summary>
		/// Resets the inventory on every loaded SOLRALIOCharacterInfo. It then zeroes the
		/// first-time-selection flag, so the first-selection flow runs again.
		/// </summary>
		public virtual void ClearInventory ()
		{
				// FindObjectsOfType returns only active loaded objects, so inactive character
				// infos keep their inventory.
				Component[] componentArray = (SOLRALIOCharacterInfo[])UnityEngine.Object.FindObjectsOfType (typeof(SOLRALIOCharacterInfo));
				if (!RuntimeServices.EqualityOperator (componentArray, null)) {
						SOLRALIOCharacterInfo character;
						int index = 0;
						Component[] components = componentArray;
						for (int length = components.Length; index < length; index++) {
								character = components [index] as SOLRALIOCharacterInfo;
								if (character != null) {
										character.ResetInventory ();
								}
						}
				}
				SaveDataManager.Instance.SetSavedInt ("SOLRALIOCharacterSelectedForFirstTime", 0);
		}
		
		public virtual void MaxWeapons (int level)
		{
				this.SetScriptVars ();
				if (!this.scriptVarsGood) {
						return;
				}
				// Weapon levels 0 to 3 on the select screen are set first. Then each active
				// character info gets its own weapon's upgrade level, chosen by mask: Don BO, Mike
				// NUNCHAKU, Raph SAI, Leo KATANA. Other mask values are skipped. The menu passes 3
				// for Max Weapons and 0 for Clear Weapons.
				this.character_script.weapon_levels_list [0] = level;
				this.character_script.weapon_levels_list [1] = level;
				this.character_script.weapon_levels_list [2] = level;
				this.character_script.weapon_levels_list [3] = level;
				Component[] componentArray = (SOLRALIOCharacterInfo[])UnityEngine.Object.FindObjectsOfType (typeof(SOLRALIOCharacterInfo));
				if (!RuntimeServices.EqualityOperator (componentArray, null)) {
						SOLRALIOCharacterInfo character;
						SOLRALIOUpgradeStoreCharacterMask characterMask;
						int index = 0;
						Component[] components = componentArray;
						for (int length = components.Length; index < length; index++) {
								character = components [index] as SOLRALIOCharacterInfo;
								if (character != null) {
										characterMask = character.characterMask;
										if (characterMask == SOLRALIOUpgradeStoreCharacterMask.Don) {
												character.SetUpgradeLevelForItem ("WEAPON_BO", level);
										} else if (characterMask == SOLRALIOUpgradeStoreCharacterMask.Mike) {
												character.SetUpgradeLevelForItem ("WEAPON_NUNCHAKU", level);
										} else if (characterMask == SOLRALIOUpgradeStoreCharacterMask.Raph) {
												character.SetUpgradeLevelForItem ("WEAPON_SAI", level);
										} else if (characterMask == SOLRALIOUpgradeStoreCharacterMask.Leo) {
												character.SetUpgradeLevelForItem ("WEAPON_KATANA", level);
										}
								}
						}
				}
		}
		
		public virtual void AllEnhancements (int level)
		{
				this.SetScriptVars ();
				if (!this.scriptVarsGood) {
						return;
				}
				// After the four select-screen levels, each character's enhancement k (1 to 4) is
				// added when level >= k and removed otherwise. Example: level 2 adds items 1 and 2
				// and removes 3 and 4; level 5 adds all four; level 0 removes all four.
				this.character_script.player_levels_list [0] = level;
				this.character_script.player_levels_list [1] = level;
				this.character_script.player_levels_list [2] = level;
				this.character_script.player_levels_list [3] = level;
				Component[] componentArray = (SOLRALIOCharacterInfo[])UnityEngine.Object.FindObjectsOfType (typeof(SOLRALIOCharacterInfo));
				if (!RuntimeServices.EqualityOperator (componentArray, null)) {
						SOLRALIOCharacterInfo character;
						SOLRALIOUpgradeStoreCharacterMask characterMask;
						int index = 0;
						Component[] components = componentArray;
						for (int length = components.Length; index < length; index++) {
								character = components [index] as SOLRALIOCharacterInfo;
								if (character != null) {
										characterMask = character.characterMask;
										if (characterMask == SOLRALIOUpgradeStoreCharacterMask.Don) {
												if (level >= 1) {
														character.AddItemToInventory ("ENHANCEMENT_DON1");
												} else {
														character.RemoveItemFromInventory ("ENHANCEMENT_DON1");
												}
												if (level >= 2) {
														character.AddItemToInventory ("ENHANCEMENT_DON2");
												} else {
														character.RemoveItemFromInventory ("ENHANCEMENT_DON2");
												}
												if (level >= 3) {
														character.AddItemToInventory ("ENHANCEMENT_DON3");
												} else {
														character.RemoveItemFromInventory ("ENHANCEMENT_DON3");
												}
												if (level >= 4) {
														character.AddItemToInventory ("ENHANCEMENT_DON4");
												} else {
														character.RemoveItemFromInventory ("ENHANCEMENT_DON4");
												}
										} else if (characterMask == SOLRALIOUpgradeStoreCharacterMask.Mike) {
												if (level >= 1) {
														character.AddItemToInventory ("ENHANCEMENT_MIKE1");
												} else {
														character.RemoveItemFromInventory ("ENHANCEMENT_MIKE1");
												}
												if (level >= 2) {
														character.AddItemToInventory ("ENHANCEMENT_MIKE2");
												} else {
														character.RemoveItemFromInventory ("ENHANCEMENT_MIKE2");
												}
												if (level >= 3) {
														character.AddItemToInventory ("ENHANCEMENT_MIKE3");
												} else {
														character.RemoveItemFromInventory ("ENHANCEMENT_MIKE3");
												}
												if (level >= 4) {
														character.AddItemToInventory ("ENHANCEMENT_MIKE4");
												} else {
														character.RemoveItemFromInventory ("ENHANCEMENT_MIKE4");
												}
										} else if (characterMask == SOLRALIOUpgradeStoreCharacterMask.Raph) {
												if (level >= 1) {
														character.AddItemToInventory ("ENHANCEMENT_RAPH1");
												} else {
														character.RemoveItemFromInventory ("ENHANCEMENT_RAPH1");
												}
												if (level >= 2) {
														character.AddItemToInventory ("ENHANCEMENT_RAPH2");
												} else {
														character.RemoveItemFromInventory ("ENHANCEMENT_RAPH2");
												}
												if (level >= 3) {
														character.AddItemToInventory ("ENHANCEMENT_RAPH3");
												} else {
														character.RemoveItemFromInventory ("ENHANCEMENT_RAPH3");
												}
												if (level >= 4) {
														character.AddItemToInventory ("ENHANCEMENT_RAPH4");
												} else {
														character.RemoveItemFromInventory ("ENHANCEMENT_RAPH4");
												}
										} else if (characterMask == SOLRALIOUpgradeStoreCharacterMask.Leo) {
												if (level >= 1) {
														character.AddItemToInventory ("ENHANCEMENT_LEO1");
												} else {
														character.RemoveItemFromInventory ("ENHANCEMENT_LEO1");
												}
												if (level >= 2) {
														character.AddItemToInventory ("ENHANCEMENT_LEO2");
												} else {
														character.RemoveItemFromInventory ("ENHANCEMENT_LEO2");
												}
												if (level >= 3) {
														character.AddItemToInventory ("ENHANCEMENT_LEO3");
												} else {
														character.RemoveItemFromInventory ("ENHANCEMENT_LEO3");
												}
												if (level >= 4) {
														character.AddItemToInventory ("ENHANCEMENT_LEO4");
												} else {
														character.RemoveItemFromInventory ("ENHANCEMENT_LEO4");
												}
										}
								}
						}
				}
		}
		
		/// <summary>
		/// Each lookup runs only if the one before it succeeded, and scriptVarsGood ends false at
		/// the first missing object or component. The fields after that point keep whatever an
		/// earlier call left in them, so callers must check the flag rather than the fields.
		/// </summary>
		public virtual void SetScriptVars ()
		{
				this.scriptVarsGood = true;
				this.CharacterSelect = ObjectRecycler.GOFind ("CharacterSelect");
				if (this.CharacterSelect == null) {
						this.scriptVarsGood = false;
				} else {
						this.character_script = (CharacterSelectScript)this.CharacterSelect.GetComponent (typeof(CharacterSelectScript));
						if (this.character_script == null) {
								this.scriptVarsGood = false;
						} else {
								this.CharacterManager = ObjectRecycler.GOFind ("CharacterManager");
								if (this.CharacterManager == null) {
										this.scriptVarsGood = false;
								} else {
										this.change_character_script = (TurtleChange)this.CharacterManager.GetComponent (typeof(TurtleChange));
										if (this.change_character_script == null) {
												this.scriptVarsGood = false;
										}
								}
						}
				}
		}
		
		public virtual void LoadBoss ()
		{
				// Sets boss_flag on the SpawnBuildings component of "BuildingManager"; does
				// nothing when that object is absent.
				GameObject spawnBuildingRef = ObjectRecycler.GOFind ("BuildingManager");
				if ((bool)spawnBuildingRef) {
						((SpawnBuildings)spawnBuildingRef.GetComponent (typeof(SpawnBuildings))).boss_flag = true;
				}
		}
		
		public virtual void LoadLevel (int level)
		{
				// Needs both the player object and an object named "UpgradeManager". The latter is
				// only checked for presence before Start_HS_Transition(level) is called on the
				// player's controller.
				GameObject playerObject = PlayerDataFunctions.GetPlayerObject ();
				if ((bool)playerObject) {
						GameObject upgradeManagerObject = ObjectRecycler.GOFind ("UpgradeManager");
						if ((bool)upgradeManagerObject) {
								PlayerController playerScript = (PlayerController)playerObject.GetComponent (typeof(PlayerController));
								playerScript.Start_HS_Transition (level);
						}
				}
		}
		
		public virtual void LoadDrivingLevel (int level)
		{
				// stopTerrorizing(false) runs as soon as the player exists, before the transition
				// check, so it happens even when the load is then skipped.
				GameObject playerObject = PlayerDataFunctions.GetPlayerObject ();
				if ((bool)playerObject) {
						TerrorPod.Instance.stopTerrorizing (false);
						PlayerController playerScript = (PlayerController)playerObject.GetComponent (typeof(PlayerController));
						// The load only happens outside intro or transition states.
						// getNextLevelInfo is called and its result is discarded. The level name
						// is built as "Driving_Level" plus the number, so level 2 gives
						// "Driving_Level2". SendMessage calls instantlyLoadNextLevel by name on
						// the player's components.
						if (playerScript.IsntInIntroOrTransition ()) {
								GameSceneRoot.instance.getNextLevelInfo ();
								LevelInfo info = new LevelInfo ();
								info.levelName = RuntimeServices.op_Addition ("Driving_Level", level);
								info.isBoss = false;
								playerScript.SendMessage ("instantlyLoadNextLevel", info);
						}
				}
		}

		public virtual void LoadDrivingBossLevel ()
		{
				GameObject playerObject = PlayerDataFunctions.GetPlayerObject ();
				if ((bool)playerObject) {
						// Same steps as LoadDrivingLevel, but with a fixed level name and isBoss
						// set to true.
						TerrorPod.Instance.stopTerrorizing (false);
						PlayerController playerScript = (PlayerController)playerObject.GetComponent (typeof(PlayerController));
						if (playerScript.IsntInIntroOrTransition ()) {
								GameSceneRoot.instance.getNextLevelInfo ();
								LevelInfo info = new LevelInfo ();
								info.levelName = "Driving_Level1_Baxter";
								info.isBoss = true;
								playerScript.SendMessage ("instantlyLoadNextLevel", info);
						}
				}
		}
		
		private IEnumerator waitTenSecondsThenForceToKrang ()
		{
				// WaitForSeconds uses scaled time, so a paused or slowed time scale stretches the
				// wait before nextLevelToLoad is set to 5.
				yield return new WaitForSeconds (10.0f);
				GameSceneRoot.instance.nextLevelToLoad = 5;
		}

		public virtual void Main ()
		{
		}
}
