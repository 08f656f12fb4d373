/*
 * Drives the scout pod that captures the player: it positions the pod, plays its animation clips
 * and audio, and switches the laser and capture orb on and off. Init must run before Update does
 * anything, because Update returns early until Init has cached the player components.
 * StartGrabPlayer is the capture entry point and picks a path by whether a VanController exists
 * and whether it reports turtle time. The keepIdle flag is shared between ApprochAndIdle, which
 * loops while it is true, and LiftPlayer, which clears it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ScoutPodManager : MonoBehaviour
{
    private GameObject playerObject;
    private PlayerDataFunctions playerScript;
    private PlayerController playerEngine;
    private CheatMenuScript cheat_script;
    private SpeedMeter speed_meter;
    
    
    
    
    /// <summary>
    /// Only ResetPod writes this flag and the next one, setting both to false.
    /// </summary>
    private bool in_position;
    
    private bool grab_player;
    
    /// <summary>
    /// Serialized offsets and speed; the methods shown here do not read them.
    /// </summary>
    public Vector3 start_offset= new Vector3(0f, 3f, 10f);
    
    public Vector3 stop_offset= new Vector3(0f, 1f, 0.1f);
    
    public float speed= 3;
    
    public Animation animationTarget;
    
    
    
    public AnimationClip death_sequence_anim;
    
    public AnimationClip lowEnergyIdleAnimation;
    
    public AnimationClip approachShellraiserAnimation;
    
    public AnimationClip continueIdleAnimation;
    
    public AnimationClip shellraiserPickup;
    
    public AnimationClip rooftopIdleAnimation;
    
    public AnimationClip rooftopFailedGrabAnimation;
    
    public AnimationClip streetsFailedGrabAnimation;
    
    public AnimationClip intro_sequence_anim;
    
    
    public AnimationClip idle_anim;
    
    
    
    public GameObject laser_object;
    
    private LineRenderer laser_renderer;
    
    public GameObject laser_particle;
    
    public GameObject capture_orb;
    
    public AudioClip beam_sequence_audio;
    
    public AudioClip pod_sound;
    
    public AudioClip intro_sequence_audio;
    
    public AudioClip[] captureSoundClips;

    public bool followingPlayer = false;

    public string introAnimationName;

    public bool keepIdle = true;

    /// <summary>
    /// Cached clip name from Init; Update passes it to IsPlaying and OnAnimationTime on every
    /// frame.
    /// </summary>
    string deathSeqAnimName;

    /// <summary>
    /// Static handle set in Awake, so the most recently awakened pod wins; OnDestroy sets it back
    /// to null.
    /// </summary>
    public static ScoutPodManager Instance;
    
    public virtual void Awake (  ) 
    {
        Instance = this;
    }
    
    public virtual void OnDestroy (  ) 
    {
        Instance = null;
    }
    
    public virtual void Start (  ) 
    {
    }
    
    /// <summary>
    /// Requires death_sequence_anim to be assigned, because its name is read first. The laser,
    /// capture orb and cheat menu are optional, and each is null-checked. The AudioSource is set to
    /// loop before the pod sound plays.
    /// </summary>
    public virtual void Init (  ) 
    {
        deathSeqAnimName = death_sequence_anim.name;
        
        playerObject = PlayerDataFunctions.GetPlayerObject() ;
        playerScript = ( PlayerDataFunctions ) playerObject.GetComponent( typeof( PlayerDataFunctions ) ) ;
        playerEngine = ( PlayerController ) playerObject.GetComponent( typeof( PlayerController ) ) ;
        speed_meter = ( SpeedMeter ) ObjectRecycler.GOFind( "SpeedMeter" ).GetComponent( typeof( SpeedMeter ) ) ;
        if (  laser_object  )
        {
            laser_renderer = ( LineRenderer ) laser_object.GetComponent( typeof( LineRenderer ) ) ;
            laser_object.SetActive(false);
        }
        if ( capture_orb  )
        {
            capture_orb.SetActive(false);
        }
        GameObject cheatMenuRef = ObjectRecycler.GOFind( "CheatMenuObject" );
        if (cheatMenuRef)
            cheat_script = ( CheatMenuScript ) cheatMenuRef.GetComponent( typeof( CheatMenuScript ) ) ;
        GetComponent<AudioSource>().loop = true;
        TSGame.GetInstance().PlaySound( base.gameObject, pod_sound, false, false, false ) ;
    }
    
    /// <summary>
    /// animTarget is cast to string and used to index the animationTarget component. The method
    /// returns true once that state's playback time passes timeTarget, for example 1.2 &gt; 1 gives
    /// true.
    /// </summary>
    public virtual  bool  OnAnimationTime (   object  animTarget  ,   float  timeTarget  )  
    {
        Animation objAnimation = animationTarget;
        float currentAnimTime = objAnimation[(string)animTarget].time;
        return currentAnimTime > timeTarget ? true : false;
    }
    
    public virtual void Update()
    {
        // Stays null until Init runs, so the pod does nothing before that.
        if (playerScript == null)
            return;

        // While the cheat menu's no-death mode is on, the orb is neither hidden nor moved.
        if (cheat_script && cheat_script.noDeathActive())
        {
            return;
        }
        // One second into the death sequence the orb is hidden, and the follow step below then
        // skips it.
        if (animationTarget.IsPlaying(deathSeqAnimName) &&  OnAnimationTime(deathSeqAnimName, 1))
        {
            if (capture_orb)
                capture_orb.SetActive(false);
        }
        if (capture_orb && capture_orb.activeInHierarchy)
        {
            // Keeps the active orb on the player's puppet, half a unit higher.
            capture_orb.transform.position = playerScript.puppet.position;
            float newY = capture_orb.transform.position.y + 0.5f;
            Vector3 newPos = capture_orb.transform.position;
            
            //Make new position
            newPos.y = newY;
            capture_orb.transform.position = newPos;
        }
    }

    /// <summary>
    /// Returns the pod to its idle state: both flags cleared, the idle clip playing, the orb
    /// hidden, the pod at the world origin and its looping audio restarted.
    /// </summary>
    public virtual void ResetPod()
    {
        in_position = false;
        grab_player = false;
		animationTarget.Play(idle_anim.name);
        if (capture_orb)
            capture_orb.SetActive(false);
		gameObject.transform.position = Vector3.zero;
		GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Clears keepIdle so any running ApprochAndIdle loop stops re-pinning the pod. Then it eases
    /// toward the suction zone. Each frame it covers Time.deltaTime of the remaining distance,
    /// about 1.6% at 60 fps, and stops once Unity's tolerant Vector3 equality reports arrival.
    /// </summary>
    public virtual IEnumerator LiftPlayer()
    {
        keepIdle = false;
        animationTarget.Play(shellraiserPickup.name);
        ShellRaiserController.instance.PlayDrivingLift();
        while(gameObject.transform.position != ShellRaiserController.instance.scoutPodSuctionZone.transform.position)
        {
            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, ShellRaiserController.instance.scoutPodSuctionZone.transform.position, Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Snaps to the danger zone, waits the full approach clip length, then switches to the
    /// continue-idle clip. With no van it ends there. Otherwise it re-pins the pod to the danger
    /// zone every frame until turtle time starts or keepIdle is cleared elsewhere.
    /// </summary>
    public virtual IEnumerator ApprochAndIdle()
    {
        keepIdle = true;
        gameObject.transform.position = ShellRaiserController.instance.scoutPodDangerzone.transform.position;
        animationTarget.Play(approachShellraiserAnimation.name);
        yield return new WaitForSeconds(approachShellraiserAnimation.length);
        animationTarget.Play(continueIdleAnimation.name);
        if (VanController.Instance == null)
            yield break;
        while(keepIdle)
        {
            if (VanController.Instance.isInTurtleTime())
                keepIdle = false;
            gameObject.transform.position = ShellRaiserController.instance.scoutPodDangerzone.transform.position;
            yield return new WaitForEndOfFrame();
        }
    }

    public virtual IEnumerator SnatchAndGrab()
    {
        Debug.LogError("This Got called why?");
        // Does nothing when a van exists. That means the branch in StartGrabPlayer that reaches it
        // during turtle time produces no movement.
        if (VanController.Instance != null)
            yield break;
        gameObject.transform.position = PlayerController.Instance.podDangerMount.transform.position;
        animationTarget.Play(death_sequence_anim.name);
        DoLaserEffect();
        float timeSpentLerping = 0;
        // Passes the elapsed time and a 1.5 second total to LerpBetween while moving toward the
        // game-over mount.
        while(timeSpentLerping < 1.5f)
        {
            gameObject.transform.position = ComplexGuiUtilities.LerpBetween(gameObject.transform.position, PlayerController.Instance.podGameoverMount.transform.position, timeSpentLerping, 1.5f);
            yield return null;
            timeSpentLerping += Time.deltaTime;

        }
    }
    
    public virtual IEnumerator StartFailedGrab ()
    {
        // On the streets, outside turtle time, the pod uses the suction zone and the streets clip.
        // In every other case it uses the game-over mount and the rooftop clip. One frame passes
        // after placement before the clip and laser start.
        if(VanController.Instance != null && !VanController.Instance.isInTurtleTime())
        {
            gameObject.transform.position = ShellRaiserController.instance.scoutPodSuctionZone.transform.position;
            yield return null;
            animationTarget.Play(streetsFailedGrabAnimation.name);
            DoLaserEffect();
        }
        else
        {
            gameObject.transform.position = PlayerController.Instance.podGameoverMount.transform.position;
            yield return null;
            animationTarget.Play(rooftopFailedGrabAnimation.name);
            DoLaserEffect();            
        }
    }
    
    /// <summary>
    /// Marks the player dead on TerrorPod and moves the pod onto the player before choosing a path.
    /// The stop-by-name before starting ApprochAndIdle keeps only one copy of that loop running.
    /// The laser, orb and voice line are triggered on both paths.
    /// </summary>
    public virtual  void  StartGrabPlayer (   )  
    {
        TerrorPod.Instance.playerDead = true;
        gameObject.transform.position = playerObject.transform.position;

        if (VanController.Instance != null && !VanController.Instance.isInTurtleTime())
        {
            StopCoroutine("ApprochAndIdle");
            StartCoroutine("ApprochAndIdle");
        }
        else
            StartCoroutine("SnatchAndGrab");
        if (beam_sequence_audio)
            TSGame.GetInstance().PlaySound(base.gameObject, beam_sequence_audio, true, false, false);
        DoLaserEffect();
        DoOrbEffect();
        playRandomCaptureSound();
    }
    
    /// <summary>
    /// The choice is made by van presence, not at random: on foot gives the Kraang pickup line, and
    /// with a van it gives the ShellRaiser crash line.
    /// </summary>
    public virtual void  playRandomCaptureSound ()  {
        if(VanController.Instance == null)
        PlayerDataFunctions.instance.Play_VO(VO_Type.PickedUpByKraang);
        else
        PlayerDataFunctions.instance.Play_VO(VO_Type.CrashShellRaiser);
    }

    /// <summary>
    /// Places the orb half a unit above the player object's position. Update then makes it track
    /// the puppet.
    /// </summary>
    public virtual void DoOrbEffect()
    {
        if (capture_orb)
        {
            capture_orb.SetActive(true);
            capture_orb.transform.position = playerObject.transform.position;                
            float newY = capture_orb.transform.position.y + 0.5f;
            Vector3 newPos = capture_orb.transform.position;
            
            //Make new position
            newPos.y = newY;
            capture_orb.transform.position = newPos;
        }
    }
    
    public virtual void DoLaserEffect ()
    {
        laser_object.SetActive(true);
    }
    
    public virtual void  ResetLaser (   )  
    {
        laser_object.SetActive(false);       
    }
    
    /// <summary>
    /// The pause and gadget buttons are enabled 4 seconds after the intro starts, with the reaction
    /// voice line at the 2 second mark.
    /// </summary>
    public virtual IEnumerator DoIntro (   )  
    {
        animationTarget.Play(introAnimationName);
        TSGame.GetInstance().PlaySound( base.gameObject, intro_sequence_audio, true, false, false ) ;
        yield return new WaitForSeconds(2.0f);
        PlayerDataFunctions.instance.Play_VO(VO_Type.GameStartPodReaction);
        yield return new WaitForSeconds(2.0f);
        CombatHUD.Instance().EnablePauseButton();
        CombatHUD.Instance().EnableGadgetButton();
    }
    
    public virtual void  StopSound (   )  
    {
        GetComponent<AudioSource>().Stop();
    }
    
    public virtual void Main (   )  
    {
    }
}
