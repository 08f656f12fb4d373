/*
 * Drives the menu camera through numbered states held in Destination, which Update reads every
 * frame. Start restores a state saved under "CameraDestination", clears that save, and places the
 * camera at TopMenuPosition. Update compares Destination with the previous frame's value to run
 * one-time setup when a state is entered. It then eases the camera toward that state's position
 * until reachedDestination is set. MoveToNewPosition plays a named clip on
 * animationContainerParentObject instead, chosen by the state being left, and
 * patchedCameraMovement prepares the character-select view before calling it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CameraMovement : MonoBehaviour
{

	public Transform TopMenuPosition;

	public Transform MainMenuPosition;

	
public Transform CharacterSelectPosition;

	
public Transform SettingsPosition;

	public Transform StorePosition;
	
	public Transform TimeMachinePosition;

	public Transform VehiclePosition;

	public Transform VehicleStorePosition;
	
	public GameObject TopMenuLookat;

	public GameObject MainMenuLookat;

	public GameObject CharacterSelectLookat;
	
	public GameObject InventoryLookat;

	public GameObject SettingsLookat;

	public GameObject StoreLookat;

	public GameObject TimeMachineLookat;

	public GameObject TimeMachineComingSoon;
	
	public GameObject VehicleLookAt;

	public GameObject VehicleStoreLookAt;

	public GameObject CharacterSelectButtons;

	public GameObject PlayButton;

	public GameObject Characters;
	
	public GameObject PerksWindow;

	public TurtleChange CharacterManager;

	public SmoothLookAt SmoothLook;

	public AudioClip LairBGM;

	public bool CharacterPicked;

	/// <summary>
	/// Current state code. Update handles 0, 1, 2, 3, 5, 6, 222 and 22222. The values 4, 7, 8, 9
	/// and 10 only steer which clip MoveToNewPosition plays.
	/// </summary>
	public int Destination = 0;

	public float Distance = 0f;
	
	public float Timer = 0f;
	
	/// <summary>
	/// Static, so it is shared by every instance; HandleGameLoad sets it and Start clears it for
	/// each new instance.
	/// </summary>
	public static bool isLoadCalled = false;

	public float CameraSpeed = 1.0f;

	public CharacterSelectUI character_select_ui;
	
	public GameObject LoadingText;
	public GameObject LabelText;

	public GameObject topmenu_object;

	/// <summary>
	/// Destination as seen by the previous Update; starting at -1 makes the first frame count as a
	/// state change whatever Destination is.
	/// </summary>
	private int currDestination = -1;

	private bool reachedDestination;

	/// <summary>
	/// Per-axis tolerance below which LerpPosition and LerpRotation snap onto the target.
	/// </summary>
	private static float EPSILON = 0.001f;
	
	public GameObject animationContainerParentObject;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy of any instance, so it is null once that instance is
	/// destroyed.
	/// </summary>
	public static CameraMovement Instance;
	public static bool showedIAPWarning = false;

	public virtual void Awake()
	{
		Instance = this;
	}

	public virtual void OnDestroy()
	{
		Instance = null;
	}

	public virtual void Start()
	{
		isLoadCalled = false;

		int dest = SaveDataManager.Instance.GetSavedInt("CameraDestination");

		// Each recognized saved code becomes the starting state and the save is put back to 0, so
		// it applies to one scene load only; other values leave Destination at 0.
		switch (dest)
		{
			case 1:
				Destination = 1;
				SaveDataManager.Instance.SetSavedInt("CameraDestination", 0);
				PlayButton.GetComponent<AudioSource>().loop = true;
				TSGame.GetInstance().PlaySound(PlayButton, LairBGM, false, false, false);
				break;
			case 4:
				Destination = 4;
				SaveDataManager.Instance.SetSavedInt("CameraDestination", 0);
				break;
			case 2:
				Destination = 2;
				SaveDataManager.Instance.SetSavedInt("CameraDestination", 0);
				break;
			case 222:
				Destination = 222;
				SaveDataManager.Instance.SetSavedInt("CameraDestination", 0);
				break;
			case 6:
				Destination = 6;
				SaveDataManager.Instance.SetSavedInt("CameraDestination", 0);
				// For a saved 6, patchedCameraMovement(2) first sets Destination to 2.
				// MoveToNewPosition then plays "CameraIntro" from its fallback branch and leaves
				// Destination at 2.
				patchedCameraMovement(2);
				break;
			case 9:
				Destination = 9;
				SaveDataManager.Instance.SetSavedInt("CameraDestination", 0);
				// For a saved 9, patchedCameraMovement starts AnimateAndOpenStore, which runs to
				// its first yield at once, leaving Destination at 2. The switch to 4 and the
				// inventory opening come at the end of the frame.
				patchedCameraMovement(9);
				break;
		}

		LoadingText = ObjectRecycler.GOFind("Label - Loading");
		if (LoadingText != null)
			LoadingText.SetActive(false);

		transform.position = TopMenuPosition.position;

		//Don't need the CharacterManager being enabled when we aren't at the correct Destination
		if (CharacterManager != null)
			CharacterManager.enabled = (Destination == 2);
		if (CharacterSelectButtons != null)
			CharacterSelectButtons.SetActive(Destination == 2);
	
	}

	/// <summary>
	/// Move to a certain position in space.
	/// </summary>
	/// <returns>Returns whether or not the camera still needs to lerp to reach the destination.</returns>
	/// <param name="dest">Destination position.</param>
	/// <param name="speed">Speed to move towards the destination.</param>
	private bool LerpPosition(Vector3 dest, float speed)
	{
		// Returns true while the camera still has distance to cover and false once it sits on
		// dest.
		Vector3 source = transform.position;
		Vector3 difference = dest - source;

		if (difference.x == 0 && difference.y == 0 && difference.z == 0)
		{
			return false;
		}
		else if ((Mathf.Abs(difference.x) < EPSILON) && (Mathf.Abs(difference.y) < EPSILON) && (Mathf.Abs(difference.z) < EPSILON))
		{
			transform.position = dest;
			return false;
		}

		// speed is a Lerp fraction, not units per second. With deltaTime 0.02 and CameraSpeed 1, a
		// 10-unit gap shrinks to 9.8 this frame, and a fraction of 1 or more jumps straight onto
		// dest.
		transform.position = Vector3.Lerp(source, dest, speed);
		return true;
	}
	
	/// <summary>
	/// At this point Destination still names the state being left, which picks the clip. Dest 9
	/// hands off to AnimateAndOpenStore without setting Destination here, and unknown values only
	/// log an error.
	/// </summary>
	public virtual void MoveToNewPosition(int dest)
	{

		if (dest == 2)
		{ 
			if (Destination == 7)
				animationContainerParentObject.GetComponent<Animation>().Play("CameraFromGarage");
			else if (Destination == 0 || Destination == 6)
				animationContainerParentObject.GetComponent<Animation>().Play("CameraIntro");
			else if (Destination == 4 || Destination == 9)
				animationContainerParentObject.GetComponent<Animation>().Play("CameraFromStore");
			else if (Destination == 10)
				animationContainerParentObject.GetComponent<Animation>().Play("CameraFromDogpound");
			else
				animationContainerParentObject.GetComponent<Animation>().Play("CameraIntro");	
			Destination = 2;
		}

		// From any state other than 8 or 2 no clip plays, but Destination still becomes 7.
		if (dest == 7)
		{
			if (Destination == 8)
				animationContainerParentObject.GetComponent<Animation>().Play("CameraFromShop");
			else if (Destination == 2)
				animationContainerParentObject.GetComponent<Animation>().Play("CameraToGarage");
			Destination = 7;
		}

		if (dest == 4)
		{
			if (Destination == 2)
				animationContainerParentObject.GetComponent<Animation>().Play("CameraToStore");
			else
				animationContainerParentObject.GetComponent<Animation>().Play("CameraToStore");
			Destination = 4;
		}
		
		if (dest == 8)
		{
			if (Destination == 7) 
				animationContainerParentObject.GetComponent<Animation>().Play("CameraToShop");
			else
				Debug.LogError("Why are we jumping straight to the GarageStore?!?");
			Destination = 8;
		}

		if (dest == 9)
		{
			if (Destination == 9) 
				StartCoroutine("AnimateAndOpenStore");
			else
				StartCoroutine("AnimateAndOpenStore");
		}
		
		if (dest == 10)
		{
			animationContainerParentObject.GetComponent<Animation>().Play("CameraToDogpound");
			Destination = 10;
		}

		if(dest != 2 && dest != 4 && dest != 8 && dest != 7 && dest != 9 && dest != 10)
			Debug.LogError("CameraMovement MoveToNewPosition was fed an invalid destination. This method should replace some of the int based camera movement with animations.");
	}

	/// <summary>
	/// Parks Destination on 6 so that MoveToNewPosition(2) picks "CameraIntro" and ends at 2. After
	/// the frame it sets 4 and opens the inventory, which needs CharacterSelectUI.Instance to be
	/// set by then.
	/// </summary>
	private IEnumerator AnimateAndOpenStore()
	{
		Destination = 6;
		MoveToNewPosition(2);
		yield return new WaitForEndOfFrame();
		Destination = 4;
		CharacterSelectUI.Instance.InventoryClicked();
	}
	
	/// <summary>
	/// For dest 2 or 9, enters state 2 with the camera on its parent's origin and SmoothLook aimed
	/// at CharacterSelectLookat. If no character is picked, it also raises the characters and their
	/// buttons. It then passes dest to MoveToNewPosition; other values do nothing.
	/// </summary>
	public virtual void patchedCameraMovement(int dest)
	{
		if (dest == 2)
		{
			Destination = 2;
			transform.localPosition = Vector3.zero;
			SmoothLook.target = CharacterSelectLookat.transform;
			SmoothLook.damping = 6;

			if (!CharacterPicked)
			{
				// Height the characters take in the select view; the other states hide them at y
				// 100.
				float z = (-0.8681824f);
				Vector3 charactersPosition = Characters.transform.position;
				charactersPosition.y = z;
				Characters.transform.position = charactersPosition;
				
				if (CharacterManager != null)
					CharacterManager.enabled = true;

				CharacterSelectButtons.SetActive(true);
				topmenu_object.SetActive(false);
				transform.localPosition = Vector3.zero;
			}
			MoveToNewPosition(dest);
		}

		if (dest == 9)
		{
			transform.localPosition = Vector3.zero;
			Destination = 2;
			transform.localPosition = Vector3.zero;
			SmoothLook.target = CharacterSelectLookat.transform;
			SmoothLook.damping = 6;

			if (!CharacterPicked)
			{
				float z = (-0.8681824f);
				Vector3 charactersPosition = Characters.transform.position;
				charactersPosition.y = z;
				Characters.transform.position = charactersPosition;
				
				if (CharacterManager != null)
					CharacterManager.enabled = true;

				CharacterSelectButtons.SetActive(true);
				topmenu_object.SetActive(false);
				transform.localPosition = Vector3.zero;
			}
			MoveToNewPosition(9);
		}
	}

	/// <summary>
	/// Rotate the camera around some axis.
	/// </summary>
	/// <returns>Returns whether or not the camera still needs to lerp to reach the destination.</returns>
	/// <param name="dest">Destination degrees.</param>
	/// <param name="speed">Speed to rotate towards the destination.</param>
	private bool LerpRotation(Vector3 dest, float speed)
	{
		// Same easing and snapping as LerpPosition, applied to each Euler angle as a plain number.
		Vector3 source = transform.eulerAngles;
		Vector3 difference = dest - source;

		if (difference.x == 0 && difference.y == 0 && difference.z == 0)
		{
			return false;
		}
		else if ((Mathf.Abs(difference.x) < EPSILON) && (Mathf.Abs(difference.y) < EPSILON) && (Mathf.Abs(difference.z) < EPSILON))
		{
			transform.eulerAngles = dest;
			return false;
		}

		transform.eulerAngles = Vector3.Lerp(source, dest, speed);
		return true;
	}

	/// <summary>
	/// Turns about the vertical axis only, since the target's pitch and roll are zeroed. It returns
	/// false while the Euler angles differ exactly from that heading and true once they match,
	/// stepping the same way in both cases.
	/// </summary>
	private bool SpecialLerpRotation(GameObject objectToFace, float speed)
	{
		Vector3 B;
		B = Quaternion.LookRotation(objectToFace.transform.position - transform.position).eulerAngles;
		B.x = 0;
		B.z = 0;

		if (gameObject.transform.rotation.eulerAngles != B)
		{
			    transform.rotation =Quaternion.Lerp(transform.rotation, Quaternion.Euler(B), speed);
				return false;
		}
		transform.rotation =Quaternion.Lerp(transform.rotation, Quaternion.Euler(B), speed);
		return true;
	}

	public virtual void Update()
	{
		// Fixed at true, so the state-5 check below is simply whether CharacterPicked is set.
		bool pickedValue = true;
		CameraMovement self = this;
		//First frame detection
		if (currDestination != Destination) reachedDestination = false;

		bool firstThingLerped = false;
		bool secondThingLerped = false;
	
		// Each case eases while reachedDestination is false. On a state's first frame it also sets
		// SmoothLook's target and damping and shows or hides the characters.
		switch (Destination)
		{
			case 0:
			

			if (!reachedDestination)
				if (!self.LerpPosition(TopMenuPosition.position, Time.deltaTime * CameraSpeed))
					reachedDestination = true;	

				//First frame, normal camera
				if (currDestination != Destination)
				{
					SmoothLook.target = TopMenuLookat.transform;
					SmoothLook.damping = 3;

					//Hide the characters to prevent weirdness after player chooses a character
					Vector3 charactersPosition = Characters.transform.position;
					// y 100 lifts the characters out of view; the select states bring them back
					// while no character is picked.
					charactersPosition.y = 100;
					Characters.transform.position = charactersPosition;
					CharacterSelectButtons.SetActive(false);
				}

			break;

			case 1:

				//Move the camera to a certain position
				if (!reachedDestination)
					if (!self.LerpPosition(MainMenuPosition.position, Time.deltaTime * CameraSpeed))
						reachedDestination = true;

				//First frame, normal camera
				if (currDestination != Destination)
				{
					SmoothLook.target = MainMenuLookat.transform;
					SmoothLook.damping = 6;

					//Hide the characters to prevent weirdness after player chooses a character
					Vector3 charactersPosition = Characters.transform.position;
					charactersPosition.y = 100;
					Characters.transform.position = charactersPosition;
					CharacterSelectButtons.SetActive(false);
				}

			break;

			case 2:
			// Pins the camera on its parent's origin every frame, so in this state only the
			// parent's transform places it.
			transform.localPosition = Vector3.zero;
			break;
			case 222:
			// Both easings run every frame in this state, even after arrival, because they are
			// called outside the reachedDestination check.
			Vector3 moveUp = new Vector3(0,0,0.65f);
			if (CharacterSelectUI.Instance != null)
				CharacterSelectUI.Instance.ShowControls(true);
			firstThingLerped = self.LerpPosition(CharacterSelectPosition.position + moveUp, Time.deltaTime * CameraSpeed);
			secondThingLerped = self.SpecialLerpRotation(CharacterSelectLookat, Time.deltaTime * CameraSpeed); 
			if (!reachedDestination)
				if (firstThingLerped == false)
					if (secondThingLerped == false)
						reachedDestination = true;

				//First frame, normal camera
				if (currDestination != Destination)
				{
					SmoothLook.target = CharacterSelectLookat.transform;
					SmoothLook.damping = 6;

					if (!CharacterPicked)
					{

						float z = (-0.8681824f);
						Vector3 charactersPosition = Characters.transform.position;
						charactersPosition.y = z;
						Characters.transform.position = charactersPosition;

						if (CharacterManager != null)
							CharacterManager.enabled = true;

						CharacterSelectButtons.SetActive(true);
						topmenu_object.SetActive(false);
					}
				}
			break;

			// Like 222, but turns with LerpRotation, hides topmenu_object on arrival and does no
			// first-frame setup.
			case 22222:
			Vector3 moveUp2 = new Vector3(0,0,0.65f);
			firstThingLerped = self.LerpPosition(CharacterSelectPosition.position + moveUp2, Time.deltaTime * CameraSpeed);
			secondThingLerped = self.LerpRotation(CharacterSelectLookat.transform.eulerAngles, Time.deltaTime * CameraSpeed);
			if (!reachedDestination)
				if (firstThingLerped == false)
					if (secondThingLerped == false)
					{
						reachedDestination = true;
						topmenu_object.SetActive(false);
					}
			break;

			case 3:

				//Move the camera to a certain position
				if (!reachedDestination)
					if (!self.LerpPosition(SettingsPosition.position, Time.deltaTime * CameraSpeed))
						reachedDestination = true;

				//First frame, normal camera
				if (currDestination != Destination)
				{
					SmoothLook.target = SettingsLookat.transform;
					SmoothLook.damping = 6;

					//Hide the characters to prevent weirdness after player chooses a character
					Vector3 charactersPosition = Characters.transform.position;
					charactersPosition.y = 100;
					Characters.transform.position = charactersPosition;
					CharacterSelectButtons.SetActive(false);
				}

			break;
		
			case 5:
			if (!reachedDestination)
				if (!self.LerpPosition(TimeMachinePosition.position, Time.deltaTime * CameraSpeed))
					reachedDestination = true;
			if (currDestination != Destination)
			{
				SmoothLook.target = TimeMachineLookat.transform;
				SmoothLook.damping = 6;

				//Hide the characters to prevent weirdness after player chooses a character
				Vector3 charactersPosition = Characters.transform.position;
				charactersPosition.y = 100;
				Characters.transform.position = charactersPosition;
				CharacterSelectButtons.SetActive(false);
			}

			//Minigame loading.
			if (CharacterPicked == pickedValue)
			{
				LoadingText.SetActive(true);
				// Each frame the label's local z is placed 250 beyond the camera's world z.
				float loadingZ = transform.position.z + 250;
				Vector3 loadingPosition = LoadingText.transform.localPosition;
				loadingPosition.z = loadingZ;
				LoadingText.transform.localPosition = loadingPosition;

				Timer += Time.deltaTime;
				// Timer keeps adding across frames of this state. Past 1 second HandleGameLoad
				// starts, and the isLoadCalled flag it sets at once stops later frames from
				// starting it again.
				if (Timer > 1 && !isLoadCalled)
					StartCoroutine("HandleGameLoad");
			}

			break;
			
			case 6:
			
			if (CharacterSelectUI.Instance != null)
				CharacterSelectUI.Instance.ShowControls(true);
			firstThingLerped = self.LerpPosition(CharacterSelectPosition.position, Time.deltaTime * CameraSpeed);
			secondThingLerped = self.LerpRotation(CharacterSelectLookat.transform.eulerAngles, Time.deltaTime * CameraSpeed);
			
			if (!reachedDestination)
				if (firstThingLerped == false)
					if (secondThingLerped == false)
					{
						reachedDestination = true;
						// The reachedDestination check makes this run once per entry into state 6,
						// on the frame both easings finish.
						showIAPWarning();
					}
			

			//First frame, normal camera
			if (currDestination != Destination)
			{
				SmoothLook.target = CharacterSelectLookat.transform;
				SmoothLook.damping = 6;

				if (!CharacterPicked)
				{

					float z = (-0.8681824f);
					Vector3 charactersPosition = Characters.transform.position;
					charactersPosition.y = z;
					Characters.transform.position = charactersPosition;

					if (CharacterManager != null)
						CharacterManager.enabled = true;

					CharacterSelectButtons.SetActive(true);
					topmenu_object.SetActive(false);
				}
			}
			break;
		}

		// Any change to a state other than 5 hides the loading label.
		if (currDestination != Destination && Destination != 5 && LoadingText != null)
			LoadingText.SetActive(false);

		// Must come last so the next frame can tell whether Destination changed.
		currDestination = Destination;

	}

	/// <summary>
	/// Sets the guard, shows the busy icon and the load screen, then waits one second. It records
	/// the stage name when an Analytics instance exists and passes both scene names to
	/// BundleDownloader.LoadLevelWithProgress.
	/// </summary>
	public virtual IEnumerator HandleGameLoad() {

		isLoadCalled = true;
		TSGame.ShowBusyIcon();

		if (CharacterSelectUI.Instance != null)
			CharacterSelectUI.Instance.SetupLoadScreen();

		yield return new WaitForSeconds(1.0f);

		Analytics analytics = Analytics.GetInstance();

		if (analytics != null)
		{
			Analytics.lastStageName = "SOLRALIO_Level1";
		}

		BundleDownloader.LoadLevelWithProgress("EndlessRunner", "SOLRALIO_Main_Menu");
	}

	/// <summary>
	/// Called when state 6 finishes easing; empty here and virtual, so a subclass can supply the
	/// behavior.
	/// </summary>
	public virtual void showIAPWarning()
	{
	}
}
