/*
 * On Start, unless the last level was a boss level, this picks how many hover enemies the current
 * difficulty gets, using a weighted draw. It spreads that many spawn distances evenly along the
 * run, with random jitter, and a coroutine instantiates a random prefab each time the van passes
 * the next distance. Spawned enemies register themselves into a static list shared by every
 * instance. CleanupEnemies and MoveToCentre act on that list, and Start must create the list
 * before any RegisterEnemy call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class HoverEnemyManager : MonoBehaviour
{
	[SerializeField] GameObject[] possibleEnemies;
	/// <summary>
	/// Static, so registrations from every level instance land in the same list until
	/// CleanupEnemies replaces it.
	/// </summary>
	[System.NonSerialized] static List<HoverEnemy> currentHoverEnemies;

	List<float> listOfPositionsToSpawnEnemiesAt;
	
	public void Start() {
		if (GameSceneRoot.instance.getLastLevelInfo().isBoss) {
			return;
		}
		
		// The list is created only once and kept across scenes, so enemies registered earlier stay
		// in it.
		if(currentHoverEnemies == null) {
			currentHoverEnemies = new List<HoverEnemy>();
		}
		
		if(possibleEnemies.Length <= 0) {
			Debug.LogError("No Hover enemies configured for current level!!!!");
			return;
		}
		
		// A single null prefab aborts all spawning, because the coroutine may pick any index.
		for(int iter = 0; iter < possibleEnemies.Length; iter++) {
			if(possibleEnemies[iter] == null) {
				Debug.LogError("this.possibleEnemies has a null in it at position: " + iter);
				return;
			}
		}
		
		int numToSpawn = determineHowManyEnemiesToSpawn();

		if(numToSpawn <= 0) {
			return;
		}
		
		float totalLengthOfRun = LevelGenerator.instance.runLength * 10;
		// Dividing by numToSpawn + 1 leaves a gap before the first enemy and after the last. With
		// a total of 100 and 3 enemies the spacing is 25, giving base positions 25, 50 and 75.
		float levelLengthPerEnemy = totalLengthOfRun/(numToSpawn + 1);
		
		float maxVariationOnSpawnPositions = GameDataManager.Instance().floatConstants["MAX_VARIATION_ON_HOVER_ENEMIES_START_POSITION"];
		
		listOfPositionsToSpawnEnemiesAt = new List<float>();
		
		for(int currentEnemey = 0; currentEnemey < numToSpawn; currentEnemey++) {
			// Each position gets its own offset drawn between minus and plus the configured
			// variation, so neighbouring enemies can move closer together or further apart.
			listOfPositionsToSpawnEnemiesAt.Add( (currentEnemey + 1) * levelLengthPerEnemy + Random.Range(-maxVariationOnSpawnPositions, maxVariationOnSpawnPositions));
		}
		
		// Spawning is started only outside the tutorial, where the step is negative.
		if(LevelGenerator.instance.currentTutorialStep < 0) {
			StartCoroutine("HandleSpawningHoverEnemies");
		}
	}
	
	int determineHowManyEnemiesToSpawn() {
		int difficulty = GameSceneRoot.instance.gameDifficultyLevel;
		
		if(!GameDataManager.Instance().hoverEnemyFrequencies.ContainsKey(difficulty))
		{
			Debug.LogError("No Hover Enemy Frequencies for difficulty : " + difficulty);
			return 0;
		}
		
		List<HoverEnemyFrequency> availableEntries = GameDataManager.Instance().hoverEnemyFrequencies[difficulty];
		
		if(availableEntries.Count <= 0)
		{
			Debug.LogError("Um, I'm not sure how this happened but the selection list was empty, but there was a list");
			return 0;
		}
		
		// The weights and objects are built in step, so index i of each list refers to the same
		// frequency entry.
		List<float> selectionWeights= new List<float>();
		List<object> selectionObjects = new List<object>();
		for(int i = 0; i < availableEntries.Count; i++)
		{
			if(availableEntries[i] == null)
			{
				Debug.LogError("There was a null in the selection list for difficulty: " + difficulty + " at item: " + i);
				return 0;
			}
			selectionWeights.Add(availableEntries[i].weight);
			selectionObjects.Add(availableEntries[i]);
		}
		
		HoverEnemyFrequency selectedEntry = ComplexGuiUtilities.GetWeightedSelection(selectionWeights, selectionObjects) as HoverEnemyFrequency;
		
		if(selectedEntry == null) {
			Debug.LogError("Not sure how but the selectedEntry was null for difficutly " + difficulty);
			return 0;
		}
		
		Debug.Log("Ended up picking: " + selectedEntry.numberOfEnemeis);
		
		return selectedEntry.numberOfEnemeis;
	}
	
	public IEnumerator HandleSpawningHoverEnemies () {
		for(int currentEnemey = 0; currentEnemey < listOfPositionsToSpawnEnemiesAt.Count; currentEnemey++) {
			
			// Polls every half second until the van has covered this enemy's distance and the
			// tutorial step is exactly -1, so spawns run in list order.
			while(VanDriver.Instance.getDistanceTraveled() < listOfPositionsToSpawnEnemiesAt[currentEnemey] 
				|| LevelGenerator.instance.currentTutorialStep != -1) {
				yield return new WaitForSeconds(0.5f);
			}
			
			// The integer overload of Random.Range excludes its upper bound, so any configured
			// prefab can be chosen.
			GameObject selectedPrefab = possibleEnemies[Random.Range(0, possibleEnemies.Length)];
			GameObject newEnemy = Instantiate(selectedPrefab) as GameObject;
			newEnemy.SetActive(true);
		}
	}
	
	public static void RegisterEnemy(HoverEnemy enemy) {
		if(enemy != null) {
				currentHoverEnemies.Add(enemy);
		}
	}
	
	public static void DeregisterEnemy(HoverEnemy enemy) {
		if(enemy != null) {
				currentHoverEnemies.Remove(enemy);
				// Removal and destruction happen together, so a deregistered enemy is gone from
				// both the list and the scene.
				Destroy(enemy.gameObject);
		}
	}
	
	public static void CleanupEnemies() {
		foreach(HoverEnemy enemy in currentHoverEnemies) {
			if(enemy != null && enemy.gameObject != null) {
				Destroy(enemy.gameObject);
			}
		}
		// Replacing the list, rather than clearing it, also discards any null entries left by
		// enemies that were already destroyed.
		currentHoverEnemies = new List<HoverEnemy>();
	}
	
	public static void MoveToCentre() {
		foreach(HoverEnemy enemy in currentHoverEnemies) {
			if(null != enemy) {
				// Every registered enemy is sent lane 1.
				enemy.SwitchLanes(1);
			}
		}
	}
}
