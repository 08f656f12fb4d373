/*
 * Serves as a persistent singleton hub that runs the full-screen fade, routes sound and music
 * playback, detects Android tablets and offers static helpers for visibility, bounds, angles and
 * type checks. Awake registers the instance and hides the fade overlay, and Start removes
 * duplicate game objects. Each Update works out a real-time guiDelta from the static GUI timing
 * fields and moves curr_fade_alpha toward dest_fade_alpha, which FadeTo sets. Sound calls end in
 * PlaySound or in coroutines that load an asset bundle once, keep it on GameDataManager and play
 * clips once they have loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Boo.Lang.Runtime;
using LitJson;
using UnityEngine;

[Serializable]
public class TSGame : MonoBehaviour
{
	/// <summary>
	/// Full-screen overlay whose colour alpha Update sets from curr_fade_alpha each frame; Awake
	/// sizes it to the screen.
	/// </summary>
	public GUITexture fade_texture;
	public Camera fade_camera;
    public TSDebug tsdebug;
	public float FRAMERATE_INTERVAL = 1f;
	
	//audio_source for sound effects non-spacized made for ui sounds
	public AudioSource gui_audiosource;
	
	//made public to share with things here and there
	[NonSerialized]
	public GameObject wheelOfPizzaPrefab = null;
	
	//it'll look for this in game if it exists
	LoadingSpinnerUI busyIcon = null;
	
	//for polling for fps
	private float framerate_timer = 0;
	private int frame_count = 0;
	private float framerate = -1;
	
	/// <summary>
	/// Real seconds between two Update calls, taken from realtimeSinceStartup, so it does not
	/// follow Time.timeScale.
	/// </summary>
	[NonSerialized]
	public static float guiDelta = 0;
	[NonSerialized]
	public static float lastGUIUpdate = 0;
	/// <summary>
	/// When false, the next Update gives guiDelta 0. FadeTo and InvalidateGuiDelta clear it, so
	/// time spent before a fade starts is not applied as one large first step.
	/// </summary>
	[NonSerialized]
	public static bool lastGUIUpdateValid = false;   // Has lastGUIUpdate ever been set this run?
	
	/// <summary>
	/// Awake resets this to 1; FixFontScale swaps in half-size fonts only when it is exactly 0.5.
	/// </summary>
	[NonSerialized]
	public static float guiScale = 1;
	
	[NonSerialized]
	public static bool ENABLE_TSDEBUG;
	
	[NonSerialized]
	public static bool FINAL_BUILD = true;
	
	/// <summary>
	/// Returns true for at most one caller per Escape press, because the first caller sets
	/// backButtonHandled and TSGame.Update clears it again each frame.
	/// </summary>
	public static bool HandleBackButton()
	{
		if (!backButtonHandled && Input.GetKeyDown(KeyCode.Escape))
		{
			backButtonHandled = true;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Starts at 1, so the screen begins fully covered until a FadeIn lowers dest_fade_alpha.
	/// </summary>
	float curr_fade_alpha = 1;
	float dest_fade_alpha = 0;
	/// <summary>
	/// Counts Updates spent at the destination alpha while a callback is pending; the callback
	/// fires when it reaches FADE_DONE_COUNT (3).
	/// </summary>
	int fade_done_counter = 0;
	float DEFAULT_FADE_SPEED = 4;
	int FADE_DONE_COUNT = 3;
	float fade_speed = 4;
	Action fade_callback = null;
	Color fade_color = new Color(0, 0, 0);
	
	/// <summary>
	/// Counted down in Update by scaled frame time and held at 0.
	/// </summary>
	float tutorial_timeout = 0;
	TutorialTrigger shown_tutorial = null;
	
    private AudioSource gui_audiosource2;
    private AudioListener listener;
	
	[NonSerialized]
	private static bool backButtonHandled = false;

    public bool forceTablet = false;
    public bool forcePhone = false;

    [NonSerialized]
    private static TSGame the_instance = null;
    [NonSerialized]
    private bool isTabletTypeDevice = false;

    public virtual bool IsTablet()
    {
        return isTabletTypeDevice;
    }

    /// <summary>
    /// Searches the scene when the cached reference is null or destroyed (Unity's overloaded bool
    /// test); OnDestroy clears the cache, so the next call searches again.
    /// </summary>
    public static TSGame GetInstance()
    {
        if (!the_instance)
            the_instance = (TSGame)UnityEngine.Object.FindObjectOfType(typeof(TSGame));
        return the_instance;
    }
	
	/// <summary>
	/// Toggles every Renderer under obj, then the GUIText and GUITexture components through
	/// ShowGUIElements. A null obj returns without doing anything.
	/// </summary>
	public static void ShowObject(GameObject obj, bool show)
	{
		if (!obj)
			return;
		
		foreach (Renderer ui in obj.GetComponentsInChildren(typeof(Renderer)))
			ui.enabled = show;
		
		ShowGUIElements(obj, show);
	}
	
	/// <summary>
	/// Recurses depth first through the transform hierarchy. Unlike ShowObject, it has no null
	/// check on obj.
	/// </summary>
	public static void ShowGUIElements(GameObject obj, bool show)
	{
		if (obj.GetComponent<GUIText>())
			obj.GetComponent<GUIText>().enabled = show;
		if (obj.GetComponent<GUITexture>())
			obj.GetComponent<GUITexture>().enabled = show;
		
		foreach (Transform a in obj.transform)
		{
			if (a.gameObject)
				ShowGUIElements(a.gameObject, show);
		}
	}
	
	/// <summary>
	/// Keeps the first instance as the singleton, routes LORNETIASoundPlayer one-shots to
	/// PlayOneShot, hides the fade overlay and camera in play mode, resets timeScale, hides the
	/// asset holder and keeps this object across scene loads.
	/// </summary>
	virtual public void Awake()
	{
        if (the_instance == null)
            the_instance = this;

		guiScale = 1;
		LORNETIASoundPlayer.SetPlayOneShotFunction(new LORNETIASoundPlayer.PlayOneShotFunction(this.PlayOneShot));
		
		if (tsdebug != null)
		{
            // The debug component stays on only when playing, not a final build, and
            // ENABLE_TSDEBUG is set.
            if (Application.isPlaying && !FINAL_BUILD && ENABLE_TSDEBUG)
                tsdebug.enabled = true;
            else
                tsdebug.enabled = false;
		}
		
		if (Application.isPlaying && fade_texture)
		{
			fade_texture.enabled = false;  // turn it off in Awake so it doesn't blind the user in Unity editor
			// Centres the inset on the texture's position. At 1920x1080 the inset is x -960, y
			// -540, width 1920, height 1080, which covers the whole screen.
			Rect inset = fade_texture.pixelInset;
			inset.x = -Screen.width * 0.5f;
			inset.y = -Screen.height * 0.5f;
			inset.width = Screen.width;
			inset.height = Screen.height;
			fade_texture.pixelInset = inset;
		}
		
		if (Application.isPlaying && fade_camera)
		{
			fade_camera.enabled = false;  // turn it off in Awake so it doesn't blind the user in Unity editor
			fade_camera.gameObject.SetActive(false);
		}
		
		Time.timeScale = 1;
		
		InitAssets();

		// Because the object survives scene loads, Start removes other TSGame components that come
		// from the same named objects.
		DontDestroyOnLoad(transform.gameObject);
		
		busyIcon = (LoadingSpinnerUI)GetComponent(typeof(LoadingSpinnerUI));
	}

	
	virtual public void Start()
	{		
		// DestroyImmediate removes only the TSGame component from the duplicate, not its
		// GameObject.
		foreach (TSGame clone in FindObjectsOfType(typeof(TSGame)))
		{
			if (clone.gameObject.name == "AutomaticallyCreatedSOLRALIOGame" || clone.gameObject.name == "SOLRALIOGame.prefab")
			{
				if (clone != this)
					DestroyImmediate(clone);
			}
		}

        // http://stackoverflow.com/questions/3565034/determining-if-running-on-a-phone-or-tablet
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject resources = currentActivity.Call<AndroidJavaObject>("getResources");
        AndroidJavaObject configuration = resources.Call<AndroidJavaObject>("getConfiguration");

        // The low four bits (mask 15) hold the size class. For example 20 & 15 = 4, which is
        // XLARGE and counts as a tablet, while 18 & 15 = 2 counts as a phone.
        int screenLayout = configuration.Get<int>("screenLayout");
        int SCREENLAYOUT_SIZE_MASK = 15;
        int SCREENLAYOUT_SIZE_LARGE = 3; //(f/7inch)
        int SCREENLAYOUT_SIZE_XLARGE = 4; //(9/10inch)
        Boolean xl = (screenLayout & SCREENLAYOUT_SIZE_MASK) == SCREENLAYOUT_SIZE_XLARGE;
        Boolean lg = (screenLayout & SCREENLAYOUT_SIZE_MASK) == SCREENLAYOUT_SIZE_LARGE;
        isTabletTypeDevice = (xl || lg);
        Debug.Log("isTabletTypeDevice = " + isTabletTypeDevice);
	}
	
	/// <summary>
	/// Matches the UnhandledExceptionEventHandler signature and writes the exception message and
	/// stack trace to the console.
	/// </summary>
	public static void MyHandler(object sender, UnhandledExceptionEventArgs args)
	{
	    Exception e = args.ExceptionObject as Exception;
	    Console.WriteLine("Exception: " + e.Message);
	    Console.WriteLine(e.StackTrace);
	}


	virtual public void OnDestroy()
	{
		the_instance = null;
	}
	
	/// <summary>
	/// Expects "true" or "false" text; bool.Parse throws on anything else. It pauses or resumes the
	/// player controller, and on entering it also asks CombatHUD to pause.
	/// </summary>
	virtual public void OnDreamingChanged(string entered)
	{
		var entered_bool = bool.Parse(entered);
		
		PlayerController cont = null;
		if (cont == null)
		{
			cont = (PlayerController)PlayerDataFunctions.GetPlayerObject().GetComponent(typeof(PlayerController));
			if (cont == null)
			{
			}
		}

		if (cont != null)
			cont.PauseGame(entered_bool);

		if (entered_bool && CombatHUD.Instance() != null)
			CombatHUD.Instance().PauseIfFocusLoss();
	}
			
	/// <summary>
	/// Only losing focus triggers a pause here; regaining focus does nothing in this method.
	/// </summary>
	virtual public void OnWindowFocusChanged(string focused)
	{
		var focused_bool = bool.Parse(focused);

		if (!focused_bool && CombatHUD.Instance() != null)
			CombatHUD.Instance().PauseIfFocusLoss();
	}

	/// <summary>
	/// Finds the assets holder object, hides all its renderers and GUI elements, and disables every
	/// TSAutoDestruct under it so those objects are not destroyed.
	/// </summary>
	virtual public void InitAssets()
	{
		GameObject game_assets_obj = ObjectRecycler.GOFind("SOLRALIOGame/Assets");
		if (game_assets_obj)
		{
			ShowObject(game_assets_obj, false);
			
			foreach (TSAutoDestruct asd in game_assets_obj.GetComponentsInChildren(typeof(TSAutoDestruct)))
				asd.isEnabled = false;

			int longest_res = 0;

			foreach (Transform t in game_assets_obj.transform)
			{
				if (t)
				{
					Component[] renderers = t.gameObject.GetComponentsInChildren(typeof(Renderer));
					foreach (Renderer r in renderers)
						if (r.sharedMaterial.mainTexture != null)
							longest_res = r.sharedMaterial.mainTexture.width;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Order per frame: measure guiDelta, step the fade, match the fade camera to the alpha, then
	/// tick the tutorial timeout.
	/// </summary>
	virtual public void Update()
	{
		backButtonHandled = false;
	    if (Application.isPlaying)   // It would be ideal for this to not happen in the Editor if things are paused, because Unity framerate != real time
	    {
			// guiDelta is used to adjust for timer framerate issues
	        guiDelta = lastGUIUpdateValid ? Time.realtimeSinceStartup - lastGUIUpdate : 0;
	        lastGUIUpdate = Time.realtimeSinceStartup;
	        lastGUIUpdateValid = true;
	    }
		
		if (fade_texture)
		{
			Action fade_callback2 = null;
			fade_texture.enabled = (curr_fade_alpha > 0);  // the alpha calcs don't work when texture is turned-off.
			fade_texture.color = new Color(fade_color.r, fade_color.g, fade_color.b, curr_fade_alpha);
			
			// With speed 4 and guiDelta 0.05, alpha moves 0.2 per frame, so a fade from 1 to 0
			// takes about five frames. The clamp stops it from overshooting the target.
			if (curr_fade_alpha < dest_fade_alpha)
			{
				curr_fade_alpha += (guiDelta * fade_speed);
				if (curr_fade_alpha > dest_fade_alpha)
					curr_fade_alpha = dest_fade_alpha;
			}
			else if (curr_fade_alpha > dest_fade_alpha)
			{
				curr_fade_alpha -= (guiDelta * fade_speed);
				if (curr_fade_alpha < dest_fade_alpha)
					curr_fade_alpha = dest_fade_alpha;
			}
			else
			{
				// The counter only advances while a callback is pending. The callback field is
				// cleared before the call, so a callback that starts a new fade through FadeTo
				// keeps its own new callback.
				if (fade_done_counter < FADE_DONE_COUNT && fade_callback != null)
				{
					fade_done_counter++;
					if (fade_done_counter >= FADE_DONE_COUNT)
					{
						fade_callback2 = fade_callback;
						fade_callback = null;
						fade_callback2();
					}
				}
			}
		}
		
		if (fade_camera)
		{
			// The camera object is active only while the overlay is visible.
			fade_camera.gameObject.SetActive(curr_fade_alpha > 0);              // the alpha calcs don't work when camera is turned-off.
			fade_camera.enabled = (curr_fade_alpha > 0);
		}
		
		if (tutorial_timeout > 0)
		{
			tutorial_timeout -= Time.deltaTime;
			if (tutorial_timeout < 0)
				tutorial_timeout = 0;
		}
	}
	
	/// <summary>
	/// "(Clone)" has 7 characters, and the name must be longer than that, so a name that is exactly
	/// "(Clone)" returns false.
	/// </summary>
	public static bool IsClone(GameObject obj)
	{
		return obj.name.Length > 7 && obj.name.Substring(obj.name.Length - 7, 7) == "(Clone)";
	}
	
	
	public static Font FixFontScale(Font font)
	{
		if (font != null && guiScale == 0.5f)
		{
			string font_name = font.name + "@half";
			Font half_font = (Font)Resources.Load(font_name);
			if (half_font != null)
				return half_font;
		}
		
		return font;
	}

	
	/// <summary>
	/// Sends the clip through the shared GUI source, then overrides its volume (0 when the saved
	/// sound option is off) and its pitch. The pitch stays set on that source for later sounds,
	/// because PlaySound does not reset pitch.
	/// </summary>
	virtual public AudioSource PlayOneShot(AudioClip audioclip, float volume = 1f, float pitch = 1f)
	{
		AudioSource audiosource = PlayGUISound(audioclip, true);

		if (audiosource != null)
		{
	        audiosource.volume = SaveDataManager.Instance.GetSavedInt("Options_Sound_On", 1) == 0 ? 0 : volume;
			audiosource.pitch = pitch;
		}
		
		return audiosource;
	}

	
	/// <summary>
	/// Finds an AudioListener, or adds one to the main camera or any camera, and uses or adds an
	/// AudioSource on the listener's object. The listener is cached in a field across calls.
	/// </summary>
	virtual public AudioSource PlayGUISound(AudioClip audioclip, bool oneshot)
	{
        if (listener == null)
        {
            listener = UnityEngine.Object.FindObjectOfType(typeof(AudioListener)) as AudioListener;
            if (listener == null)
            {
                Camera cam = Camera.main;
                if (cam == null)
                    cam = UnityEngine.Object.FindObjectOfType(typeof(Camera)) as Camera;
                if (cam != null)
                    listener = (AudioListener)cam.gameObject.AddComponent(typeof(AudioListener));
            }
        }

        if (listener != null)
        {
            gui_audiosource2 = listener.GetComponent<AudioSource>();
            if (gui_audiosource2 == null)
                gui_audiosource2 = (AudioSource)listener.gameObject.AddComponent(typeof(AudioSource));
        }

		// Preference order is the listener's source, then the inspector-assigned gui_audiosource,
		// then a new AudioSource added to this object on each call.
		return gui_audiosource2 != null ?
				this.PlaySound(gui_audiosource2, audioclip, oneshot, true) :
			gui_audiosource ?
				this.PlaySound(gui_audiosource, audioclip, oneshot, true) :
				this.PlaySound(gameObject, audioclip, oneshot, true, false);
	}

	
	/// <summary>
	/// Reuses the first AudioSource on obj unless createnewaudiosource is true or obj has none, in
	/// which case it adds one.
	/// </summary>
	virtual public AudioSource PlaySound(GameObject obj, AudioClip audioclip, bool oneshot = true, bool createnewaudiosource = false, bool NoStacking = false)
	{
		AudioSource audiosource = obj.GetComponent(typeof(AudioSource)) as AudioSource;
		if (audiosource == null || createnewaudiosource)
			audiosource = obj.AddComponent(typeof(AudioSource)) as AudioSource;
		return PlaySound(audiosource, audioclip, oneshot, NoStacking);
	}
	
	/// <summary>
	/// Returns the source immediately; the clip may still be loading in the started coroutine when
	/// the caller gets it.
	/// </summary>
	virtual public AudioSource PlayVOSound(GameObject obj, string audioclipName, string audioClipPath, bool oneshot, bool createnewaudiosource, bool NoStacking, AudioInfo audioInfo)
	{
		AudioSource audiosource = obj.GetComponent(typeof(AudioSource)) as AudioSource;
		if (audiosource == null || createnewaudiosource)
			audiosource = obj.AddComponent(typeof(AudioSource)) as AudioSource;
		StartCoroutine(PlayVOSound(audiosource, audioclipName, audioClipPath, oneshot, NoStacking, audioInfo));	
		return audiosource;
	}
	
	
	/// <summary>
	/// Volume is 0 or 1 depending on the saved "Options_Sound_On" value, which defaults to 1.
	/// One-shots overlap whatever is playing. Otherwise, with NoStacking set, a busy source is left
	/// alone; without it, the current clip is replaced.
	/// </summary>
	virtual public AudioSource PlaySound(AudioSource audiosource, AudioClip audioclip, bool oneshot, bool NoStacking)
	{
		if (!audiosource)
		{
			return null;
		}
		
		audiosource.volume = (SaveDataManager.Instance.GetSavedInt("Options_Sound_On", 1) == 0 ? 0 : 1);
		if (oneshot)
		{
			audiosource.PlayOneShot(audioclip);
		}
		else if (!NoStacking || !audiosource.isPlaying)
		{
			audiosource.clip = audioclip;
			audiosource.Play();
		}
		
		return audiosource;
	}
	
	
	/// <summary>
	/// With bundles on, the first call loads the sound bundle and stores it and its name on
	/// GameDataManager, and later calls reuse the stored bundle.
	/// </summary>
	virtual public IEnumerator PlayVOSound(AudioSource audiosource, string audioClipName, string audioClipPath, bool oneshot, bool NoStacking, AudioInfo audioInfo)
	{
		// When bundles are off the clip comes from Resources by its path. The first request loads
		// the bundle and stores it for later calls.
		if (BundleDownloader.UseBundles) {
			if (GameDataManager.Instance().loadedVOSoundBundle == null)
			{
				string soundBundle = Glb.soundBundle;
				BundleDownloader.LoadBundle(soundBundle,
				                            delegate(string bundleName, AssetBundle bundle) 
				                            {
					GameDataManager.Instance().loadedVOSoundBundle = bundle;
					GameDataManager.Instance().loadedVOSoundBundleName = bundleName;
					StartCoroutine(_LoadAndPlaySound(audioClipName, audiosource, oneshot, NoStacking, bundleName, bundle, audioInfo));
				}, true);
			}
			else
				StartCoroutine(_LoadAndPlaySound(audioClipName, audiosource, oneshot, NoStacking, GameDataManager.Instance().loadedVOSoundBundleName, GameDataManager.Instance().loadedVOSoundBundle, audioInfo));
		}
		else
		{
			// Loads the clip synchronously from Resources and reports it through audioInfo before
			// playing it.
			AudioClip clip = (AudioClip)Resources.Load(audioClipPath, typeof(AudioClip));
			if (audioInfo != null)
				audioInfo.clip = clip;
			PlaySound(audiosource, clip, oneshot, NoStacking);
		}
		
		yield break;
	}
	
	/// <summary>
	/// When no source is given, it uses or creates the listener's AudioSource, the same way
	/// PlayGUISound does. Bundle loading here uses the general sound bundle slot, not the VO slot.
	/// </summary>
	virtual public IEnumerator PlaySound(AudioSource audiosource, string audioClipName, string audioClipPath, bool oneshot, bool NoStacking)
	{
		if (!audiosource)
		{
			if (listener == null)
			{
				listener = GameObject.FindObjectOfType(typeof(AudioListener)) as AudioListener;
				if (listener == null)
				{
					Camera cam = Camera.main;
					if (cam == null)
						cam = UnityEngine.Object.FindObjectOfType(typeof(Camera)) as Camera;
					if (cam != null)
						listener = (AudioListener)cam.gameObject.AddComponent(typeof(AudioListener));
				}
			}
			
			audiosource = listener.GetComponent<AudioSource>();
			if (audiosource == null)
				audiosource = (AudioSource)listener.gameObject.AddComponent(typeof(AudioSource));
		}
		
		AudioClip audioclip = null;
		if (BundleDownloader.UseBundles)
		{
			if (GameDataManager.Instance().loadedSoundBundle == null)
			{
				string soundBundle = Glb.soundBundle;
				BundleDownloader.LoadBundle(soundBundle,
				                           delegate(string bundleName, AssetBundle bundle) 
				{
					GameDataManager.Instance().loadedSoundBundle = bundle;
					GameDataManager.Instance().loadedSoundBundleName = bundleName;
					StartCoroutine(_LoadAndPlaySound(audioClipName, audiosource, oneshot, NoStacking, bundleName, bundle, null));
				}, true);
			}
			else
				StartCoroutine(_LoadAndPlaySound(audioClipName, audiosource, oneshot, NoStacking, GameDataManager.Instance().loadedSoundBundleName, GameDataManager.Instance().loadedSoundBundle, null));
		}
		
		yield break;
	}

	/// <summary>
	/// Polls the asynchronous load once per frame, then plays the clip with the same one-shot and
	/// no-stacking rules as PlaySound.
	/// </summary>
	IEnumerator _LoadAndPlaySound(string audioClipName, AudioSource audiosource, bool oneshot, bool NoStacking, string bundleName, AssetBundle bundle, AudioInfo audioInfo) {
		AssetBundleRequest asyncLoad = bundle.LoadAssetAsync(audioClipName, typeof(AudioClip));
		while(!asyncLoad.isDone)
		{
			yield return null;
		}
		
		AudioClip soundToPlay = null;
		if (asyncLoad != null) {
			soundToPlay = (AudioClip)asyncLoad.asset;
		}
		
		if (soundToPlay != null)
		{
			if (audioInfo != null) {
				audioInfo.clip = soundToPlay;
			}
			audiosource.volume = (SaveDataManager.Instance.GetSavedInt("Options_Sound_On", 1) == 0 ? 0 : 1);
			if (oneshot)
			{
				audiosource.PlayOneShot(soundToPlay);
			}
			else if (!NoStacking || !audiosource.isPlaying)
			{
				audiosource.clip = soundToPlay;
				audiosource.Play();
			}
			
			// WaitForSeconds uses scaled time, so the clip reference is cleared from the source
			// after the clip's length in game time, or later if timeScale is below 1.
			yield return new WaitForSeconds(soundToPlay.length);
			if (audiosource != null) {
				audiosource.clip = null;
			}
			soundToPlay = null;
		}
	}

	/// <summary>
	/// Music volume is 0.7, or 0 when the saved "Options_Music_On" value is 0. The clip replaces
	/// whatever the source was playing.
	/// </summary>
	IEnumerator _LoadAndPlayMusic(string audioClipName, AudioSource audiosource, string bundleName, AssetBundle bundle) {
		AssetBundleRequest asyncLoad = bundle.LoadAssetAsync(audioClipName, typeof(AudioClip));
		while(!asyncLoad.isDone)
		{
			yield return null;
		}
		
		AudioClip musicToPlay = null;
		if (asyncLoad != null) {
			musicToPlay = (AudioClip)asyncLoad.asset;
		}
		
		if (musicToPlay != null)
		{
			audiosource.volume = (SaveDataManager.Instance.GetSavedInt("Options_Music_On", 1) == 0 ? 0 : 0.7f);
			audiosource.clip = musicToPlay;
			audiosource.Play();
			musicToPlay = null;
		}
	}

	virtual public void PlaySound(AudioSource audiosource)
	{
		if (audiosource)
			audiosource.Play();
	}
	
	
	/// <summary>
	/// Does nothing for a null or empty array; GetRandomIndex picks one clip uniformly.
	/// </summary>
	static public void PlayRandomSound(GameObject obj, AudioClip[] clips)
	{
		if (clips != null && clips.Length > 0)
			TSGame.GetInstance().PlaySound(obj, clips[GetRandomIndex(clips.Length)], true, false, false);
	}

	
	static public AudioSource PlayRandomVOSound(GameObject obj, Dictionary<string, List<string>> clips)
	{
		return PlayRandomVOSound (obj, clips, null, false);
	}

	static public AudioSource PlayRandomVOSound(GameObject obj, Dictionary<string, List<string>> clips, bool overrideSound)
	{
		return PlayRandomVOSound (obj, clips, null, overrideSound);
	}

	/// <summary>
	/// Expects the keys "clipNames" and "clipPaths" holding parallel lists; a missing "clipNames"
	/// key throws KeyNotFoundException. The same index picks the bundle asset name and the
	/// Resources path.
	/// </summary>
	static public AudioSource PlayRandomVOSound(GameObject obj, Dictionary<string, List<string>> clips, AudioInfo audioInfo, bool overrideSound)
	{
		if (clips != null && clips["clipNames"].Count > 0)
		{
			// The integer Range excludes the upper bound, so a count of 3 gives 0, 1 or 2.
			int index = UnityEngine.Random.Range(0, clips["clipNames"].Count);
			return TSGame.GetInstance().PlayVOSound(obj, clips["clipNames"][index], clips["clipPaths"][index], true, false, false, audioInfo);
		}
		return null;
	}

	
	virtual public AudioSource PlayMusic(GameObject obj, AudioClip audioclip)
	{
		AudioSource audiosource = obj.GetComponent(typeof(AudioSource)) as AudioSource;
		if (audiosource == null)
			audiosource = obj.AddComponent(typeof(AudioSource)) as AudioSource;
		return PlayMusic(audiosource, audioclip);
	}
	/// <summary>
	/// Unlike sound effects, music volume comes from TSMusicStateConfig for this specific source,
	/// or 0 when music is off.
	/// </summary>
	virtual public AudioSource PlayMusic(AudioSource audiosource, AudioClip audioclip)
	{
		if (!audiosource)
		{
			return null;
		}
		
		audiosource.volume = (SaveDataManager.Instance.GetSavedInt("Options_Music_On", 1) == 0 ? 0 : TSMusicStateConfig.GetSourceVolume(audiosource));
		audiosource.clip = audioclip;
		audiosource.Play();
		
		return audiosource;
	}

	/// <summary>
	/// Uses the bundle path when bundles are on; otherwise it loads the clip synchronously from
	/// Resources and plays it through PlayMusic.
	/// </summary>
	virtual public IEnumerator PlayMusic(AudioSource audiosource, string audioClipName, string audioClipPath)
	{
		if (!audiosource)
		{
			yield break;
		}
		
		if (BundleDownloader.UseBundles)
		{
			if (GameDataManager.Instance().loadedSoundBundle == null)
			{
				string soundBundle = Glb.soundBundle;
				BundleDownloader.LoadBundle(soundBundle,
				                            delegate(string bundleName, AssetBundle bundle) 
				{
					GameDataManager.Instance().loadedSoundBundle = bundle;
					GameDataManager.Instance().loadedSoundBundleName = bundleName;
					StartCoroutine(_LoadAndPlayMusic(audioClipName, audiosource, bundleName, bundle));
				}, true);
			}
			else
				StartCoroutine(_LoadAndPlayMusic(audioClipName, audiosource, GameDataManager.Instance().loadedSoundBundleName, GameDataManager.Instance().loadedSoundBundle));
		}
		else
			PlayMusic(audiosource, (AudioClip)Resources.Load(audioClipPath, typeof(AudioClip)));
	}




	/// <summary>
	/// The comparisons are inclusive, so rectangles that only touch count as overlapping. For
	/// example, r1 from x 0 to 10 and r2 starting at x 10 pass the x tests.
	/// </summary>
	public static bool DoRectanglesOverlap(Rect r1, Rect r2)
	{
		bool overlap = (r1.xMin <= r2.xMax);
		if (overlap)
			overlap = (r1.xMax >= r2.xMin);
		if (overlap)
			overlap = (r1.yMin <= r2.yMax);
		if (overlap)
			overlap = (r1.yMax >= r2.yMin);
		return overlap;
	}

	/// <summary>
	/// Only these nine types count. Others such as uint, sbyte or decimal return false.
	/// </summary>
	public static bool IsAtomic(Type t)
	{
		Type ft = t;  // fieldtype
		if (ft == typeof(char) || ft == typeof(byte) || ft == typeof(short) || ft == typeof(int) ||
		    ft == typeof(long) || ft == typeof(float) || ft == typeof(double) || ft == typeof(string) ||
		    ft == typeof(bool)) return true;
		return false;
	}

	/// <summary>
	/// A null value throws NullReferenceException at GetType.
	/// </summary>
	public static bool IsAtomic(object value)
	{
		return IsAtomic(value.GetType());
	}

	/// <summary>
	/// Returns true when a type has a public field of its own type. Enum members are such fields,
	/// but a class with a public static field of its own type also passes.
	/// </summary>
	public static bool IsEnum(Type t)
	{
		if (IsAtomic(t)) return false;
		System.Reflection.FieldInfo[] attribs = t.GetFields();
		for (int j = 0; j < attribs.Length; j++)
		{
			System.Reflection.FieldInfo a = attribs[j];
			if (a.FieldType == t)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Goes through LoadLevel with "EmptyScene", then asks Unity to unload unused assets a second
	/// time.
	/// </summary>
	virtual public void UnloadLevel()
	{
		GetInstance().LoadLevel("EmptyScene");
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Loading "NullScene" non-additively first replaces the current scene, and the target is then
	/// added on top through RezPicker.
	/// </summary>
	virtual public void LoadLevel(string levelname)
	{
		Application.LoadLevel("NullScene");
		RezPicker.LoadLevelAdditive(levelname);
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Unity's Random.value can be exactly 1, and the 0.001 margin keeps the result below count:
	/// with count 4 and value 1, floor(3.999) = 3. A count of 0 yields -1 for any value above 0, so
	/// callers need count of at least 1.
	/// </summary>
	public static int GetRandomIndex(int count)
	{
		return (int)Mathf.Floor(UnityEngine.Random.value * (count - 0.001f));
	}

	
	virtual public void ShowTutorial(TutorialTrigger tutorial)
	{
		//yeah, there's no tutorial in SOLRALIO
	}
	
	virtual public bool IsTutorialShown()
	{
		
		return false;
	}
	
	
	virtual public TutorialTrigger GetTutorialShown()
	{
		
		return shown_tutorial;
	}

	/// <summary>
	/// FadeIn variants target alpha 0 and FadeOut variants target 1. An instant fade passes speed
	/// 0, which FadeTo applies at once.
	/// </summary>
	virtual public void FadeIn()
	{
		Debug.Log("FADE IN 1 CALLED");
		FadeTo(0, DEFAULT_FADE_SPEED, null);
	}
	virtual public void FadeIn(Action callback)
	{
		Debug.Log("FADE IN 2 CALLED");
		FadeTo(0, DEFAULT_FADE_SPEED, callback);
	}
	virtual public void FadeIn(bool instant)
	{
        if (LoadScreenUI.Instance != null)
            FadeTo(0, instant ? 0 : DEFAULT_FADE_SPEED, null);
        else
            FadeTo(0, instant ? 0 : DEFAULT_FADE_SPEED, null);
	}
	virtual public void FadeIn(float speed)		{ FadeTo(0, speed, null); }
	
	virtual public void FadeOut()					{ FadeTo(1, DEFAULT_FADE_SPEED, null); }
	virtual public void FadeOut(Action callback)	{ FadeTo(1, DEFAULT_FADE_SPEED, callback); }
	virtual public void FadeOut(bool instant)		{ FadeTo(1, instant ? 0 : DEFAULT_FADE_SPEED, null); }
	virtual public void FadeOut(float speed)		{ FadeTo(1, speed, null); }
	
	/// <summary>
	/// Forces timeScale to 1, records the target, and jumps straight to it when speed is 0 or less.
	/// If the alpha is already at the target, the callback runs synchronously inside this call
	/// rather than after the three-frame wait in Update.
	/// </summary>
	virtual public void FadeTo(float alpha, float speed, Action _callback)
	{
		// Unity specific:  Just in case a fade is started very close to pausing or closing the game, we can't allow it to get stuck half way.
		Time.timeScale = 1;
		
		dest_fade_alpha = alpha;
		fade_done_counter = 0;
		fade_speed = speed;
		if (fade_speed <= 0)
			curr_fade_alpha = alpha;
		fade_callback = _callback;
		
		if (curr_fade_alpha == dest_fade_alpha)
		{
			// then the fade is done, but the callback may still need executing
			// e.g. could have called FadeColorToBlack() twice
			
			fade_callback = null;
			if (_callback != null)
				_callback();
		}
		else
		{
	        // Resetting the timing means the first fade step is measured from the next Update, not
	        // from the last one before this call.
	        lastGUIUpdateValid = false;
	        guiDelta = 0;
		}
	}
	
	/// <summary>
	/// Call this after a long stall, such as a load, so the following Update does not apply the
	/// whole gap as one fade step.
	/// </summary>
	public virtual void InvalidateGuiDelta()
	{
	    lastGUIUpdateValid = false;
	    guiDelta = 0;
	}

	/// <summary>
	/// Returns false at speed 0, because FadeTo has already jumped to the target in that case.
	/// </summary>
	virtual public Boolean IsScreenFading()
	{
		return (curr_fade_alpha != dest_fade_alpha && fade_speed != 0);
	}

	virtual public float GetScreenFadeAlpha()
	{
		return curr_fade_alpha;
	}
	
	virtual public void SetFadeColor(Color c)
	{
		fade_color = c;
	}

	
	
	/// <summary>
	/// Starts from a zero-size box at t's position. It takes the first collider or child bounds
	/// that has a size as the base and grows it with Encapsulate; zero-size child bounds are
	/// skipped. If nothing has a size, it returns the zero-size box.
	/// </summary>
	public static Bounds GetBoundsRecursive(Transform t)
	{
		bool first = true;
		Bounds bound = new Bounds(t.position, new Vector3(0, 0, 0));
		if (t.GetComponent<Collider>() != null)
			if (first) {
				bound = t.GetComponent<Collider>().bounds;
				// if bounds have no size, we'll keep looking for one that does; most objects will have at least one x,y,z
				if (bound.size.x > 0 || bound.size.y > 0 || bound.size.z > 0)
					first = false;
		    }
			else
				bound.Encapsulate(t.GetComponent<Collider>().bounds);

		foreach (Transform c in t)
		{
			if (c != null)
			{
				Bounds childbound = GetBoundsRecursive(c);
				if (childbound.size.x > 0 || childbound.size.y > 0 || childbound.size.z > 0)
				{
					if (first)
					{
						bound = childbound;
						first = false;
					}
					else
						bound.Encapsulate(childbound);
				}
			}
		}
		return bound;
	}
	
	
	/// <summary>
	/// Unloads unreferenced Unity assets, then forces a managed garbage collection.
	/// </summary>
	virtual public void ClearMemory(string empty)
	{
		Debug.Log("Clearing Memory: TSGame");

		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
	
	
	// normalizes the angle to -180 to 180 degrees
	public static float NormalizeDegrees(float deg)
	{
		// Repeat maps deg into [0, 360), and the subtraction below gives the range (-180, 180].
		// For example, 540 becomes 180, 181 becomes -179 and -190 becomes 170.
		deg = Mathf.Repeat(deg, 360);
		
		if (deg > 180)
			deg -= 360;
		
		return deg;
	}
	
	
	/// <summary>
	/// Toggles the camera together with any AudioListener on the same object; a null camera is
	/// ignored.
	/// </summary>
	public static void EnableCamera(Camera cam, bool b)
	{
		if (cam)
		{
			cam.enabled = b;
			
			AudioListener al = (AudioListener)cam.gameObject.GetComponent(typeof(AudioListener));
			if (al)
				al.enabled = b;
		}
	}

	
	public static void HideBusyIcon()
	{
	}

	
	public static void ShowBusyIcon()
	{
	}
	
	/// <summary>
	/// Acts on the LoadingSpinnerUI that Awake found on this object and does nothing when there is
	/// none. Hiding only stops the spinning flag.
	/// </summary>
	virtual public void ShowBusyIcon(bool show)
	{
		if (show)
		{
			if (busyIcon != null)
			{
				busyIcon.ShowAndSpin();
			}
		}
		else
		{
			if (busyIcon != null)
			{
				busyIcon.spinning = false;
			}
		}
	}
	
	/// <summary>
	/// Applies the saved sound and music options to every AudioSource in the scene. Sources owned
	/// by a SOLRALIOMusic on the same object get the configured music volume or 0; all others get 1
	/// or 0.
	/// </summary>
	virtual public void UpdateAudioVolumes()
	{
		bool soundOn = (bool)(SaveDataManager.Instance.GetSavedInt("Options_Sound_On", 1) != 0);
		bool musicOn = (bool)(SaveDataManager.Instance.GetSavedInt("Options_Music_On", 1) != 0);
		
		AudioListener mainAudioListener = null;
		if (Camera.main)
			mainAudioListener = UnityEngine.Object.FindObjectOfType(typeof(AudioListener)) as AudioListener;
		
		AudioSource[] audiosources = (AudioSource[])UnityEngine.Object.FindObjectsOfType(typeof(AudioSource));
		foreach (AudioSource ta in audiosources)
		{
			// Visits every AudioSource on the found source's object, so an object with several
			// sources has each of them set.
			Component[] acomponents = (ta.gameObject).GetComponents(typeof(AudioSource));
			if (acomponents == null || acomponents.Length <= 0)
			{
				continue;
			}
			
			foreach (Component tmpc in acomponents)
			{
				AudioSource targetAudioSource = tmpc as AudioSource;
				if (!targetAudioSource)
				{
					continue;
				}
				
				SOLRALIOMusic tmm = (SOLRALIOMusic)ta.gameObject.GetComponent(typeof(SOLRALIOMusic)) as SOLRALIOMusic;
				if (tmm != null && tmm.FindAudioSource(targetAudioSource))
				{
					targetAudioSource.volume = (musicOn ? TSMusicStateConfig.GetSourceVolume(targetAudioSource) : 0);
				}
				else
					targetAudioSource.volume = (soundOn ? 1 : 0);
			}
		}
	}
}
