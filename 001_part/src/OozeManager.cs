/*
 * Counts mutagen pickups. Each enable adds to the spawned tally when an Analytics instance exists.
 * When the Player enters the trigger, it adds one Ooze to the account, updates the player's ooze
 * and multiplier bonus, then deactivates the object.
 */
using UnityEngine;

[System.Serializable]
public class OozeManager : MonoBehaviour {
	
	private GameObject playerObject;
	private PlayerDataFunctions playerScript;
	public CoinManager coinManager;

	public virtual void OnEnable()
    {
		Analytics analytics = Analytics.GetInstance();

		if(analytics != null)
        {
			Analytics.mutagenSpawned += 1;
		}
	}

	// Use this for initialization
	public virtual void Start () {
		playerObject = PlayerDataFunctions.GetPlayerObject();
		playerScript = (PlayerDataFunctions)playerObject.GetComponent(typeof(PlayerDataFunctions));
	}
	
	// Update is called once per frame
	public virtual void Update () {
		
	}
	
	public virtual void OnTriggerEnter(Collider other){
		if(other.gameObject.CompareTag("Player")){
            AccountManager.Instance().Ooze = AccountManager.Instance().Ooze + 1;

            playerScript.AddOoze ();
			PlayerDataFunctions.instance.StartOozeMultiBonus(1);
			// If this object is enabled again, OnEnable counts it as another spawn.
			gameObject.SetActive(false);
			
			Analytics analytics = Analytics.GetInstance();

			if(analytics != null)
            {
				Analytics.mutagenPickedUp += 1;
			}
		}
	}
}
