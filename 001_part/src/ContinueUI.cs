/*
 * Runs the pay-to-continue screen: a countdown drains a fill sprite, and a click spends Ooze from
 * the account to revive the player or, if the balance is short, opens a confirmation popup or a
 * store purchase. Init must run first, because it loads the escalating cost list and the timer
 * length and caches the player controller. StartCountDown launches HandleTimer, which calls TimeUp
 * at zero. TimeUp sets passedPointOfNoRestart, after which clicks and restarts do nothing, then
 * logs analytics, banks collected coins and calls HandleWheelOfPizza. Whether
 * VanController.Instance exists decides between the driving revive and the turtle-saver revive
 * throughout.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ContinueUI : MonoBehaviour 
{

	PlayerController player_script;
	PlayerDataFunctions player_data;
	public GameObject Turtle;
		
	public float currentTime = 0;
	public UISprite fillSprite;			
	public int continueCost = 0;		
	public int continueCostMax = 0;		
	public UILabel costLabel;			
	public LoadingStoreUI loadingUI;
	public GameObject continueCheck;
	public GameObject nabiContinueCheck;
	
	public UILabel timerLabel;
	
	public GameObject buttonObject;
	
	public UIButtonMessage buttonToDisable;
	
	public List<UIWidget> buttonPieces = new List<UIWidget>();
			
	float timerMax = 0;

	/// <summary>
	/// Holds the continue prices parsed by Init from a comma-separated constant, and costIndex
	/// selects the current one.
	/// </summary>
	UnityScript.Lang.Array costs = new UnityScript.Lang.Array();
	int  costIndex = 0;
	
	/// <summary>
	/// Set while a confirmation popup is open, so HandleTimer keeps looping without draining the
	/// time.
	/// </summary>
	bool timerPaused = false;
	/// <summary>
	/// Set by TimeUp and cleared only by StartCountDown, so it blocks OnClick and RestartCountDown
	/// for the rest of the ending.
	/// </summary>
	bool passedPointOfNoRestart = false;

	public virtual void Init()
	{
		if ( continueCheck != null )
			continueCheck.SetActive(false);
		
		if ( timerLabel != null && timerLabel.gameObject != null ) timerLabel.gameObject.SetActive(false);
		
		string theList = GameDataManager.Instance().stringConstants["CONTINUE_COST_LIST"];
		string[] costStrings = theList.Split(new char[]{','});
		
		int index = 0;
		foreach ( string s in costStrings )
		{
			costs[index] = UnityScript.Lang.UnityBuiltins.parseInt(s);
			index++;
		}

		// With a list such as 10,20,40, the first continue costs 10.
		continueCost = (int)costs[costIndex];
		
		timerMax = GameDataManager.Instance().floatConstants["CONTINUE_TIMER"];
		costLabel.text = "" + continueCost;
		
		player_script = ( PlayerController ) PlayerDataFunctions.GetPlayerObject().GetComponent<PlayerController>();
	}
	
	public virtual void StartCountDown()
	{
		timerPaused = false;
		passedPointOfNoRestart = false;
		
		StartCoroutine("HandleTimer");
		
		if ( VanController.Instance != null )
			VanController.Instance.OnCountdown();
	}
	public virtual void StopCountDown()
	{
		StopCoroutine("HandleTimer");
	}	
	
	/// <summary>
	/// A restart starts the count again from the full timerMax instead of resuming it.
	/// </summary>
	public virtual void RestartCountDown()
	{
		if ( passedPointOfNoRestart) 
			return;
		
		StopCountDown();
		StartCountDown();
	}
	
	/// <summary>
	/// Plays a visible three-second countdown and then revives the player without charging Ooze.
	/// The label shows the rounded remaining seconds, so 2.6 seconds left shows 3.
	/// </summary>
	public virtual IEnumerator ReplayCountDown()
	{
		buttonObject.SetActive(false);
		float startTime = Time.timeSinceLevelLoad;
		float endTime = startTime + 3.0f;
		timerLabel.gameObject.SetActive(true);
		while(Time.timeSinceLevelLoad < endTime)
		{
			timerLabel.text = Mathf.Round(endTime-Time.timeSinceLevelLoad)+"";
			yield return new WaitForEndOfFrame();
		}
		timerLabel.gameObject.SetActive(false);

		Analytics analytics = Analytics.GetInstance();
		if (analytics != null) {
			Analytics.Distance = (int)DistanceTraveledScript.Distance;
			analytics.LogUserContinued(continueCost);			
		}

		if( VanController.Instance != null )
		{
			VanController.Instance.ResetDriving();
			player_script.HideTurtleSaver();
			TerrorPod.Instance.stopTerrorizing(false);
		}
		else
		{
			// The pre-decrement loop yields seven frames rather than eight, because it stops once
			// the counter reaches 0.
			int delayFrames = 8;
			while (--delayFrames > 0)
			{
				yield return null;
			}
				
			player_script.HideTurtleSaver();
			player_script.DoTurtleSaver(1);
		}
		
		buttonObject.SetActive(true);
		
		TerrorPod.Instance.playerDead = false;

	}
	
	public virtual System.Collections.IEnumerator OnClick()
	{		
		if ( passedPointOfNoRestart )
			yield break;
		
		// A paid continue stops the timer, charges the current cost and moves the price along the
		// list.
		if ( AccountManager.Instance().Ooze >= continueCost)
		{			
			StopCoroutine("HandleTimer");
			SOLRALIOPlayHaven.playerLostToBaxter = false;
			SOLRALIOPlayHaven.playerLostToKrang = false;
			
			timerPaused = false;
			
			AccountManager.Instance().Ooze = AccountManager.Instance().Ooze - continueCost;	
			
			Analytics analytics = Analytics.GetInstance();

			if ( analytics != null )
			{
				Analytics.Distance = (int) DistanceTraveledScript.Distance;
				analytics.LogUserContinued (continueCost);			
			}

			if( VanController.Instance != null )
			{
				VanController.Instance.ResetDriving();
				player_script.HideTurtleSaver();
				TerrorPod.Instance.stopTerrorizing(false);
			}
			else
			{
				int delayFrames = 8;
				while (--delayFrames > 0)
				{
					yield return null;
				}
				player_script.HideTurtleSaver();
				player_script.DoTurtleSaver(1);
			}
			
			TerrorPod.Instance.playerDead = false;
			
			
			// The index climbs by one for each paid continue and then stays on the last entry, so
			// with three prices every continue after the second costs the third price.
			if (costIndex < costs.Count - 1)
			{
				costIndex++;
				continueCost = (int)costs[costIndex];
			}
			else
				continueCost = (int)costs[costIndex];
			
			costLabel.text = "" + continueCost;
		}
		else
		{
			// On Fire TV a short balance ends the run at once.
			if (RezPicker.Instance.UsingFireTV)
				StartCoroutine(TimeUp());
			else
			{
				if (!StoreManager.Instance().PurchaseInProgress)
				{
					if (RezPicker.Instance.IsInNabiMode())
					{
						timerPaused = true;
						nabiContinueCheck.SetActive(true);
						yield break;
					}
					else
					{
						timerPaused = true;
						continueCheck.SetActive(true);
					}
				}
			}
		}
	}
	
	public virtual void OnCompleteGame()
	{
		StartCoroutine(TimeUp());	
	}
	
	public virtual void BuyMoreMutagen()
	{
		Debug.Log("IAP: Buying more mutagen");
		continueCheck.SetActive(false);

		loadingUI.Open();		
		// Moves the panel off-screen while the store is busy, and each store callback moves it
		// back to x 0.
		Vector3 position = this.transform.localPosition;
		position.x = 2000;
		this.transform.localPosition = position;
		StoreManager.Instance().purchaseSuccessful = OnPurchaseSuccess;
		StoreManager.Instance().purchaseFailure = OnPurchaseFail;
		StoreManager.Instance().purchaseCancelled = OnPurchaseCancelled;
		
		string purchaseString = "OOZE_PURCHASE_4";
		// Picks the first OOZE product, in the dictionary's enumeration order, whose reward covers
		// the shortfall. For example, a cost of 40 with a balance of 15 needs a reward of at least
		// 25. If none qualifies, it falls back to OOZE_PURCHASE_4.
		int bigAmount = (int)costs[costIndex];
		foreach(KeyValuePair<string, Purchase> entry in StoreManager.Instance().availableProducts)
		{
			if(!entry.Key.Contains("OOZE"))
				continue;
			
			if(entry.Value.amountToReward >= bigAmount - AccountManager.Instance().Ooze)
			{
				purchaseString = entry.Key;
				break;
			}
		}
		
		StoreManager.Instance().PurchaseProduct(purchaseString);
	}

	/// <summary>
	/// Each callback first unregisters all three store handlers so that a later purchase cannot
	/// call into this screen. On success, OnClick runs again to charge the newly bought Ooze.
	/// </summary>
	public virtual void OnPurchaseSuccess(Purchase purchase)
	{
		StoreManager.Instance().purchaseSuccessful = null;
		StoreManager.Instance().purchaseFailure = null;
		StoreManager.Instance().purchaseCancelled = null;
		
		Vector3 position = this.transform.localPosition;
		position.x = 0;
		this.transform.localPosition = position;
		
		loadingUI.Close();
		StartCoroutine(OnClick());
	}
	
	/// <summary>
	/// A failed or cancelled purchase clears the pause and restarts the full countdown.
	/// </summary>
	public virtual void OnPurchaseFail(string error)
	{
		StoreManager.Instance().purchaseSuccessful = null;
		StoreManager.Instance().purchaseFailure = null;
		StoreManager.Instance().purchaseCancelled = null;

		Vector3 position = this.transform.localPosition;
		position.x = 0;
		this.transform.localPosition = position;
		
		loadingUI.Close();
		timerPaused = false;
		RestartCountDown();
		Debug.LogError(error);
		
	}
	
	public virtual void OnPurchaseCancelled()
	{

		StoreManager.Instance().purchaseSuccessful = null;
		StoreManager.Instance().purchaseFailure = null;
		StoreManager.Instance().purchaseCancelled = null;

		Vector3 position = this.transform.localPosition;
		position.x = 0;
		this.transform.localPosition = position;
		
		loadingUI.Close();
		timerPaused = false;
		RestartCountDown();
		Debug.LogError("Purchase Cancelled");
	}
	
	/// <summary>
	/// When the app goes to the background, the timer restarts from full unless a popup has paused
	/// it.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if(pause && !timerPaused)
			RestartCountDown();
	}
	
	/// <summary>
	/// The local currentTime hides the field, so the countdown runs on the local value. When it is
	/// not paused it loses Time.deltaTime each frame, and the fill is the remaining fraction: with
	/// timerMax 5 and 2.5 left the fill is 0.5. If timerMax is 0, the loop is skipped and TimeUp
	/// runs at once.
	/// </summary>
	public virtual IEnumerator HandleTimer()
	{	
		this.currentTime = 0;
		float currentTime = timerMax;
		Debug.Log("$#$#$#$#$HandleTimer called================" + currentTime);
		
		while(currentTime > 0)
		{
			if(!timerPaused)
			{			
				currentTime -= Time.deltaTime;
				fillSprite.fillAmount = currentTime/timerMax;
			}
			yield return new WaitForEndOfFrame();
		}
				
		StartCoroutine(TimeUp());		
	}
	
	/// <summary>
	/// The flag is set before the frame delay, so clicks made during the delay are already ignored.
	/// In driving mode the player is lifted, with a two-second wait, before the end-of-stage work.
	/// </summary>
	public virtual IEnumerator TimeUp()
	{
		if(VanController.Instance != null && VanController.isDrivingWithInstanceCheck())
			VanController.Instance.HandleEndGame();
			
		Debug.Log(" NO clicked ");
		passedPointOfNoRestart = true;
		
		int delayFrames = 8;
		while (--delayFrames > 0)
		{
			yield return null;
		}
		
		if( VanController.Instance != null )
		{
			StartCoroutine(ScoutPodManager.Instance.LiftPlayer());
			yield return new WaitForSeconds(2);
		}
		
		if( player_data == null )
		{
			// Looks up the player components lazily on the first call and refreshes the cached
			// controller along with them.
			player_data = ( PlayerDataFunctions ) PlayerDataFunctions.GetPlayerObject().GetComponent<PlayerDataFunctions>();
			player_script = (PlayerController) PlayerDataFunctions.GetPlayerObject().GetComponent<PlayerController>();
			if( player_data == null )
				Debug.Log(" ERROR:   player script null \n\n");
		}		

		Analytics analytics = Analytics.GetInstance();
		if (analytics != null) {
			Analytics.Distance = (int)DistanceTraveledScript.Distance;
			analytics.LogUserDidntContinue(continueCost);			
			
			LevelInfo lastLevelInfo = GameSceneRoot.instance.getLastLevelInfo();		
			// The first argument is true when the last level's name does not contain "Driving".
			analytics.sendEndOfStageAnalytics(lastLevelInfo.levelName.IndexOf("Driving") < 0, lastLevelInfo.isBoss, false);
		}

		player_script.HideTurtleSaver();

		
		// Adds the coins collected in the run to the account balance.
		AccountManager.Instance().Coins = AccountManager.Instance().Coins + PlayerDataFunctions.GetScoreManager().coinCount; 
		
		if(VanController.Instance != null)
			VanController.Instance.OnGameEnded();

		player_script.HandleWheelOfPizza();
	}
	
	public ContinueUI()
	{
	}
}
