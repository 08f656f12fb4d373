using UnityEngine;
using System.Collections;

/*
 * Terror Pod Class
 * 
 * Controls the logic of the terror pod mini boss
 */
[System.Serializable]
public class TerrorPod : MonoBehaviour
{
	/// <summary>
	/// True from the start of HugPlayer until stopTerrorizing, even when the hug itself is refused
	/// by canTerrorize or playerDead.
	/// </summary>
	public bool isTerrorizing;							// <param> is the terror pod currently messing up the player?

	[System.NonSerialized]
	public static TerrorPod Instance;					// <param> reference to instance

	public bool canTerrorize;							// <param> can the terror pod do anything in this state
	
	public Vector3 DrivingNear;
	public Vector3 DrivingFar;
	public Vector3 WalkingNear;
	public Vector3 WalkingFar;

	public bool playerDead;					// <param> is the player dead?
	public bool hasPlayedSoundRecently;		// <param> is the terror pod on a cool down for sound?

	/// <summary>
	/// Unity builds MonoBehaviours through this constructor, so these act as defaults that
	/// serialized Inspector values overwrite.
	/// </summary>
	public TerrorPod(){
		this.canTerrorize = true;
		
		this.DrivingNear = new Vector3 (0, 5, 0);
		this.DrivingFar = new Vector3 (0, 25, 0);
		this.WalkingNear = new Vector3 (0, 0.5f, -1);
		this.WalkingFar = new Vector3 (0, 5, -10);
	}

	/*
	 * <summary>start this component</summary>
	 */   
	public virtual void Awake(){
		// Last one to wake wins; with several pods in a scene only one is reachable through
		// Instance.
		TerrorPod.Instance = this;
	}
	
	/// <summary>
	/// Overrides the WalkingNear default with the player's current mount position; with no
	/// PlayerController the constructor default stays.
	/// </summary>
	public virtual void Setup ( ){
		if ( PlayerController.Instance != null )
			this.WalkingNear = PlayerController.Instance.podDangerMount.transform.position;
	}
	
	/*
	 * <summary>played a randomized sound from the terror pod</summary>
	 */
	public virtual void  playRandomSound ( ){
		
		int state = PlayerDataFunctions.instance.GetPlayerController().GetState();
		// A state can't equal both 0 and 1, so this condition always holds and the voice line
		// plays on every call.
		if ( state != 0 || state != 1 || !VanController.isDrivingWithInstanceCheck() ) {
			
			PlayerDataFunctions.instance.Play_VO(VO_Type.NearDeath);
						
			// Started by name so StopCoroutine with the same string can halt it; a second call
			// while one is running starts another cooldown alongside it.
			StartCoroutine("HandleSoundCoolDown" );
		}
	}
	
	/*
	 * <summary>cooldown for playing a sound</summary>
	 */
	public virtual System.Collections.IEnumerator HandleSoundCoolDown (){

		hasPlayedSoundRecently = true;
		yield return new WaitForSeconds (10);
		hasPlayedSoundRecently = false;
	}
	
	/*
	 * <summary>stop terrorizing the player</summary>
	 */
	public virtual void  stopTerrorizing ( bool isComingFromTurtleTime  ){
		// Only the turtle-time exit moves the pod back to the origin; the normal exit leaves it
		// wherever the hug ended.
		if(isComingFromTurtleTime)
			this.transform.position = Vector3.zero;
		// Both are stopped by name before the cooldown restarts, so two CoolDown runs never
		// overlap and a hug in progress ends here.
		StopCoroutine( "CoolDown" );
		StopCoroutine( "HandleHug" );
		this.isTerrorizing = false;
		// HugPlayer does nothing until CoolDown puts this back to true about 4 seconds later.
		this.canTerrorize = false;
		ScoutPodManager.Instance.keepIdle = false;
		StartCoroutine( "CoolDown" );
	}
	
	/*
	 * <summary>cool down for this terror pod</summary>
	 */
	public virtual System.Collections.IEnumerator  CoolDown ( ){
		// Two 2-second waits, 4 seconds in total before the pod may terrorize again.
		yield return new WaitForSeconds ( 2 );

		yield return new WaitForSeconds (2);
		this.isTerrorizing = false;
		this.canTerrorize = true;
	}
	
	/*
	 * <summary>moves the terror pod onto the player and starts hugging</summary>
	 */
	public virtual void  HugPlayer ( ){
		this.isTerrorizing = true;
		// Clears any earlier hug first, so at most one HandleHug loop drives the position.
		StopCoroutine( "HandleHug" );
		
		if ( this.canTerrorize && !this.playerDead ) {
			// With a van present, hugging only starts outside turtle time; in turtle time neither
			// branch runs and isTerrorizing stays true with nothing moving the pod.
			if ( VanController.Instance != null && !VanController.Instance.isInTurtleTime () ) {
				Vector3 mount = PlayerController.Instance.podDangerMount.transform.position;
				// Placed 1 unit behind the mount on z.
				this.transform.position = new Vector3 ( mount.x, mount.y, mount.z - 1 );
				StartCoroutine( ShellRaiserController.instance.RealInPod () );
				StartCoroutine( "HandleHug" );
			} else if ( VanController.Instance == null ) {
				Vector3 mount = PlayerController.Instance.podDangerMount.transform.position;
				this.transform.position = new Vector3 ( mount.x, mount.y, mount.z - 1 );
				StartCoroutine( PlayerController.Instance.RealInPod () );
				StartCoroutine( "HandleHug" );
			}
		}
	}
	
	/*
	 * <summary>cool down for the terror pod while hugging the player</summary>
	 */
	public virtual System.Collections.IEnumerator  HandleHug ( ){
		bool condition = true;
		
		// The branch is chosen once on entry; later changes to the van or turtle time are only
		// caught by the loop's own conditions.
		if ( VanController.Instance != null && !VanController.Instance.isInTurtleTime ()) {
			
			// while pod is still in trigger - constantly move pod
			while( SpeedMeter.instance.isInDangerZone == condition && this.playerDead == false && VanController.Instance != null && this.canTerrorize != false ){
				
				// With no danger zone object the pod waits in place and keeps looping until the
				// player leaves the zone.
				if( ShellRaiserController.instance.scoutPodDangerzone == null ){
					// no danger zone object for the scout pod - just wait
					yield return new WaitForSeconds ( 0.01f );
				} else {
					this.transform.position = ShellRaiserController.instance.scoutPodDangerzone.transform.position;
					
					yield return new WaitForSeconds ( 0.01f );
				}
				
			}
			
			// player got out, reset terrorizing flag
			this.stopTerrorizing ( false );
			this.isTerrorizing = false;
		} else {
			// while pod is still in trigger - constantly move pod
			while( SpeedMeter.instance.isInDangerZone == condition && this.playerDead == false && this.canTerrorize != false ){
				
				Vector3 bestPlace = PlayerController.Instance.podDangerMount.transform.position;
				// Clamped so the pod never drops below the player's starting height, for example
				// while the player slides or falls.
				if( bestPlace.y < PlayerController.Instance.startingYPos ){
					bestPlace.y = PlayerController.Instance.startingYPos;
				}
			
				this.transform.position = bestPlace;
				yield return new WaitForSeconds ( 0.01f );
			}
			
			// player got out, reset terrorizing flag
			this.stopTerrorizing ( false );
			this.isTerrorizing = false;
		}
		
	}
}
