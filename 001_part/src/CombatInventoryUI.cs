/*
 * Runs the in-combat gadget panel. A toggle button opens or closes a button group, and each
 * opening rebuilds the five gadget buttons from the player's gadget inventory: a gadget with stock
 * gets a live button and a count badge, and any other gadget gets a greyed button. After an
 * opening, HandleOpenPause freezes time until HandleButtonClose plays the out animation, restores
 * time and re-enables the HUD pause button. Clicking a stocked gadget spawns its prefab, spends
 * one from inventory, reports challenge progress and closes the panel. Coroutines are started and
 * stopped by name, so renaming one breaks those string calls.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Scene component whose static Instance points at whichever copy ran Awake last.
/// </summary>
[System.Serializable]
public class CombatInventoryUI : MonoBehaviour
{
	/// <summary>
	/// Root of the gadget panel; its activeSelf is the open or closed test in InventoryClick, and
	/// HandleButtonClose deactivates it once the out animation ends.
	/// </summary>
	public GameObject btnGroup;
	
	/// <summary>
	/// Fetched from the player's PlayerController on every InventoryClick and
	/// tutorialFunctionHandler; the click handlers read gadget_objects from it and spend stock
	/// through it.
	/// </summary>
	private UpgradeManager upgrade_manager;
	
	private GameObject playerObject;
	
	private PlayerDataFunctions playerScript;
	
	private PlayerController playerEngine;
	
	/// <summary>
	/// Filled lazily from btnGroup in InventoryClick when unassigned; HandleButtonClose and
	/// HandleFirstTimePause read clip lengths from it, so it must hold the clips named there.
	/// </summary>
	public Animation animGroup;
	
	/// <summary>
	/// Set by CloseDelay 0.25 seconds after each InventoryClick and cleared by HandleButtonClose;
	/// HandleOpenPause freezes time only while it is true.
	/// </summary>
	public bool isOpen;
	
	/// <summary>
	/// The gadget spawned most recently; clicking another gadget destroys it first, and
	/// HandleGadgetActive keeps the main button grey until it becomes null or destroyed.
	/// </summary>
	public GameObject gadgetObject;
	
	public GameObject LaserButton;
	
	public GameObject ShieldButton;
	
	public GameObject PizzaCatcherButton;
	
	public GameObject CoinMulButton;
	
	public GameObject SmokeBombButton;
	
	/// <summary>
	/// Assigned in Awake and cleared in OnDestroy; NonSerialized keeps the static out of Unity
	/// serialization.
	/// </summary>
	[System.NonSerialized]
	public static CombatInventoryUI Instance;
	
	/// <summary>
	/// Together with firstTime this keeps the very first opening from pausing: InventoryClick
	/// starts HandleOpenPause only when firedOnce is true and firstTime is false.
	/// </summary>
	public bool firedOnce;
	
	public bool firstTime = true;
	
	/// <summary>
	/// The main panel toggle; its collider is switched off during transitions so taps cannot
	/// overlap, and its enabled flag is cleared while nothing can be used.
	/// </summary>
	public UIButtonMessage buttonScript;
	
	/// <summary>
	/// Plays the bracket-out clip alongside the panel's own close animation.
	/// </summary>
	public Animation highlightObjectAnimation;
	
	/// <summary>
	/// normalButton and greyButton are the two looks of the main toggle; exactly one is active
	/// after each grey-out or restore.
	/// </summary>
	public GameObject normalButton;
	
	public GameObject greyButton;
	
	/// <summary>
	/// Each gadget has a normal, grey and count-badge object; both refresh methods reset all of
	/// them to grey with no badge before the inventory scan.
	/// </summary>
	public GameObject laserNormalButton;
	
	public GameObject laserGreyButton;
	
	public GameObject laserCountBadge;
	
	public GameObject coinerNormalButton;
	
	public GameObject coinerGreyButton;
	
	public GameObject coinerCountBadge;
	
	/// <summary>
	/// The magnet objects belong to the GADGET_PIZZACATCHER entry, and the coiner objects belong to
	/// GADGET_COINMULTIPLIER.
	/// </summary>
	public GameObject magnetNormalButton;
	
	public GameObject magnetGreyButton;
	
	public GameObject magnetCountBadge;
	
	public GameObject shieldNormalButton;
	
	public GameObject shieldGreyButton;
	
	public GameObject shieldCountBadge;
	
	public GameObject smokeBombNormalButton;
	
	public GameObject smokeBombGreyButton;
	
	public GameObject smokeBombCountBadge;
	
	/// <summary>
	/// True while the automatic intro owns the panel; HandleButtonClose reads it before clearing it
	/// to decide whether to re-enable the pause button.
	/// </summary>
	private bool doingIntro;
	
	/// <summary>
	/// Raised once for each stocked gadget on every refresh and never lowered here; a value of zero
	/// or less greys out the main toggle in tutorialFunctionHandler and HandleButtonClose.
	/// </summary>
	public int totalCount;
	
	public virtual void Awake()
	{
		Instance = this;
	}
	
	/// <summary>
	/// The intro path runs when the saved Run Count is above 0 and Options_Tutorial_On is not 1. It
	/// opens the panel now, and HandleIntro toggles it again later on a timer.
	/// </summary>
	public virtual void Init()
	{
		if (SaveDataManager.Instance.GetSavedInt("Run Count") > 0 && SaveDataManager.Instance.GetSavedInt("Options_Tutorial_On") != 1)
		{
			doingIntro = true;
			InventoryClick();
			StartCoroutine("HandleIntro");
		}
		else
		{
			// GetComponentInChildren skips inactive objects, so the group is switched on only
			// while the buttons and labels are refreshed, then hidden again.
			btnGroup.SetActive(true);
			tutorialFunctionHandler();
			btnGroup.SetActive(false);
			// Marking the panel as already fired makes every later opening go through
			// HandleOpenPause.
			firstTime = false;
			firedOnce = true;
		}
	}
	
	public virtual void OnDestroy()
	{
		Instance = null;
	}
	
	/// <summary>
	/// Acts as a toggle. It closes the panel if the group is active and opens it otherwise, and
	/// either way it rebuilds every gadget button from the current inventory.
	/// </summary>
	public virtual void InventoryClick()
	{
		// The collider stays off until a coroutine turns it back on: HandleOpenPause after an
		// opening, or HandleButtonClose after a close.
		buttonScript.gameObject.GetComponent<Collider>().enabled = false;
		if ((Object)animGroup == (Object)null)
		{
			animGroup = (Animation)btnGroup.GetComponent(typeof(Animation));
		}
		if ((Object)playerObject == (Object)null)
		{
			// Player references are looked up once and cached; the upgrade manager is fetched
			// again just below on every call.
			playerObject = PlayerDataFunctions.GetPlayerObject();
			playerScript = (PlayerDataFunctions)playerObject.GetComponent(typeof(PlayerDataFunctions));
			playerEngine = (PlayerController)playerObject.GetComponent(typeof(PlayerController));
			upgrade_manager = playerEngine.GetUpgradeManager();
		}
		upgrade_manager = playerEngine.GetUpgradeManager();
		if (btnGroup.activeSelf)
		{
			StartCoroutine("HandleButtonClose");
			Time.timeScale = 1f;
		}
		else
		{
			btnGroup.SetActive(true);
			CombatHUD.Instance().DisablePauseButton();
			// Skipped on the intro's first opening (firedOnce still false) and on the first
			// opening after Init's hidden refresh if firstTime were still set; each later opening
			// pauses.
			if (firedOnce && !firstTime)
			{
				StartCoroutine("HandleOpenPause");
			}
			firstTime = false;
		}
		// Runs on both open and close, so a close followed within 0.25 seconds by this delay sets
		// isOpen back to true.
		StartCoroutine("CloseDelay");
		laserNormalButton.SetActive(false);
		laserGreyButton.SetActive(true);
		laserCountBadge.SetActive(false);
		coinerNormalButton.SetActive(false);
		coinerGreyButton.SetActive(true);
		coinerCountBadge.SetActive(false);
		magnetNormalButton.SetActive(false);
		magnetGreyButton.SetActive(true);
		magnetCountBadge.SetActive(false);
		shieldNormalButton.SetActive(false);
		shieldGreyButton.SetActive(true);
		shieldCountBadge.SetActive(false);
		smokeBombNormalButton.SetActive(false);
		smokeBombGreyButton.SetActive(true);
		smokeBombCountBadge.SetActive(false);
		// Keys other than the five gadget names are ignored, and a gadget missing from the
		// inventory simply stays grey from the reset above.
		Dictionary<string, InventoryItemInfo>.KeyCollection enumerable = playerEngine.GetCharacterInfo().GetGadgetInventory().Keys;
		foreach (string item in enumerable)
		{
			InventoryItemInfo value = playerEngine.GetCharacterInfo().GetGadgetInventory()[item];
			if (item == "GADGET_LASER")
			{
				// For example, a stackCount of 3 shows the live laser button with a badge reading
				// 3 and adds one to totalCount; a stackCount of 0 leaves it grey and blocks its
				// highlight input.
				if (value.stackCount > 0)
				{
					totalCount++;
					laserNormalButton.SetActive(true);
					laserGreyButton.SetActive(false);
					laserCountBadge.SetActive(true);
					((UILabel)LaserButton.GetComponentInChildren(typeof(UILabel))).text = value.stackCount.ToString();
				}
				UIButtonHighlight uIButtonHighlight = LaserButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
				if ((bool)uIButtonHighlight)
				{
					uIButtonHighlight.inputEnabled = value.stackCount > 0;
				}
			}
			if (item == "GADGET_SHIELD")
			{
				if (value.stackCount > 0)
				{
					totalCount++;
					shieldNormalButton.SetActive(true);
					shieldGreyButton.SetActive(false);
					shieldCountBadge.SetActive(true);
					((UILabel)ShieldButton.GetComponentInChildren(typeof(UILabel))).text = value.stackCount.ToString();
				}
				UIButtonHighlight uIButtonHighlight2 = ShieldButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
				if ((bool)uIButtonHighlight2)
				{
					uIButtonHighlight2.inputEnabled = value.stackCount > 0;
				}
			}
			if (item == "GADGET_PIZZACATCHER")
			{
				if (value.stackCount > 0)
				{
					totalCount++;
					magnetNormalButton.SetActive(true);
					magnetGreyButton.SetActive(false);
					magnetCountBadge.SetActive(true);
					((UILabel)PizzaCatcherButton.GetComponentInChildren(typeof(UILabel))).text = value.stackCount.ToString();
				}
				UIButtonHighlight uIButtonHighlight3 = PizzaCatcherButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
				if ((bool)uIButtonHighlight3)
				{
					uIButtonHighlight3.inputEnabled = value.stackCount > 0;
				}
			}
			if (item == "GADGET_COINMULTIPLIER")
			{
				if (value.stackCount > 0)
				{
					totalCount++;
					coinerNormalButton.SetActive(true);
					coinerGreyButton.SetActive(false);
					coinerCountBadge.SetActive(true);
					((UILabel)CoinMulButton.GetComponentInChildren(typeof(UILabel))).text = value.stackCount.ToString();
				}
				UIButtonHighlight uIButtonHighlight4 = CoinMulButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
				if ((bool)uIButtonHighlight4)
				{
					uIButtonHighlight4.inputEnabled = value.stackCount > 0;
				}
			}
			if (item == "GADGET_SMOKEBOMB")
			{
				if (value.stackCount > 0)
				{
					totalCount++;
					smokeBombNormalButton.SetActive(true);
					smokeBombGreyButton.SetActive(false);
					smokeBombCountBadge.SetActive(true);
					((UILabel)SmokeBombButton.GetComponentInChildren(typeof(UILabel))).text = value.stackCount.ToString();
				}
				UIButtonHighlight uIButtonHighlight5 = SmokeBombButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
				if ((bool)uIButtonHighlight5)
				{
					uIButtonHighlight5.inputEnabled = value.stackCount > 0;
				}
			}
		}
		// HandleFirstTimePause only waits for the in-clip length and changes no state.
		if (!firedOnce)
		{
			StartCoroutine("HandleFirstTimePause");
		}
		// On a close the group is still active here, because HandleButtonClose hides it only after
		// its animation wait, so firedOnce is set on either branch.
		if (btnGroup.activeSelf)
		{
			firedOnce = true;
		}
	}
	
	/// <summary>
	/// Does the same button rebuild as InventoryClick without touching the panel, pause or timers,
	/// and then greys out the main toggle if no gadget has stock.
	/// </summary>
	public virtual void tutorialFunctionHandler()
	{
		if ((Object)playerObject == (Object)null)
		{
			playerObject = PlayerDataFunctions.GetPlayerObject();
			playerScript = (PlayerDataFunctions)playerObject.GetComponent(typeof(PlayerDataFunctions));
			playerEngine = (PlayerController)playerObject.GetComponent(typeof(PlayerController));
			upgrade_manager = playerEngine.GetUpgradeManager();
		}
		upgrade_manager = playerEngine.GetUpgradeManager();
		laserNormalButton.SetActive(false);
		laserGreyButton.SetActive(true);
		laserCountBadge.SetActive(false);
		coinerNormalButton.SetActive(false);
		coinerGreyButton.SetActive(true);
		coinerCountBadge.SetActive(false);
		magnetNormalButton.SetActive(false);
		magnetGreyButton.SetActive(true);
		magnetCountBadge.SetActive(false);
		shieldNormalButton.SetActive(false);
		shieldGreyButton.SetActive(true);
		shieldCountBadge.SetActive(false);
		smokeBombNormalButton.SetActive(false);
		smokeBombGreyButton.SetActive(true);
		smokeBombCountBadge.SetActive(false);
		Dictionary<string, InventoryItemInfo>.KeyCollection enumerable = playerEngine.GetCharacterInfo().GetGadgetInventory().Keys;
		foreach (string item in enumerable)
		{
			InventoryItemInfo value = playerEngine.GetCharacterInfo().GetGadgetInventory()[item];
			if (item == "GADGET_LASER")
			{
				if (value.stackCount > 0)
				{
					totalCount++;
					laserNormalButton.SetActive(true);
					laserGreyButton.SetActive(false);
					laserCountBadge.SetActive(true);
					((UILabel)LaserButton.GetComponentInChildren(typeof(UILabel))).text = value.stackCount.ToString();
				}
				UIButtonHighlight uIButtonHighlight = LaserButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
				if ((bool)uIButtonHighlight)
				{
					uIButtonHighlight.inputEnabled = value.stackCount > 0;
				}
			}
			if (item == "GADGET_SHIELD")
			{
				if (value.stackCount > 0)
				{
					totalCount++;
					shieldNormalButton.SetActive(true);
					shieldGreyButton.SetActive(false);
					shieldCountBadge.SetActive(true);
					((UILabel)ShieldButton.GetComponentInChildren(typeof(UILabel))).text = value.stackCount.ToString();
				}
				UIButtonHighlight uIButtonHighlight2 = ShieldButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
				if ((bool)uIButtonHighlight2)
				{
					uIButtonHighlight2.inputEnabled = value.stackCount > 0;
				}
			}
			if (item == "GADGET_PIZZACATCHER")
			{
				if (value.stackCount > 0)
				{
					totalCount++;
					magnetNormalButton.SetActive(true);
					magnetGreyButton.SetActive(false);
					magnetCountBadge.SetActive(true);
					((UILabel)PizzaCatcherButton.GetComponentInChildren(typeof(UILabel))).text = value.stackCount.ToString();
				}
				UIButtonHighlight uIButtonHighlight3 = PizzaCatcherButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
				if ((bool)uIButtonHighlight3)
				{
					uIButtonHighlight3.inputEnabled = value.stackCount > 0;
				}
			}
			if (item == "GADGET_COINMULTIPLIER")
			{
				if (value.stackCount > 0)
				{
					totalCount++;
					coinerNormalButton.SetActive(true);
					coinerGreyButton.SetActive(false);
					coinerCountBadge.SetActive(true);
					((UILabel)CoinMulButton.GetComponentInChildren(typeof(UILabel))).text = value.stackCount.ToString();
				}
				UIButtonHighlight uIButtonHighlight4 = CoinMulButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
				if ((bool)uIButtonHighlight4)
				{
					uIButtonHighlight4.inputEnabled = value.stackCount > 0;
				}
			}
			if (item == "GADGET_SMOKEBOMB")
			{
				if (value.stackCount > 0)
				{
					totalCount++;
					smokeBombNormalButton.SetActive(true);
					smokeBombGreyButton.SetActive(false);
					smokeBombCountBadge.SetActive(true);
					((UILabel)SmokeBombButton.GetComponentInChildren(typeof(UILabel))).text = value.stackCount.ToString();
				}
				UIButtonHighlight uIButtonHighlight5 = SmokeBombButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
				if ((bool)uIButtonHighlight5)
				{
					uIButtonHighlight5.inputEnabled = value.stackCount > 0;
				}
			}
		}
		firedOnce = true;
		if (totalCount <= 0)
		{
			buttonScript.enabled = false;
			normalButton.SetActive(false);
			greyButton.SetActive(true);
		}
	}
	
	/// <summary>
	/// The 0.7-second wait runs on scaled time while timeScale is 1. If the panel was closed in the
	/// meantime, or the toggle object is inactive, this closes it instead of freezing play.
	/// </summary>
	public virtual IEnumerator HandleOpenPause()
	{
		yield return new WaitForSeconds(0.7f);
		CombatHUD.Instance().GadgetPanelOpen = true;
		buttonScript.gameObject.GetComponent<Collider>().enabled = true;
		if (!buttonScript.gameObject.activeSelf || !isOpen)
		{
			StartCoroutine("HandleButtonClose");
		}
		else
		{
			// Freezing time also freezes any WaitForSeconds-based coroutine until
			// HandleButtonClose sets timeScale back to 1.
			Time.timeScale = 0f;
		}
		yield break;
	}
	
	public virtual IEnumerator HandleFirstTimePause()
	{
		yield return new WaitForSeconds(animGroup.GetClip("combat_invintory_in").length);
		yield break;
	}
	
	/// <summary>
	/// Delays the isOpen flag a quarter second after a toggle, so HandleOpenPause sees the panel as
	/// open only once this has run.
	/// </summary>
	public virtual IEnumerator CloseDelay()
	{
		yield return new WaitForSeconds(0.25f);
		isOpen = true;
		yield break;
	}
	
	/// <summary>
	/// Called by a tap on the panel to close it without using a gadget.
	/// </summary>
	public virtual void Tapped()
	{
		StartCoroutine("HandleButtonClose");
	}

	public virtual IEnumerator HandleButtonClose()
	{
		// doingIntro is read before the first yield. Stopping HandleIntro below clears the flag,
		// and reading it first keeps the pause button disabled when the intro closes the panel.
		bool shouldEnablePauseButton = !doingIntro;
		buttonScript.gameObject.GetComponent<Collider>().enabled = false;
		Time.timeScale = 1f;
		CombatHUD.Instance().GadgetPanelOpen = false;
		// A manual close also cancels the remaining automatic intro steps, and a pending open
		// pause, which CloseDelay's late isOpen would otherwise let freeze play.
		StopCoroutine("HandleIntro");
		doingIntro = false;
		StopCoroutine("HandleOpenPause");
		isOpen = false;
		animGroup.Play("combat_invintory_out");
		highlightObjectAnimation.Play("Gadgets_bracket_out");
		// timeScale was set to 1 above, so this wait lasts the clip's real length even after a
		// pause.
		yield return new WaitForSeconds(animGroup.GetClip("combat_invintory_out").length);
		if (shouldEnablePauseButton)
		{
			CombatHUD.Instance().EnablePauseButton();
		}
		buttonScript.gameObject.GetComponent<Collider>().enabled = true;
		btnGroup.SetActive(false);
		// Re-applies the grey-out after a close, which also covers a HandleGadgetActive restore
		// that happened while the panel was open.
		if (totalCount <= 0)
		{
			buttonScript.enabled = false;
			normalButton.SetActive(false);
			greyButton.SetActive(true);
		}
		yield break;
	}
	
	/// <summary>
	/// Forwards a van transition to the active gadget, if any, through Unity's SendMessage.
	/// </summary>
	public virtual void GadgetVanTransition()
	{
		if ((Object)gadgetObject != (Object)null)
		{
			gadgetObject.SendMessage("HandleVanTransition");
		}
	}
	
	/// <summary>
	/// Same forwarding as GadgetVanTransition, for a rooftop transition.
	/// </summary>
	public virtual void GadgetRoofTopTransition()
	{
		if ((Object)gadgetObject != (Object)null)
		{
			gadgetObject.SendMessage("HandleRooftopTransition");
		}
	}
	
	/// <summary>
	/// Timed intro: the toggle stays untouchable for 4 seconds, then InventoryClick toggles the
	/// panel. A close reached this way runs HandleButtonClose, which stops coroutines named
	/// HandleIntro, so the steps after that call depend on whether this one is still running.
	/// </summary>
	public virtual IEnumerator HandleIntro()
	{
		buttonScript.gameObject.GetComponent<Collider>().enabled = false;
		yield return new WaitForSeconds(4f);
		InventoryClick();
		yield return new WaitForSeconds(5f);
		// After another 5 seconds the panel is closed explicitly, unless a manual close has
		// already stopped this coroutine.
		StartCoroutine("HandleButtonClose");
		doingIntro = false;
		buttonScript.gameObject.GetComponent<Collider>().enabled = true;
		yield break;
	}
	
	/// <summary>
	/// Reported for every gadget used, in addition to each gadget's own activity challenge.
	/// </summary>
	public virtual void handleChallenges()
	{
		ChallengeManager.Instance().Notify("useAnyGadget");
	}
	
	/// <summary>
	/// Greys out and disables the main toggle while a gadget object exists, checking at the end of
	/// each frame. Unity's null comparison treats a destroyed object as null, so destroying the
	/// gadget ends the loop and restores the button.
	/// </summary>
	public virtual IEnumerator HandleGadgetActive()
	{
		buttonScript.enabled = false;
		normalButton.SetActive(false);
		greyButton.SetActive(true);
		while ((Object)gadgetObject != (Object)null)
		{
			yield return new WaitForEndOfFrame();
		}
		normalButton.SetActive(true);
		greyButton.SetActive(false);
		buttonScript.enabled = true;
		yield break;
	}
	
	/// <summary>
	/// Every gadget handler follows the same order. If the toggle object is inactive it only closes
	/// the panel. Otherwise, when the gadget has stock, it spawns the prefab, replaces and destroys
	/// any previous gadget, spends one unit, reports progress and closes. With no stock nothing
	/// happens and the panel stays open.
	/// </summary>
	public virtual void laserClicked()
	{
		if (!buttonScript.gameObject.activeSelf)
		{
			StartCoroutine("HandleButtonClose");
		}
		else if (playerEngine.GetCharacterInfo().GetGadgetInventory().Keys.Contains("GADGET_LASER") && playerEngine.GetCharacterInfo().GetGadgetInventory()["GADGET_LASER"].stackCount > 0)
		{
			// The prefab path is built from the resolution folder and an entry of gadget_objects,
			// giving for example Prefabs/_lowrez/ followed by that entry on low-resolution
			// devices.
			string path = "Prefabs/" + ((!RezPicker.IsLowRez) ? "_hirez/" : "_lowrez/") + upgrade_manager.gadget_objects[2];
			playerScript.gadget_object = ObjectRecycler.Instantiate(Resources.Load(path) as GameObject, Vector3.zero, Quaternion.identity);
			if ((Object)gadgetObject != (Object)null)
			{
				// The new gadget is spawned before the old one is destroyed, so
				// playerScript.gadget_object and gadgetObject end up pointing at the new instance.
				UnityEngine.Object.Destroy(gadgetObject);
			}
			gadgetObject = playerScript.gadget_object;
			((DroneManager)playerScript.gadget_object.GetComponent(typeof(DroneManager))).SetLevel(3);
			playerScript.Cheer(false);
			upgrade_manager.ModifyInventory("GADGET_LASER", -1);
			handleChallenges();
			StartCoroutine("HandleGadgetActive");
			// Each active Activity challenge keyed useLaserBot advances once per use.
			foreach (Challenge item in ChallengeManager.Instance().ActiveChallengeList)
			{
				if (item.ChallengeType == ChallengeTypes.Activity && item.KeyValue == "useLaserBot")
				{
					ChallengeManager.Instance().Progress(item.id);
					Debug.Log("Incremented Challenges");
				}
			}
			StartCoroutine("HandleButtonClose");
		}
	}
	
	/// <summary>
	/// Same flow as laserClicked, with the shield entry of gadget_objects, ShieldManager at level 3
	/// and the useShield challenge key.
	/// </summary>
	public virtual void shieldClicked()
	{
		if (!buttonScript.gameObject.activeSelf)
		{
			StartCoroutine("HandleButtonClose");
		}
		else
		{
			Debug.Log("Shields clicked");
			if (playerEngine.GetCharacterInfo().GetGadgetInventory().Keys.Contains("GADGET_SHIELD") && playerEngine.GetCharacterInfo().GetGadgetInventory()["GADGET_SHIELD"].stackCount > 0)
			{
				Debug.Log("We have sheilds");
				string path = "Prefabs/" + ((!RezPicker.IsLowRez) ? "_hirez/" : "_lowrez/") + upgrade_manager.gadget_objects[5];
				playerScript.gadget_object = ObjectRecycler.Instantiate(Resources.Load(path) as GameObject, Vector3.zero, Quaternion.identity);
				if ((Object)gadgetObject != (Object)null)
				{
					UnityEngine.Object.Destroy(gadgetObject);
				}
				gadgetObject = playerScript.gadget_object;
				((ShieldManager)playerScript.gadget_object.GetComponent(typeof(ShieldManager))).SetLevel(3);
				playerScript.Cheer(false);
				upgrade_manager.ModifyInventory("GADGET_SHIELD", -1);
				handleChallenges();
				StartCoroutine("HandleGadgetActive");
				foreach (Challenge item in ChallengeManager.Instance().ActiveChallengeList)
				{
					if (item.ChallengeType == ChallengeTypes.Activity && item.KeyValue == "useShield")
					{
						ChallengeManager.Instance().Progress(item.id);
						Debug.Log("Incremented Challenges");
					}
				}
				StartCoroutine("HandleButtonClose");
			}
		}
	}
	
	/// <summary>
	/// Same flow as laserClicked, but MagnetManager is set to level 1 and the challenge key is
	/// useEnergyMagnet.
	/// </summary>
	public virtual void pizzaCatcherClicked()
	{
		if (!buttonScript.gameObject.activeSelf)
		{
			StartCoroutine("HandleButtonClose");
		}
		else if (playerEngine.GetCharacterInfo().GetGadgetInventory().Keys.Contains("GADGET_PIZZACATCHER") && playerEngine.GetCharacterInfo().GetGadgetInventory()["GADGET_PIZZACATCHER"].stackCount > 0)
		{
			string path = "Prefabs/" + ((!RezPicker.IsLowRez) ? "_hirez/" : "_lowrez/") + upgrade_manager.gadget_objects[6];
			playerScript.gadget_object = ObjectRecycler.Instantiate(Resources.Load(path) as GameObject, Vector3.zero, Quaternion.identity);
			if ((Object)gadgetObject != (Object)null)
			{
				UnityEngine.Object.Destroy(gadgetObject);
			}
			gadgetObject = playerScript.gadget_object;
			((MagnetManager)playerScript.gadget_object.GetComponent(typeof(MagnetManager))).SetLevel(1);
			playerScript.Cheer(false);
			upgrade_manager.ModifyInventory("GADGET_PIZZACATCHER", -1);
			handleChallenges();
			StartCoroutine("HandleGadgetActive");
			foreach (Challenge item in ChallengeManager.Instance().ActiveChallengeList)
			{
				if (item.ChallengeType == ChallengeTypes.Activity && item.KeyValue == "useEnergyMagnet")
				{
					ChallengeManager.Instance().Progress(item.id);
					Debug.Log("Incremented Challenges");
				}
			}
			StartCoroutine("HandleButtonClose");
		}
	}
	
	/// <summary>
	/// Same flow as laserClicked, with CoinDroneManager at level 3 and the useCoiner challenge key.
	/// </summary>
	public virtual void coinMultiplierClicked()
	{
		if (!buttonScript.gameObject.activeSelf)
		{
			StartCoroutine("HandleButtonClose");
		}
		else if (playerEngine.GetCharacterInfo().GetGadgetInventory().Keys.Contains("GADGET_COINMULTIPLIER") && playerEngine.GetCharacterInfo().GetGadgetInventory()["GADGET_COINMULTIPLIER"].stackCount > 0)
		{
			string path = "Prefabs/" + ((!RezPicker.IsLowRez) ? "_hirez/" : "_lowrez/") + upgrade_manager.gadget_objects[12];
			playerScript.gadget_object = ObjectRecycler.Instantiate(Resources.Load(path) as GameObject, Vector3.zero, Quaternion.identity);
			if ((Object)gadgetObject != (Object)null)
			{
				UnityEngine.Object.Destroy(gadgetObject);
			}
			gadgetObject = playerScript.gadget_object;
			((CoinDroneManager)playerScript.gadget_object.GetComponent(typeof(CoinDroneManager))).SetLevel(3);
			playerScript.Cheer(false);
			upgrade_manager.ModifyInventory("GADGET_COINMULTIPLIER", -1);
			handleChallenges();
			StartCoroutine("HandleGadgetActive");
			foreach (Challenge item in ChallengeManager.Instance().ActiveChallengeList)
			{
				if (item.ChallengeType == ChallengeTypes.Activity && item.KeyValue == "useCoiner")
				{
					ChallengeManager.Instance().Progress(item.id);
					Debug.Log("Incremented Challenges");
				}
			}
			StartCoroutine("HandleButtonClose");
		}
	}
	
	/// <summary>
	/// Unlike the other gadgets this starts no HandleGadgetActive, so the main toggle is not greyed
	/// while the smoke bomb exists. It also plays a music transition and reports an achievement.
	/// </summary>
	public virtual void smokeBombClicked()
	{
		if (!buttonScript.gameObject.activeSelf)
		{
			StartCoroutine("HandleButtonClose");
		}
		else if (playerEngine.GetCharacterInfo().GetGadgetInventory().Keys.Contains("GADGET_SMOKEBOMB") && playerEngine.GetCharacterInfo().GetGadgetInventory()["GADGET_SMOKEBOMB"].stackCount > 0)
		{
			string path = "Prefabs/" + ((!RezPicker.IsLowRez) ? "_hirez/" : "_lowrez/") + upgrade_manager.gadget_objects[13];
			playerScript.gadget_object = ObjectRecycler.Instantiate(Resources.Load(path) as GameObject, Vector3.zero, Quaternion.identity);
			if ((Object)gadgetObject != (Object)null)
			{
				UnityEngine.Object.Destroy(gadgetObject);
			}
			gadgetObject = playerScript.gadget_object;
			((SBDroneManager)playerScript.gadget_object.GetComponent(typeof(SBDroneManager))).SetLevel(1);
			playerScript.Cheer(false);
			MusicManager musicManager = (MusicManager)ObjectRecycler.GOFind("SoundBank").GetComponent(typeof(MusicManager));
			if ((bool)musicManager)
			{
				// The transition cue depends on the upcoming level: a boss level whose name
				// contains Driving gets the drive-boss transition, and any other level gets the
				// normal level transition.
				LevelInfo levelInfo = GameSceneRoot.instance.peekNextLevelInfo();
				if (levelInfo.isBoss && levelInfo.levelName.Contains("Driving"))
				{
					musicManager.PlayDriveBoss_Trans();
				}
				else
				{
					musicManager.PlayLevelTransition();
				}
			}
			upgrade_manager.ModifyInventory("GADGET_SMOKEBOMB", -1);
			handleChallenges();
			AchievementManager.Instance().Notify(AchievementTypes.Action, "useSmokeBomb");
			foreach (Challenge item in ChallengeManager.Instance().ActiveChallengeList)
			{
				if (item.ChallengeType == ChallengeTypes.Activity && item.KeyValue == "useSmokeBomb")
				{
					ChallengeManager.Instance().Progress(item.id);
					Debug.Log("Incremented Challenges");
				}
			}
			StartCoroutine("HandleButtonClose");
		}
	}
}
