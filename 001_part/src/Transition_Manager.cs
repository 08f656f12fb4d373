/*
 * Shows and hides full-screen transition backdrops for game events, each event type picking its
 * own group of screens and animations. Init loads an atlas for the current language and resolution
 * and passes it to the panel on the first object of five screen groups. StartTransitionBackdrop
 * hides the old screens, shows the group for the event and plays its "in" animation;
 * ExitTransitionBackdrop hides that group, usually after a delay long enough for the "out"
 * animation. Every show or hide goes through one coroutine, and every hide ends by resetting the
 * camera culling masks and calling HideTransitionBG again.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class Transition_Manager : MonoBehaviour{

	public GameObject bg_screens;
	public GameObject[] tt_screens;
	public GameObject[] hs_screens;
	public GameObject[] boss_screens;
	public GameObject[] tt_out_screens;
	public GameObject[] boss_out_screens;
	public GameObject[] drivingBossScreens;
	public GameObject[] drivingBossOutScreens;
	public GameObject[] rooftopToStreetScreen;
	public Animation rooftopToStreetAnimation;
	public AnimationClip rooftopToStreetStartAnimationClip;
	public AnimationClip rooftopToStreetEndAnimationClip;
	public GameObject[] streetToRooftopScreen;
	public Animation streetToRooftopAnimation;
	public AnimationClip streetToRooftopStartAnimationClip;
	public AnimationClip streetToRooftopEndAnimationClip;
	public GameObject[] newTTScreenGameObjects;
	public Animation[] newTTScreenAnimations;
	public TransitionBGScript[] tt_transition_scripts;
	public TransitionBGScript[] hs_transition_scripts;
	public TransitionBGScript[] boss_transition_scripts;
	public TransitionBGScript[] tt_out_transition_scripts;
	public TransitionBGScript[] boss_out_transition_scripts;
	public Animation drivingBossTransitionAnimation;
	/// <summary>
	/// Reassigned from the first boss screen each time a Boss transition starts; the Boss_Recap
	/// start and exit branches read whatever this holds at that moment.
	/// </summary>
	public Animation bossTransitionAnimation;
	public GameObject hs_distance_group;
	public UILabel hs_distance_label;
	/// <summary>
	/// Optional; every use is null-checked.
	/// </summary>
	public GameObject blackBacker;
	public AudioClip transition_sfx;

	public virtual void Start() 
	{
		// Init runs here so the panels have their atlas before any transition can be shown.
		Init();
	}

	public virtual void Init()
	{
		// Example: language "en" at low resolution loads "Prefabs/_lowrez/Atlas_Turtletime_EN"; if
		// nothing loads, the cast gives null and GetComponent throws.
		string text = LORNETIALocalization.ReturnStringLang().ToUpper();
		string arg = (!RezPicker.IsLowRez) ? "_hirez" : "_lowrez";
		UIAtlas component = (Resources.Load("Prefabs/" + arg + "/Atlas_Turtletime_" + text) as GameObject).GetComponent<UIAtlas>();
		// Only element 0 of each group is initialised, so each panel component must sit on the
		// first object of its array.
		this.drivingBossScreens[0].GetComponent<BaxterTransitionPanel>().Init(component);
		this.boss_screens[0].GetComponent<KraangTransitionPanel>().Init(component);
		this.newTTScreenGameObjects[0].GetComponent<TurtleTimeTransitionPanel>().Init(component);
		this.rooftopToStreetScreen[0].GetComponent<StreetsTransitionPanel>().Init(component);
		this.streetToRooftopScreen[0].GetComponent<RoofTopTransitionPanel>().Init(component);
	}
	
	/// <summary>
	/// An iterator, so it must be run with StartCoroutine; only the StreetToRooftop branch yields,
	/// so every other type finishes in the frame it starts.
	/// </summary>
	public virtual IEnumerator StartTransitionBackdrop(EventTransitionType type)
	{
		// Clears screens left from an earlier transition, but only the groups that
		// HideTransitionBG covers.
		this.HideTransitionBG();
		if (this.blackBacker != null)
		{
			// The black backer shows for every type except SmokeBomb.
			this.blackBacker.SetActive(type != EventTransitionType.SmokeBomb);
		}
		if (type == EventTransitionType.Boss)
		{
			TSGame.GetInstance().ShowBusyIcon(true);
			this.DisplayTransitionScreens(this.boss_screens, true, 0f);
			// Caches the Animation on the first boss screen; the Boss_Recap branches below depend
			// on this field being set.
			this.bossTransitionAnimation = (Animation)this.boss_screens[0].GetComponent(typeof(Animation));
			this.bossTransitionAnimation.Play("transition_in");
		}
		else if (type == EventTransitionType.Boss_Recap)
		{
			TSGame.GetInstance().ShowBusyIcon(true);
			TSGame.GetInstance().PlaySound(Camera.main.gameObject, this.transition_sfx, true, false, false);
			this.DisplayTransitionScreens(this.boss_out_screens, true, 0f);
			// Samples frame 0 of the clip named "transition_in" onto the boss object, so it starts
			// from the clip's first pose before Play.
			this.drivingBossTransitionAnimation["transition_in"].clip.SampleAnimation(this.bossTransitionAnimation.gameObject, 0f);
			this.bossTransitionAnimation.Play("transition_in");
		}
		else if (type == EventTransitionType.DrivingBoss)
		{
			TSGame.GetInstance().ShowBusyIcon(true);
			this.DisplayTransitionScreens(this.drivingBossScreens, true, 0f);
			this.drivingBossTransitionAnimation["transition_in"].clip.SampleAnimation(this.drivingBossTransitionAnimation.gameObject, 0f);
			this.drivingBossTransitionAnimation.Play("transition_in");
		}
		else if (type == EventTransitionType.DrivingBoss_Recap)
		{
			TSGame.GetInstance().ShowBusyIcon(true);
			this.DisplayTransitionScreens(this.drivingBossScreens, true, 0f);
			this.drivingBossTransitionAnimation["transition_in"].clip.SampleAnimation(this.drivingBossTransitionAnimation.gameObject, 0f);
			this.drivingBossTransitionAnimation.Play("transition_in");
		}
		else if (type == EventTransitionType.RooftopToStreetTransition)
		{
			TSGame.GetInstance().ShowBusyIcon(true);
			this.DisplayTransitionScreens(this.rooftopToStreetScreen, true, 0f);
			// Played by clip name, so the clip must be registered under that name in the Animation
			// component.
			this.rooftopToStreetAnimation.Play(this.rooftopToStreetStartAnimationClip.name);
		}
		else if (type == EventTransitionType.StreetToRooftopTransition)
		{
			TSGame.GetInstance().ShowBusyIcon(true);
			this.DisplayTransitionScreens(this.streetToRooftopScreen, true, 0f);
            this.streetToRooftopAnimation["transition_in"].clip.SampleAnimation(this.streetToRooftopAnimation.gameObject, 0f);
            this.streetToRooftopAnimation.Play("transition_in");
            // A caller that yields on this coroutine resumes only after the in-animation has had
            // time to finish.
            yield return new WaitForSeconds(this.streetToRooftopAnimation["transition_in"].length);
        }
		else if (type == EventTransitionType.HeadStart)
		{
            this.DisplayTransitionScreens(this.hs_screens, true, 0f);
            this.hs_distance_group.SetActive(true);
            // The Fade_In direction is set on the first script only, but all scripts are started.
            this.hs_transition_scripts[0].SetTransition(TransitionType.Fade_In);
            for (int i = 0; i < this.hs_transition_scripts.Length; i++)
            {
                this.hs_transition_scripts[i].StartTransition();
            }
        }
		else if (type == EventTransitionType.SmokeBomb)
		{
			// SmokeBomb shows no screens, only the busy icon.
			TSGame.GetInstance().ShowBusyIcon(true);
		}
        else if (type == EventTransitionType.TurtleTime || type == EventTransitionType.TurtleTime_Recap || type == EventTransitionType.TurtleTimeVan || type == EventTransitionType.TurtleTimeVan_Recap)
        {
            this.DisplayTransitionScreens(this.newTTScreenGameObjects, true, 0f);
            // Null entries are skipped, so the array may have gaps.
            Animation[] array = this.newTTScreenAnimations;
            for (int j = 0; j < array.Length; j++)
            {
                Animation animation = array[j];
                if (animation != null)
                {
                    animation.Play();
                }
            }
        }
		// Runs for every type, including unmatched ones; for StreetToRooftop only after the wait.
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
	
	/// <summary>
	/// disappearDelayTime is used only by the Boss and TurtleTime branches; the others work out
	/// their own timing.
	/// </summary>
	public virtual void ExitTransitionBackdrop(EventTransitionType type, float disappearDelayTime)
	{
		if (this.blackBacker != null)
		{
			// Hidden for every type, even ones that return early below.
			this.blackBacker.SetActive(false);
		}
		if (type == EventTransitionType.Boss)
		{
			this.DisplayTransitionScreens(this.boss_screens, false, disappearDelayTime);
			TSGame.GetInstance().ShowBusyIcon(false);
		}
		else if (type == EventTransitionType.Boss_Recap)
		{
			// Example: a 1.5 s "transition_out" clip gives a 2.0 s delay, so the screens go
			// inactive after the out animation ends.
			this.DisplayTransitionScreens(this.boss_out_screens, false, this.bossTransitionAnimation["transition_out"].length + 0.5f);
			// The first recap screen turns off at once, while the rest wait for the delay.
			NGUITools.SetActive(this.boss_out_screens[0], false);
			this.bossTransitionAnimation.Play("transition_out");
			TSGame.GetInstance().ShowBusyIcon(false);
		}
		else if (type == EventTransitionType.DrivingBoss || type == EventTransitionType.DrivingBoss_Recap)
		{
			// Same timing as Boss_Recap: the out clip's length plus 0.5 s.
			this.DisplayTransitionScreens(this.drivingBossScreens, false, this.drivingBossTransitionAnimation["transition_out"].length + 0.5f);
			this.drivingBossTransitionAnimation["transition_out"].clip.SampleAnimation(this.drivingBossTransitionAnimation.gameObject, 0f);
			this.drivingBossTransitionAnimation.Play("transition_out");
			TSGame.GetInstance().ShowBusyIcon(false);
		}
		else if (type == EventTransitionType.RooftopToStreetTransition)
		{
			TSGame.GetInstance().ShowBusyIcon(false);
			// Hiding happens inside the coroutine, after the end clip has played.
			StartCoroutine(this.handleFinishRooftopsToStreetTransition());
		}
		else if (type == EventTransitionType.StreetToRooftopTransition)
		{
			TSGame.GetInstance().ShowBusyIcon(false);
			Debug.Log("this.streetToRooftopAnimation[\"transition_out\"].length = " + this.streetToRooftopAnimation["transition_out"].length);
			// Uses a fixed 2.2 s delay; the log line above prints the clip's actual length for
			// comparison.
			this.DisplayTransitionScreens(this.streetToRooftopScreen, false, 2.2f);
			this.streetToRooftopAnimation["transition_out"].clip.SampleAnimation(this.streetToRooftopAnimation.gameObject, 0f);
			this.streetToRooftopAnimation.Play("transition_out");
		}
        else if (type == EventTransitionType.HeadStart)
        {
            // Passes true, so the HeadStart screens stay active and the camera reset is not
            // triggered; the fade-out is left to the transition scripts.
            this.DisplayTransitionScreens(this.hs_screens, true, 0f);
            this.hs_distance_group.SetActive(false);
            this.hs_transition_scripts[0].SetTransition(TransitionType.Fade_Out);
            for (int i = 0; i < this.hs_transition_scripts.Length; i++)
            {
                this.hs_transition_scripts[i].StartTransition();
            }
        }
        else if (type == EventTransitionType.SmokeBomb)
		{
			TSGame.GetInstance().ShowBusyIcon(false);
		}
        else
        {
            // Types with no exit handling return here with nothing else changed.
            if (type != EventTransitionType.TurtleTime && type != EventTransitionType.TurtleTime_Recap && type != EventTransitionType.TurtleTimeVan && type != EventTransitionType.TurtleTimeVan_Recap)
            {
                return;
            }
            this.DisplayTransitionScreens(this.newTTScreenGameObjects, false, disappearDelayTime);
        }
	}
	
	/// <summary>
	/// Deactivates the boss, head-start and driving-boss groups and the distance group; the other
	/// groups are turned off only by their own exit calls.
	/// </summary>
	public virtual void HideTransitionBG()
	{
		for (int i = 0; i < this.boss_screens.Length; i++)
		{
			this.boss_screens[i].SetActive(false);
		}
		for (int j = 0; j < this.hs_screens.Length; j++)
		{
			this.hs_screens[j].SetActive(false);
		}
		for (int j = 0; j < this.drivingBossScreens.Length; j++)
		{
			this.drivingBossScreens[j].SetActive(false);
		}
		for (int j = 0; j < this.drivingBossOutScreens.Length; j++)
		{
			this.drivingBossOutScreens[j].SetActive(false);
		}
		this.hs_distance_group.SetActive(false);
	}
	
	private IEnumerator handleFinishRooftopsToStreetTransition()
	{
		// Plays the end clip, waits its full length, then hides the screens with no extra delay.
		this.rooftopToStreetAnimation.Play(this.rooftopToStreetEndAnimationClip.name);
		yield return new WaitForSeconds(this.rooftopToStreetEndAnimationClip.length);
		this.DisplayTransitionScreens(this.rooftopToStreetScreen, false, 0f);
	}
	
	private IEnumerator handleFinishStreetToRooftopTransition()
	{
		this.streetToRooftopAnimation.Play(this.streetToRooftopEndAnimationClip.name);
		yield return new WaitForSeconds(this.streetToRooftopEndAnimationClip.length);
		this.DisplayTransitionScreens(this.streetToRooftopScreen, false, 0f);
	}
	
	private void DisplayTransitionScreens(GameObject[] screens, bool flag, float disappearDelayTime)
	{
		// Runs on this MonoBehaviour, so a delayed hide still pending stops if this object is
		// deactivated.
		base.StartCoroutine(this.handleDisplayTransitionScreens(screens, flag, disappearDelayTime));
	}
	
	private IEnumerator handleDisplayTransitionScreens(GameObject[] screens, bool flag, float disappearDelayTime)
	{
		// A delay of zero or less toggles the screens in the same frame the coroutine starts.
		if (disappearDelayTime > 0f)
		{
			yield return new WaitForSeconds(disappearDelayTime);
		}
		for (int i = 0; i < screens.Length; i++)
		{
			NGUITools.SetActive(screens[i], flag);
		}
		// Only hiding resets the cameras, so each hide also runs HideTransitionBG once more.
		if (!flag)
		{
			this.endTransitionCameraDisplayingTransition();
		}
	}
	
	public virtual void startTransitionCameraDisplayingTransition(bool shouldShowCharacter)
	{
		// The transition camera gets a fixed layer mask and the UI camera renders nothing.
		ObjectRecycler.GOFind("Transition_Camera").GetComponent<Camera>().cullingMask = 262144;
		ObjectRecycler.GOFind("Game_UICamera (2D)").GetComponent<Camera>().cullingMask = 0;
		if (shouldShowCharacter)
		{
			// The player camera renders only the "Player" layer, and only when the character
			// should stay visible.
			ObjectRecycler.GOFind("Player_Camera").GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("Player");
		}
	}
	
	public virtual void endTransitionCameraDisplayingTransition()
	{
		// Restores the UI camera's mask and sets the transition and player cameras to render
		// nothing; each camera is looked up by name, so these objects must exist.
		ObjectRecycler.GOFind("Game_UICamera (2D)").GetComponent<Camera>().cullingMask = 1048576;
		ObjectRecycler.GOFind("Transition_Camera").GetComponent<Camera>().cullingMask = 0;
		ObjectRecycler.GOFind("Player_Camera").GetComponent<Camera>().cullingMask = 0;
		this.HideTransitionBG();
	}
}
