/*
 * Reads the selected character's saved gadget stacks, weapon levels and enhancements during Init
 * and turns them into modifiers on the player controller, the player data, the target event
 * manager and the speed meter. Init finds those components and loads the character data when a
 * CharacterSelect object exists; otherwise it fills every gadget slot with 1. It then applies
 * character enhancements, the current character's weapon level and the gadget levels, in that
 * order. The fifteen-slot gadget_inventory and gadget_purchase_date arrays share one slot layout,
 * used by loading, by ModifyInventory and by the date scan. Enhancement effects are applied on top
 * of the values the target components already hold, so each apply step stacks.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class UpgradeManager : MonoBehaviour
{
	public int[] gadget_levels_list = new int[6];

	public int[] weapon_levels_list = new int[4];

	public int[] player_levels_list = new int[5];

	/// <summary>
	/// Init resizes this to fifteen slots, each holding a stack count: slots 0-2 are laser tiers,
	/// 3-5 shield tiers, 6 pizza catcher, 7-9 headstart tiers, 10-12 coin multiplier tiers, 13
	/// smoke bomb and 14 turtle saver.
	/// </summary>
	public int[] gadget_inventory = new int[6];

	/// <summary>
	/// Holds one purchase date per gadget slot, in the same layout as gadget_inventory. Each date
	/// is a string that CheckPurchaseDate reads as a DateTime binary value, and an empty string
	/// means no date.
	/// </summary>
	private string[] gadget_purchase_date;

	private UnityScript.Lang.Array category_list;

	/// <summary>
	/// SetWeaponModifiers indexes this array, and the sai and bo arrays, by weapon level minus one,
	/// so levels 1 to 3 need at least three entries.
	/// </summary>
	public float[] katana_level_modifier;

	public float[] sai_level_modifier;

	public int[] nunchaku_level_modifier;

	public float[] bo_level_modifier;

	public float climb_speed_modifier = 0.25f;

	public float nav_energy_penalty_modifier = 0.5f;

	public float combat_energy_penalty_modfier = 0.5f;

	public float energy_depletion_modifier = 0.25f;

	public float energy_collection_modifier = 0.25f;

	public int enemy_coins_modifier = 1;

	public float impact_recovery_modifier = 0.25f;

	public float fall_recovery_modifier = 0.25f;

	public int hit_modifier = 1;

	public float comeback_chance = 0.2f;

	public float turtle_saver_energy = 30f;

	public float[] turtle_saver_levels = new float[3] { 33f, 50f, 66f };

	public int[] enemy_coins_levels = new int[3] { 2, 3, 4 };

	/// <summary>
	/// LoadCharacterObjectData sets this to the highest equipped weapon skin tier, from 1 to 3, and
	/// leaves it unchanged when no skin is equipped.
	/// </summary>
	public int weapon_equipped_type;

	public float headstart_offset = 50f;

	private PlayerController player_script;

	private PlayerDataFunctions player_data;

	private TargetEventManager target_event_manager;

	private SpeedMeter speed_meter_script;

	/// <summary>
	/// Init copies this from PlayerManager. Values 0-6 choose the enhancement name in
	/// SetCharacterModifiers, and values 0-3 choose the weapon in SetWeaponModifiers.
	/// </summary>
	public int player_index;

	public GameObject[] gadget_buttons;

	public GameObject gadget_label;

	public string[] gadget_objects;

	public string tsObject;

	private float start_timer;

	private float duration_timer;

	private bool button_timer_start;

	private bool duration_timer_start;

	public float button_timer = 1f;

	public float button_duration = 5f;

	private GameObject character_object;

	private CharacterSelectScript character_script;

	public GameObject workshop;

	/// <summary>
	/// Must run before anything reads the modifiers or gadget_inventory, because it looks up the
	/// components that every apply step writes to.
	/// </summary>
	public virtual void Init()
	{
		if ((bool)workshop)
		{
			Object.Destroy(workshop);
		}
		player_script = (PlayerController)PlayerDataFunctions.GetPlayerObject().GetComponent(typeof(PlayerController));
		player_data = (PlayerDataFunctions)PlayerDataFunctions.GetPlayerObject().GetComponent(typeof(PlayerDataFunctions));
		player_index = PlayerManager.GetInstance().chosenPlayerIndex;
		target_event_manager = (TargetEventManager)ObjectRecycler.GOFind("TargetEventManager").GetComponent(typeof(TargetEventManager));
		speed_meter_script = (SpeedMeter)ObjectRecycler.GOFind("SpeedMeter").GetComponent(typeof(SpeedMeter));
		string savedString = SaveDataManager.Instance.GetSavedString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("SOLRALIOCharacterInfo_", SOLRALIOUpgradeStoreCharacterMask.Leo), "_itemid18"));
		int savedInt = SaveDataManager.Instance.GetSavedInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("SOLRALIOCharacterInfo_", SOLRALIOUpgradeStoreCharacterMask.Leo), "_equipped18"));
		// Without a CharacterSelect object, character_script stays null. That selects the fallback
		// branch below and makes ModifyInventory and SetCharacterModifiers do nothing.
		character_object = ObjectRecycler.GOFind("CharacterSelect");
		if ((bool)character_object)
		{
			character_script = (CharacterSelectScript)character_object.GetComponent(typeof(CharacterSelectScript));
		}
		// Each call builds fresh arrays, so a repeated Init drops the previous counts before
		// loading.
		gadget_inventory = new int[15];
		gadget_purchase_date = new string[15]
		{
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty
		};
		weapon_levels_list = new int[4];
		player_levels_list = new int[5];
		if ((bool)character_script)
		{
			LoadCharacterObjectData();
		}
		else
		{
			// The fallback gives one of every gadget and weapon levels of 0, and
			// SetWeaponModifiers ignores level 0.
			gadget_inventory = new int[15]
			{
				1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
				1, 1, 1, 1, 1
			};
			gadget_purchase_date = new string[15]
			{
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty
			};
			weapon_levels_list = new int[5];
			player_levels_list = new int[5];
		}
		// The order matters because enhancements change player_script.enemy_coins_modifier before
		// SetGadgetModifiers multiplies it. For example, a base of 1 with a MORE_COINS effect of 2
		// becomes 2, and multiplying by enemy_coins_levels[0] = 2 then gives 4.
		SetCharacterModifiers(0);
		// When loaded from the character, weapon_levels_list holds four weapons, so only player
		// indices 0-3 get a weapon modifier.
		if (player_index < 4)
		{
			SetWeaponModifiers(weapon_levels_list[player_index]);
		}
		SetGadgetModifiers();
		HideButtons();
	}

	public virtual void LoadCharacterObjectData()
	{
		// If there is no selected character, this returns before touching any array, leaving
		// Init's zero counts and empty dates in place.
		SOLRALIOCharacterInfo selectedCharacterInfo = character_script.GetSelectedCharacterInfo();
		if (selectedCharacterInfo != null)
		{
			selectedCharacterInfo.Serialize();
		}
		else
		{
			return;
		}
		// Fills the counts and dates in the slot layout described at gadget_inventory;
		// ModifyInventory and SortDisplayButtons read the same indices.
		gadget_inventory[0] = selectedCharacterInfo.GetStackCount("GADGET_LASER");
		gadget_inventory[1] = selectedCharacterInfo.GetStackCount("GADGET_LASER_2");
		gadget_inventory[2] = selectedCharacterInfo.GetStackCount("GADGET_LASER_3");
		gadget_purchase_date[0] = selectedCharacterInfo.GetPurchaseDate("GADGET_LASER");
		gadget_purchase_date[1] = selectedCharacterInfo.GetPurchaseDate("GADGET_LASER_2");
		gadget_purchase_date[2] = selectedCharacterInfo.GetPurchaseDate("GADGET_LASER_3");
		gadget_inventory[3] = selectedCharacterInfo.GetStackCount("GADGET_SHIELD");
		gadget_inventory[4] = selectedCharacterInfo.GetStackCount("GADGET_SHIELD_2");
		gadget_inventory[5] = selectedCharacterInfo.GetStackCount("GADGET_SHIELD_3");
		gadget_purchase_date[3] = selectedCharacterInfo.GetPurchaseDate("GADGET_SHIELD");
		gadget_purchase_date[4] = selectedCharacterInfo.GetPurchaseDate("GADGET_SHIELD_2");
		gadget_purchase_date[5] = selectedCharacterInfo.GetPurchaseDate("GADGET_SHIELD_3");
		gadget_inventory[6] = selectedCharacterInfo.GetStackCount("GADGET_PIZZACATCHER");
		gadget_purchase_date[6] = selectedCharacterInfo.GetPurchaseDate("GADGET_PIZZACATCHER");
		gadget_inventory[7] = selectedCharacterInfo.GetStackCount("GADGET_HEADSTART");
		gadget_inventory[8] = selectedCharacterInfo.GetStackCount("GADGET_HEADSTART_2");
		gadget_inventory[9] = selectedCharacterInfo.GetStackCount("GADGET_HEADSTART_3");
		gadget_purchase_date[7] = selectedCharacterInfo.GetPurchaseDate("GADGET_HEADSTART");
		gadget_purchase_date[8] = selectedCharacterInfo.GetPurchaseDate("GADGET_HEADSTART_2");
		gadget_purchase_date[9] = selectedCharacterInfo.GetPurchaseDate("GADGET_HEADSTART_3");
		gadget_inventory[10] = selectedCharacterInfo.GetStackCount("GADGET_COINMULTIPLIER");
		gadget_inventory[11] = selectedCharacterInfo.GetStackCount("GADGET_COINMULTIPLIER_2");
		gadget_inventory[12] = selectedCharacterInfo.GetStackCount("GADGET_COINMULTIPLIER_3");
		gadget_purchase_date[10] = selectedCharacterInfo.GetPurchaseDate("GADGET_COINMULTIPLIER");
		gadget_purchase_date[11] = selectedCharacterInfo.GetPurchaseDate("GADGET_COINMULTIPLIER_2");
		gadget_purchase_date[12] = selectedCharacterInfo.GetPurchaseDate("GADGET_COINMULTIPLIER_3");
		gadget_inventory[13] = selectedCharacterInfo.GetStackCount("GADGET_SMOKEBOMB");
		gadget_inventory[14] = selectedCharacterInfo.GetStackCount("GADGET_TURTLESAVER");
		gadget_purchase_date[13] = selectedCharacterInfo.GetPurchaseDate("GADGET_SMOKEBOMB");
		gadget_purchase_date[14] = selectedCharacterInfo.GetPurchaseDate("GADGET_TURTLESAVER");
		// These indices match player_index 0-3, which Init uses to choose the level it passes to
		// SetWeaponModifiers.
		weapon_levels_list[0] = selectedCharacterInfo.GetUpgradeLevelForItem("WEAPON_KATANA");
		weapon_levels_list[1] = selectedCharacterInfo.GetUpgradeLevelForItem("WEAPON_SAI");
		weapon_levels_list[2] = selectedCharacterInfo.GetUpgradeLevelForItem("WEAPON_NUNCHAKU");
		weapon_levels_list[3] = selectedCharacterInfo.GetUpgradeLevelForItem("WEAPON_BO");
		// The three checks run in order and each one overwrites the last, so the highest equipped
		// tier wins; for example, tier 1 and tier 3 skins together give 3. Casey skins count only
		// for tiers 1 and 2.
		if (selectedCharacterInfo.IsItemEquipped("WEAPONSKIN_KATANA1") || selectedCharacterInfo.IsItemEquipped("WEAPONSKIN_SAI1") || selectedCharacterInfo.IsItemEquipped("WEAPONSKIN_NUNCHAKU1") || selectedCharacterInfo.IsItemEquipped("WEAPONSKIN_BO1") || selectedCharacterInfo.IsItemEquipped("WEAPONSKIN_CASEY1"))
		{
			weapon_equipped_type = 1;
		}
		if (selectedCharacterInfo.IsItemEquipped("WEAPONSKIN_KATANA2") || selectedCharacterInfo.IsItemEquipped("WEAPONSKIN_SAI2") || selectedCharacterInfo.IsItemEquipped("WEAPONSKIN_NUNCHAKU2") || selectedCharacterInfo.IsItemEquipped("WEAPONSKIN_BO2") || selectedCharacterInfo.IsItemEquipped("WEAPONSKIN_CASEY2"))
		{
			weapon_equipped_type = 2;
		}
		if (selectedCharacterInfo.IsItemEquipped("WEAPONSKIN_KATANA3") || selectedCharacterInfo.IsItemEquipped("WEAPONSKIN_SAI3") || selectedCharacterInfo.IsItemEquipped("WEAPONSKIN_NUNCHAKU3") || selectedCharacterInfo.IsItemEquipped("WEAPONSKIN_BO3"))
		{
			weapon_equipped_type = 3;
		}
	}

	public virtual void SetGadgetModifiers()
	{
		// Always uses the first level entry. With the defaults, a player modifier of 1 gives 1 × 2
		// = 2, and turtle saver energy becomes 33.
		enemy_coins_modifier = player_script.enemy_coins_modifier * enemy_coins_levels[0];
		turtle_saver_energy = turtle_saver_levels[0];
	}

	/// <summary>
	/// A positive count adds to the named stack, a negative count removes its magnitude, and zero
	/// only refreshes. Afterwards every slot count is read again from the character info and then
	/// Serialize is called; purchase dates are not read again. Nothing happens when no
	/// CharacterSelect object was found.
	/// </summary>
	public virtual void ModifyInventory(string label, int count)
	{
		if ((bool)character_script)
		{
			if (count > 0)
			{
				character_script.GetSelectedCharacterInfo().AddToStack(label, count);
			}
			if (count < 0)
			{
				character_script.GetSelectedCharacterInfo().RemoveFromStack(label, -1 * count);
			}
			gadget_inventory[0] = character_script.GetSelectedCharacterInfo().GetStackCount("GADGET_LASER");
			gadget_inventory[1] = character_script.GetSelectedCharacterInfo().GetStackCount("GADGET_LASER_2");
			gadget_inventory[2] = character_script.GetSelectedCharacterInfo().GetStackCount("GADGET_LASER_3");
			gadget_inventory[3] = character_script.GetSelectedCharacterInfo().GetStackCount("GADGET_SHIELD");
			gadget_inventory[4] = character_script.GetSelectedCharacterInfo().GetStackCount("GADGET_SHIELD_2");
			gadget_inventory[5] = character_script.GetSelectedCharacterInfo().GetStackCount("GADGET_SHIELD_3");
			gadget_inventory[6] = character_script.GetSelectedCharacterInfo().GetStackCount("GADGET_PIZZACATCHER");
			gadget_inventory[7] = character_script.GetSelectedCharacterInfo().GetStackCount("GADGET_HEADSTART");
			gadget_inventory[8] = character_script.GetSelectedCharacterInfo().GetStackCount("GADGET_HEADSTART_2");
			gadget_inventory[9] = character_script.GetSelectedCharacterInfo().GetStackCount("GADGET_HEADSTART_3");
			gadget_inventory[10] = character_script.GetSelectedCharacterInfo().GetStackCount("GADGET_COINMULTIPLIER");
			gadget_inventory[11] = character_script.GetSelectedCharacterInfo().GetStackCount("GADGET_COINMULTIPLIER_2");
			gadget_inventory[12] = character_script.GetSelectedCharacterInfo().GetStackCount("GADGET_COINMULTIPLIER_3");
			gadget_inventory[13] = character_script.GetSelectedCharacterInfo().GetStackCount("GADGET_SMOKEBOMB");
			gadget_inventory[14] = character_script.GetSelectedCharacterInfo().GetStackCount("GADGET_TURTLESAVER");
			character_script.GetSelectedCharacterInfo().Serialize();
		}
	}

	/// <summary>
	/// Scans the slots from 0 and returns true at the first nonzero count, or false when the scan
	/// ends without finding one.
	/// </summary>
	public virtual bool CheckGadgetInventoryCount()
	{
		int num = 0;
		num = 0;
		bool result;
		while (true)
		{
			if (num < gadget_inventory.Length - 1)
			{
				if (gadget_inventory[num] != 0)
				{
					result = true;
					break;
				}
				num++;
				continue;
			}
			result = false;
			break;
		}
		return result;
	}

	public virtual void DisplayButtons()
	{
	}

	/// <summary>
	/// Clears and drops category_list. Once it is null there is nothing to clear, so a second call
	/// does nothing.
	/// </summary>
	public virtual void HideButtons()
	{
		if (category_list != null)
		{
			category_list.Clear();
			category_list = null;
		}
	}

	/// <summary>
	/// Levels outside 1-3 return at once, so level 0 from the fallback data applies nothing. Level
	/// n reads entry n-1 of the weapon's array. Player 0 sets the energy modifier to 1 minus the
	/// katana value (0.2 gives 0.8), players 1 and 3 set target event manager multipliers, and
	/// player 2 changes nothing. These are plain assignments, so they do not stack.
	/// </summary>
	public virtual void SetWeaponModifiers(int level)
	{
		if (level < 1 || level > 3)
		{
			return;
		}
		if (player_index == 0)
		{
			player_data.bt_energy_modifier = 1f - katana_level_modifier[level - 1];
		}
		else if (player_index == 1)
		{
			target_event_manager.upgrade_multiplier = sai_level_modifier[level - 1];
		}
		else
		{
			if (player_index == 2)
			{
				return;
			}
			if (player_index == 3)
			{
				target_event_manager.duration_multiplier = bo_level_modifier[level - 1];
			}
		}
	}

	/// <summary>
	/// Logs the key, then ignores it if it is missing from enhancementData. Effects that are found
	/// are applied on top of current values, so repeated calls stack. Most cases add effectValue;
	/// combat, depletion and van hits subtract it; van fire rate is multiplied by 1 plus the
	/// effect. Coins are multiplied and then truncated to int, so 3 × 1.5 = 4.5 becomes 4.
	/// </summary>
	private void SetModifiersByEnhancementKey(string enhancementKey)
	{
		Debug.Log(RuntimeServices.op_Addition("Checking enhancement key: ", enhancementKey));
		if (!GameDataManager.Instance().enhancementData.ContainsKey(enhancementKey))
		{
			return;
		}
		EnhancementData enhancementData = GameDataManager.Instance().enhancementData[enhancementKey];
		BoostType boostType = enhancementData.boostType;
		switch (boostType)
		{
		case BoostType.CLIMBING:
			player_script.climb_speed_modifier += enhancementData.effectValue;
			break;
		case BoostType.BOSS_BATTLE:
			player_script.boss_dmg_modifier += enhancementData.effectValue;
			break;
		case BoostType.COMBAT_MODE:
			speed_meter_script.combat_energy_penalty_modfier -= enhancementData.effectValue;
			break;
		case BoostType.DEPLETION:
			speed_meter_script.energy_depletion_modifier -= enhancementData.effectValue;
			break;
		case BoostType.MORE_COINS:
			player_script.enemy_coins_modifier = (int)((float)player_script.enemy_coins_modifier * enhancementData.effectValue);
			break;
		case BoostType.IMPACT_RECOVERY:
			player_script.impact_recovery_modifier += enhancementData.effectValue;
			break;
		case BoostType.TRICK_VAN_HITS_DECREASED:
			player_script.van_hit_modifier -= enhancementData.effectValue;
			break;
		case BoostType.TRICK_VAN_RANGE_INCREASE:
			player_script.van_range_modifier += enhancementData.effectValue;
			break;
		case BoostType.TRICK_VAN_RELOAD_DECREASED:
			player_script.van_fireRate_modifier *= 1f + enhancementData.effectValue;
			break;
		case BoostType.TRICK_TRIO_RADIUS_INCREASED:
			player_script.tt_modifier += enhancementData.effectValue;
			break;
		case BoostType.COMEBACK_CHANCE:
			player_script.comeback_health += enhancementData.effectValue;
			break;
		// This type is recognised but has no effect here, which keeps it out of the error log.
		case BoostType.NAVIGATION:
			break;
		default:
			Debug.LogError("Bad boost type");
			break;
		}
	}

	/// <summary>
	/// Builds enhancement item names from the character tag; for example, player_index 1 gives
	/// ENHANCEMENT_RAPH1 through ENHANCEMENT_RAPH5. Returns early when there is no CharacterSelect
	/// object.
	/// </summary>
	public virtual void SetCharacterModifiers(int level)
	{
		if (!(bool)character_script)
		{
			return;
		}
		SOLRALIOCharacterInfo selectedCharacterInfo = character_script.GetSelectedCharacterInfo();
		string text = "ENHANCEMENT_";
		switch (player_index)
		{
		case 0:
			text = RuntimeServices.op_Addition(text, "LEO");
			break;
		case 1:
			text = RuntimeServices.op_Addition(text, "RAPH");
			break;
		case 2:
			text = RuntimeServices.op_Addition(text, "DON");
			break;
		case 3:
			text = RuntimeServices.op_Addition(text, "MIKE");
			break;
		case 4:
			text = RuntimeServices.op_Addition(text, "DOGPOUND");
			break;
		case 5:
			text = RuntimeServices.op_Addition(text, "APRIL");
			break;
		case 6:
			text = RuntimeServices.op_Addition(text, "CASEY");
			break;
		// An unknown index logs an error and keeps the bare prefix, so the lookups below use keys
		// such as ENHANCEMENT_1.
		default:
			Debug.LogError(RuntimeServices.op_Addition("unable to set character modifiers for player_index: ", (object)player_index));
			break;
		}
		for (int i = 1; i <= 5; i++)
		{
			string enhancementKey = RuntimeServices.op_Addition(text, (object)i);
			// Only character enhancement names that are present in storeData are checked; the
			// vehicle loops below do not make this check.
			if (!GameDataManager.Instance().storeData.ContainsKey(enhancementKey))
			{
				continue;
			}
			if (selectedCharacterInfo.HasItem(enhancementKey))
			{
				int upgradeLevelForItem = selectedCharacterInfo.GetUpgradeLevelForItem(enhancementKey);
				// The effect key is the owned item's referenceID followed by its upgrade level, so
				// an item owned at level 2 applies the entry keyed by its referenceID plus "2".
				string enhancementKey2 = RuntimeServices.op_Addition(selectedCharacterInfo.itemInventory[enhancementKey].itemData.referenceID, (object)upgradeLevelForItem);
				SetModifiersByEnhancementKey(enhancementKey2);
			}
		}
		// Index 6 reads four bike enhancements from caseyBikeInventory and stops there; every
		// other index reads four shellraiser enhancements instead.
		if (player_index == 6)
		{
			text = "ENHANCEMENT_CASEYBIKE";
			for (int j = 1; j <= 4; j++)
			{
				string enhancementKey3 = RuntimeServices.op_Addition(text, (object)j);
				if (selectedCharacterInfo.HasItem(enhancementKey3))
				{
					int upgradeLevelForItem2 = selectedCharacterInfo.GetUpgradeLevelForItem(enhancementKey3);
					string enhancementKey4 = RuntimeServices.op_Addition(selectedCharacterInfo.caseyBikeInventory[enhancementKey3].itemData.referenceID, (object)upgradeLevelForItem2);
					SetModifiersByEnhancementKey(enhancementKey4);
				}
			}
			return;
		}
		text = "ENHANCEMENT_SHELLRAISER";
		for (int k = 1; k <= 4; k++)
		{
			string enhancementKey5 = RuntimeServices.op_Addition(text, (object)k);
			if (selectedCharacterInfo.HasItem(enhancementKey5))
			{
				int upgradeLevelForItem3 = selectedCharacterInfo.GetUpgradeLevelForItem(enhancementKey5);
				string enhancementKey6 = RuntimeServices.op_Addition(selectedCharacterInfo.shellraiserInventory[enhancementKey5].itemData.referenceID, (object)upgradeLevelForItem3);
				SetModifiersByEnhancementKey(enhancementKey6);
			}
		}
	}

	public virtual void Update()
	{
		// The double negation means Time.time - duration_timer > button_duration. Once that holds
		// (after 5 s with the defaults), the buttons are hidden and the flag is cleared, so this
		// fires once per start.
		if (duration_timer_start && !(!(Time.time - duration_timer > button_duration)))
		{
			HideButtons();
			duration_timer_start = false;
		}
	}

	public virtual int GetWeaponLevel(int index)
	{
		// Indices past the end return -1; for example, index 4 on four-entry character data gives
		// -1.
		return (index < weapon_levels_list.Length) ? weapon_levels_list[index] : (-1);
	}

	/// <summary>
	/// Returns the earlier of cur_date and the date stored in target_date as a DateTime.ToBinary
	/// value. A null or empty string returns cur_date unchanged, and Convert.ToInt64 throws on text
	/// that is not an integer.
	/// </summary>
	public virtual DateTime CheckPurchaseDate(DateTime cur_date, string target_date)
	{
		DateTime result;
		if (target_date == null || target_date == string.Empty)
		{
			result = cur_date;
		}
		else
		{
			long dateData = Convert.ToInt64(target_date);
			DateTime dateTime = DateTime.FromBinary(dateData);
			result = ((dateTime.CompareTo(cur_date) < 0) ? dateTime : cur_date);
		}
		return result;
	}

	public virtual void SortDisplayButtons()
	{
		// The running date is passed back into CheckPurchaseDate each time, so dateTime only moves
		// earlier as each group is scanned. Within a tiered group, only the date of the highest
		// owned tier is considered.
		DateTime dateTime = DateTime.Now;
		DateTime dateTime2 = dateTime;
		int num = 0;
		if (gadget_inventory[2] > 0)
		{
			dateTime = CheckPurchaseDate(dateTime, gadget_purchase_date[2]);
		}
		else if (gadget_inventory[1] > 0)
		{
			dateTime = CheckPurchaseDate(dateTime, gadget_purchase_date[1]);
		}
		else if (gadget_inventory[0] > 0)
		{
			dateTime = CheckPurchaseDate(dateTime, gadget_purchase_date[0]);
		}
		if (dateTime.CompareTo(dateTime2) < 0)
		{
			num = 0;
			dateTime2 = dateTime;
		}
		if (gadget_inventory[5] > 0)
		{
			dateTime = CheckPurchaseDate(dateTime, gadget_purchase_date[5]);
		}
		else if (gadget_inventory[4] > 0)
		{
			dateTime = CheckPurchaseDate(dateTime, gadget_purchase_date[4]);
		}
		else if (gadget_inventory[3] > 0)
		{
			dateTime = CheckPurchaseDate(dateTime, gadget_purchase_date[3]);
		}
		if (dateTime.CompareTo(dateTime2) < 0)
		{
			num = 1;
			dateTime2 = dateTime;
		}
		if (gadget_inventory[6] > 0)
		{
			dateTime = CheckPurchaseDate(dateTime, gadget_purchase_date[6]);
		}
		if (dateTime.CompareTo(dateTime2) < 0)
		{
			num = 2;
			dateTime2 = dateTime;
		}
		if (gadget_inventory[9] > 0)
		{
			dateTime = CheckPurchaseDate(dateTime, gadget_purchase_date[9]);
		}
		else if (gadget_inventory[8] > 0)
		{
			dateTime = CheckPurchaseDate(dateTime, gadget_purchase_date[8]);
		}
		else if (gadget_inventory[7] > 0)
		{
			dateTime = CheckPurchaseDate(dateTime, gadget_purchase_date[7]);
		}
		if (dateTime.CompareTo(dateTime2) < 0)
		{
			num = 3;
			dateTime2 = dateTime;
		}
		if (gadget_inventory[12] > 0)
		{
			dateTime = CheckPurchaseDate(dateTime, gadget_purchase_date[12]);
		}
		else if (gadget_inventory[11] > 0)
		{
			dateTime = CheckPurchaseDate(dateTime, gadget_purchase_date[11]);
		}
		else if (gadget_inventory[10] > 0)
		{
			dateTime = CheckPurchaseDate(dateTime, gadget_purchase_date[10]);
		}
		if (dateTime.CompareTo(dateTime2) < 0)
		{
			num = 4;
			dateTime2 = dateTime;
		}
		if (gadget_inventory[13] > 0)
		{
			dateTime = CheckPurchaseDate(dateTime, gadget_purchase_date[13]);
		}
		if (dateTime.CompareTo(dateTime2) < 0)
		{
			num = 5;
			dateTime2 = dateTime;
		}
	}

	public virtual void Main()
	{
	}
}
