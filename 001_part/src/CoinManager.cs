using System;
using UnityEngine;

/// <summary>
/// A coin pickup on the rooftops. Touching it adds a coin to the run's score with the pickup
/// sound and effect, then the coin is switched off, so a recycled coin counts again when it is
/// switched back on.
/// </summary>
[Serializable]
public class CoinManager : MonoBehaviour
{
	private GameObject playerObject;
	private PlayerDataFunctions playerScript;

	public virtual void Start()
	{
		playerObject = PlayerDataFunctions.GetPlayerObject();
		playerScript = (PlayerDataFunctions)playerObject.GetComponent(typeof(PlayerDataFunctions));
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			ScoreManager.instance.addCoin(1);
			playerScript.AddCoin();
			gameObject.SetActive(false);
		}
	}
}
