/*
 * Runs the character-select click: on click it records the chosen character ID, copies that
 * character's info into the shared CharacterSelectScript, saves it, and, if the matching model is
 * unlocked, plays its selection voice line, sound and animation and then commits the pick.
 * Committing sets Clicked, which starts the Timer in Update. After 2.5 seconds the model
 * cross-fades into its jump-in animation, and after 3.5 seconds the camera destination moves to 5.
 * Start must run before OnClick, because OnClick relies on the two references Start caches.
 */
using System;

[Serializable]
public class CharacterSelectButton : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject CharacterSelect;

	public TurtleChange CharacterManager;

	/// <summary>
	/// Taken in Start from the CharacterSelect object; OnClick passes the clicked character's info
	/// to it.
	/// </summary>
	private CharacterSelectScript character_script;

	/// <summary>
	/// Found by name through ObjectRecycler in Start; it supplies the per-character voice clips
	/// played in OnClick.
	/// </summary>
	private Menu_VO_Manager VO_Manager;

	public CameraMovement CameraScript;

	public UnityEngine.GameObject CharacterButtons;

	public UnityEngine.GameObject LeoModel;

	public UnityEngine.GameObject RaphModel;

	public UnityEngine.GameObject DonModel;

	public UnityEngine.GameObject MikeModel;

	public UnityEngine.GameObject DogpoundModel;

	public UnityEngine.GameObject AprilModel;

	public UnityEngine.GameObject CaseyModel;

	public UnityEngine.GameObject TimeMachine;

	public UnityEngine.GameObject TimeVortex;

	public UnityEngine.AudioClip Leo_SFX;

	public UnityEngine.AudioClip Don_SFX;

	public UnityEngine.AudioClip Raph_SFX;

	public UnityEngine.AudioClip Mike_SFX;

	public UnityEngine.AudioClip Dogpound_SFX;

	public UnityEngine.AudioClip April_SFX;

	public UnityEngine.AudioClip Casey_SFX;

	/// <summary>
	/// Seconds since a character was picked; it only grows while Clicked is true and is compared
	/// against 2.5 and 3.5 in Update.
	/// </summary>
	public float Timer;

	/// <summary>
	/// Set only by CharacterPicked, so the Timer stays at zero until an unlocked character has been
	/// chosen.
	/// </summary>
	public bool Clicked;

	public CharacterSelectButton()
	{
	}

	public virtual void Start()
	{
		this.character_script = (CharacterSelectScript)this.CharacterSelect.GetComponent(typeof(CharacterSelectScript));
		// Throws if no object named Menu_VO_Manager exists, because GetComponent is called on the
		// lookup result directly.
		this.VO_Manager = (Menu_VO_Manager)ObjectRecycler.GOFind("Menu_VO_Manager").GetComponent(typeof(Menu_VO_Manager));
	}

	public virtual void PopulateUpgradeLists()
	{
		// Saves the clicked character's info through Serialize, and skips the save when the
		// manager returns no info.
		SOLRALIOCharacterInfo cInfo = this.CharacterManager.GetCharacterInfo();
		if (cInfo != null)
		{
			cInfo.Serialize();
		}
	}

	public virtual void OnClick()
	{
		UnityEngine.Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition("CAM DEST ON CHAR SELECT BUTTON CLICK ", this.CameraScript.Destination));
		this.CameraScript.Destination = 2;
		if (this.CameraScript.Destination == 2)
		{
			// The static field is updated before the lock check, so a click on a locked character
			// still changes CharacterSelectScript.Character even though nothing else happens.
			CharacterSelectScript.Character = this.CharacterManager.CharacterID;
			this.character_script.SetSelectedCharacterInfo(this.CharacterManager.GetCharacterInfo());
			this.PopulateUpgradeLists();
			// When no Casey model is assigned, it is looked up once by path under LeoModel's
			// parent and cached. Its character info then has all its coroutines stopped.
			if (this.CaseyModel == null)
			{
				this.CaseyModel = this.LeoModel.transform.parent.Find("Casey/mount/Casey").gameObject;
				this.CaseyModel.GetComponent<SOLRALIOCharacterInfo>().StopAllCoroutines();
			}
			// IDs 1 to 7 map to Leo, Raph, Don, Mike, Dogpound, April and Casey. Any other ID
			// changes the shared selection but plays nothing and commits nothing.
			int num = this.CharacterManager.CharacterID;
			if (num == 1)
			{
				// Each branch follows the same order: voice line, sound, selection animation,
				// turning off touch rotation on the model, and then CharacterPicked.
				if (!this.IsCharacterLocked(this.LeoModel))
				{
					VoiceOverManager.Instance.PlayVO(this.VO_Manager.vo_leo_character_selected, false);
					TSGame.GetInstance().PlaySound(this.gameObject, this.Leo_SFX, true, false, false);
					this.LeoModel.GetComponent<UnityEngine.Animation>().Play("Leo_UI_Selected", UnityEngine.PlayMode.StopAll);
					((TouchRotator)this.LeoModel.GetComponent(typeof(TouchRotator))).Disable();
					this.CharacterPicked();
				}
			}
			else if (num == 2)
			{
				if (!this.IsCharacterLocked(this.RaphModel))
				{
					VoiceOverManager.Instance.PlayVO(this.VO_Manager.vo_raph_character_selected, false);
					TSGame.GetInstance().PlaySound(this.gameObject, this.Raph_SFX, true, false, false);
					this.RaphModel.GetComponent<UnityEngine.Animation>().Play("Raph_UI_Selected", UnityEngine.PlayMode.StopAll);
					((TouchRotator)this.RaphModel.GetComponent(typeof(TouchRotator))).Disable();
					this.CharacterPicked();
				}
			}
			else if (num == 3)
			{
				if (!this.IsCharacterLocked(this.DonModel))
				{
					VoiceOverManager.Instance.PlayVO(this.VO_Manager.vo_don_character_selected, false);
					TSGame.GetInstance().PlaySound(this.gameObject, this.Don_SFX, true, false, false);
					this.DonModel.GetComponent<UnityEngine.Animation>().Play("Don_UI_Selected", UnityEngine.PlayMode.StopAll);
					((TouchRotator)this.DonModel.GetComponent(typeof(TouchRotator))).Disable();
					this.CharacterPicked();
				}
			}
			else if (num == 4)
			{
				if (!this.IsCharacterLocked(this.MikeModel))
				{
					VoiceOverManager.Instance.PlayVO(this.VO_Manager.vo_mike_character_selected, false);
					TSGame.GetInstance().PlaySound(this.gameObject, this.Mike_SFX, true, false, false);
					this.MikeModel.GetComponent<UnityEngine.Animation>().Play("Mike_UI_Selected", UnityEngine.PlayMode.StopAll);
					((TouchRotator)this.MikeModel.GetComponent(typeof(TouchRotator))).Disable();
					this.CharacterPicked();
				}
			}
			else if (num == 5)
			{
				if (!this.IsCharacterLocked(this.DogpoundModel))
				{
					VoiceOverManager.Instance.PlayVO(this.VO_Manager.vo_dogpound_character_selected, false);
					TSGame.GetInstance().PlaySound(this.gameObject, this.Dogpound_SFX, true, false, false);
					this.DogpoundModel.GetComponent<UnityEngine.Animation>().Play("DogPound_UI_Selected", UnityEngine.PlayMode.StopAll);
					((TouchRotator)this.DogpoundModel.GetComponent(typeof(TouchRotator))).Disable();
					this.CharacterPicked();
				}
			}
			else if (num == 6)
			{
				if (!this.IsCharacterLocked(this.AprilModel))
				{
					VoiceOverManager.Instance.PlayVO(this.VO_Manager.vo_april_character_selected, false);
					TSGame.GetInstance().PlaySound(this.gameObject, this.April_SFX, true, false, false);
					this.AprilModel.GetComponent<UnityEngine.Animation>().Play("April_UI_Selected", UnityEngine.PlayMode.StopAll);
					((TouchRotator)this.AprilModel.GetComponent(typeof(TouchRotator))).Disable();
					this.CharacterPicked();
				}
			}
			else if (num == 7)
			{
				if (!this.IsCharacterLocked(this.CaseyModel))
				{
					VoiceOverManager.Instance.PlayVO(this.VO_Manager.vo_casey_character_selected, false);
					TSGame.GetInstance().PlaySound(this.gameObject, this.Casey_SFX, true, false, false);
					this.CaseyModel.GetComponent<UnityEngine.Animation>().Play("Casey_UI_Selected", UnityEngine.PlayMode.StopAll);
					((TouchRotator)this.CaseyModel.GetComponent(typeof(TouchRotator))).Disable();
					this.CharacterPicked();
				}
			}
		}
	}

	/// <summary>
	/// Treats a missing model, or a model without character info, as locked. For example, a null
	/// DogpoundModel returns true, so that branch of OnClick does nothing.
	/// </summary>
	public virtual bool IsCharacterLocked(UnityEngine.GameObject model)
	{
		if (model != null)
		{
			SOLRALIOCharacterInfo mInfo = model.GetComponent(typeof(SOLRALIOCharacterInfo)) as SOLRALIOCharacterInfo;
			if (mInfo != null)
			{
				return mInfo.IsLocked();
			}
		}
		return true;
	}

	/// <summary>
	/// Commits the choice. Clicked starts the countdown in Update, and the camera is told a
	/// character was picked. The UI scales out only if its singleton exists.
	/// </summary>
	public virtual void CharacterPicked()
	{
		this.Clicked = true;
		this.CameraScript.CharacterPicked = true;
		if (CharacterSelectUI.Instance != null)
		{
			CharacterSelectUI.Instance.ScaleOut();
		}
		this.CharacterManager.CharacterSelected();
		// The challenge target becomes the character mask of the manager's current info, so
		// CharacterManager must still point at the clicked character here.
		ChallengeManager.Instance().ChallengingCharacter = this.CharacterManager.GetCharacterInfo().characterMask;
		Analytics analytics = Analytics.GetInstance();
		if (analytics != null)
		{
			// Run analytics are reset only when an Analytics instance exists.
			Analytics.ResetRunAnalytics();
		}
	}

	/// <summary>
	/// Runs every frame; only the Timer thresholds below produce any effect.
	/// </summary>
	public virtual void Update()
	{
		if (this.Clicked == true)
		{
			this.Timer += UnityEngine.Time.deltaTime;
		}
		// Past 2.5 seconds (about 150 frames at 60 fps), the jump-in cross-fade for the current
		// character ID is requested again on every frame.
		if (this.Timer > 2.5f)
		{
			if (this.CharacterManager.CharacterID == 1)
			{
				this.LeoModel.GetComponent<UnityEngine.Animation>().CrossFade("Leo_UI_JumpIn");
			}
			if (this.CharacterManager.CharacterID == 2)
			{
				this.RaphModel.GetComponent<UnityEngine.Animation>().CrossFade("Raph_UI_JumpIn");
			}
			if (this.CharacterManager.CharacterID == 3)
			{
				this.DonModel.GetComponent<UnityEngine.Animation>().CrossFade("Don_UI_JumpIn");
			}
			if (this.CharacterManager.CharacterID == 4)
			{
				this.MikeModel.GetComponent<UnityEngine.Animation>().CrossFade("Mike_UI_JumpIn");
			}
			if (this.CharacterManager.CharacterID == 5)
			{
				this.DogpoundModel.GetComponent<UnityEngine.Animation>().CrossFade("DogPound_UI_JumpIn");
			}
			if (this.CharacterManager.CharacterID == 6)
			{
				this.AprilModel.GetComponent<UnityEngine.Animation>().CrossFade("April_UI_JumpIn");
			}
			if (this.CharacterManager.CharacterID == 7)
			{
				this.CaseyModel.GetComponent<UnityEngine.Animation>().CrossFade("Casey_UI_JumpIn");
			}
		}
		// Past 3.5 seconds the camera destination becomes 5. Timer is not reset in this class, so
		// this assignment repeats on every later frame.
		if (this.Timer > 3.5f)
		{
			this.CameraScript.Destination = 5;
		}
	}

	public virtual void Main()
	{
	}
}
