/*
 * Accumulates the player's ground travel into the static Distance total, shows it on a label and
 * reports it to challenges, achievements, saved data and analytics. Init must run first, because
 * it binds the player, resets the total and seeds the start position. Each frame's step is scaled
 * by mode (van or not) and also buffered for CheckUnsent.
 */
using UnityEngine;
using System.Collections;
using LitJson;

[System.Serializable]
public class DistanceTraveledScript : MonoBehaviour {

	public GameObject Player;
	ScoreManager score_manager;
	[System.NonSerialized]
	public static float Distance;
	float unsentDistance = 0f;
	Vector3 lastPosition = Vector3.zero;				
	/// <summary>
	/// A step longer than this in one frame is dropped, so a sudden position jump does not count as
	/// travel.
	/// </summary>
	float sanityCheckMax = 20.0f;
	float distanceScaleRooftops = 1.0f;
	float distanceScaleStreets = 0.2f;

	public UILabel Label;

	[System.NonSerialized]
	public static DistanceTraveledScript instance;

	void Awake(){
		instance = this;
	}

	void OnDestroy(){
		score_manager = null;
		Label = null;
	}

	public virtual void StartTrackingDistanceChallenges(){
		foreach(Challenge activeChallenge in ChallengeManager.Instance().ActiveChallengeList){
			if(activeChallenge.ChallengeType == ChallengeTypes.bonus && activeChallenge.KeyValue == "totalDistance"){
				StartCoroutine("HandleTrackingDistanceChallenges", activeChallenge.id);	
			}
		}
	}
	
	/// <summary>
	/// Loops until the object is gone, pushing the truncated total to the challenge every three
	/// seconds, one loop per matching bonus challenge.
	/// </summary>
	public virtual IEnumerator HandleTrackingDistanceChallenges(string challengeID){
		while(gameObject != null){
			ChallengeManager.Instance().ProgressToValue(challengeID, (int)Distance);
			yield return new WaitForSeconds(3);
		}
		
	}
	
	public virtual float GetDistance(){
		float distance = Distance;
		return distance;
	}

	public static DistanceTraveledScript GetInstance(){		
		return instance;
	}

	public virtual void Init() {
		Player = PlayerDataFunctions.GetPlayerObject();
		Distance = 0;
		// Only z is seeded; x keeps its earlier value.
		lastPosition.z = ScoreManager.distance_start;
		distanceScaleRooftops = GameDataManager.Instance().floatConstants["RUN_DISTANCE_SCALING_ROOFTOPS"];
		distanceScaleStreets = GameDataManager.Instance().floatConstants["RUN_DISTANCE_SCALING_STREETS"];
	}
	

	public virtual void Update () {
		if(Player == null)
            return;

		Vector3 change = Player.transform.position - lastPosition;
		change.y = 0;
		change.x = Mathf.Abs(change.x);
		change.z = Mathf.Abs(change.z);
		// The dot product with (1,1,1) sums the absolute x and z changes; moving 0.3 in x and 0.4
		// in z counts as 0.7, not 0.5.
		float distance = Vector3.Dot(Vector3.one, change);
		// This updates even when the step is rejected, so the next frame measures from the new
		// position.
		lastPosition = Player.transform.position;
		if(distance <= sanityCheckMax) {			
			distance = distance * (
				(VanController.Instance == null) ? distanceScaleRooftops : distanceScaleStreets);
			unsentDistance += distance;
			Distance += distance;
		
			int label_distance = (int) Mathf.Floor(Distance);
			Label.text = label_distance.ToString("#,###,###") + " M"; 
		
			// With a van present, notifications wait until the driving tutorial is no longer
			// needed; the buffer keeps growing meanwhile.
			if(VanController.Instance != null && LevelGenerator.instance != null && !LevelGenerator.instance.NeedsDrivingTutorial())
				CheckUnsent();
			else if(VanController.Instance == null)
				CheckUnsent();
		}

	}
	
	void CheckUnsent() {
		int notify_distance = 0;
		// The comparison is strict, so exactly 10 stays buffered; 25.3 sends 20 and keeps 5.3.
		while(unsentDistance > 10.0f) {
			notify_distance += 10;
			unsentDistance -= 10;
		}
		
		if(notify_distance > 0) {
			AchievementManager.Instance().Notify(AchievementTypes.Distance, "runDistance", notify_distance);
		}
	}
	
	void OnDisable () {
		int final_distance = (int) Mathf.Floor(Distance);
		
		if(final_distance < 0)
			final_distance = 0;
		
		SaveDataManager.Instance.SetSavedInt("Distance", final_distance);

		Analytics analytics = Analytics.GetInstance();
		if (analytics != null) {
			Analytics.Distance = final_distance;
		}
	}
}
