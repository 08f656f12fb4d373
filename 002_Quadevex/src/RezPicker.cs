/*
 * Decides at startup whether to use low- or high-resolution assets by matching the device model
 * against a JSON list, records device-type flags, and then loads the first scene. Static helpers
 * send each scene load through BundleDownloader when bundles are in use and the scene is not
 * loaded yet; otherwise they load it directly. Awake must run before IsLowRez, DirName or Instance
 * are read.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using LitJson;
using Object = UnityEngine.Object;

public class RezPicker : MonoBehaviour {

	public const string LOW_PREFIX = "low_";

	public bool downloadBundlesInEditor;
	public bool useWispersynch = false;

	/// <summary>
	/// Only Awake sets this, so it stays false until Awake has run.
	/// </summary>
	public static bool IsLowRez
	{
		get { return _isLowRez; }
		private set { _isLowRez = value; }
	}
	private static bool _isLowRez = false;
	public bool lowRez = true;
	public string overrideLanguage = string.Empty;


	/// <summary>
	/// Folder name chosen from the resolution flag that Awake sets.
	/// </summary>
	public static string DirName { get { return  IsLowRez ? "lowrez" : "hirez"; } }

	public static RezPicker Instance { get; private set; }
	public bool UsingAmazonDevice { get; private set;}
	public bool UsingAmazonFreetime { get; private set;}
	public bool UsingNabi {get; private set;}
	public bool UsingFireTV { get; private set;}

	/// <summary>
	/// A value of -1 means the timer has not started; the first call to IsWhisperSyncComplete
	/// replaces it.
	/// </summary>
	float timeToWait = -1;

	/// <summary>
	/// When a bundle is needed, the load runs in the callback passed to LoadSceneBundle, so this
	/// method can return before the level starts loading.
	/// </summary>
	public static void LoadLevel(string name) {
		Debug.Log("LoadLevel called, loading level: " + name);
		name = LevelName(name);
		if (BundleDownloader.UseBundles && !BundleDownloader.SceneLoaded(name)) {
			Debug.LogWarning("Bundle LoadLevel: " + name);
			BundleDownloader.LoadSceneBundle(
				name,
				() => Application.LoadLevel(name)
			);
		} else {
			Debug.LogWarning("LoadLevel: " + name);
			Application.LoadLevel(name);
		}
	}

	/// <summary>
	/// Waits for the bundle, then for the async load, and only then runs callback; a null callback
	/// is skipped.
	/// </summary>
	public static IEnumerator LoadLevelCoroutine(string name, Action callback) {
		Debug.Log("LoadLevelCoroutine called, loading level: " + name);
		name = LevelName(name);
		if (BundleDownloader.UseBundles && !BundleDownloader.SceneLoaded(name)) {
			yield return BundleDownloader.LoadSceneBundle(name, null);
		}
		yield return Application.LoadLevelAsync(name);

		if (callback != null) {
			callback();
		}
	}

	public static void LoadLevelAdditive(string name) {
		Debug.Log("LoadLevelAdditive called, loading level: " + name);
		name = LevelName(name);
		if (BundleDownloader.UseBundles && !BundleDownloader.SceneLoaded(name)) {
			Debug.LogWarning("Bundle LoadLevelAdditive: " + name);
			BundleDownloader.LoadSceneBundle(
				name,
				() => Application.LoadLevelAdditive(name)
			);
		} else {
			Debug.LogWarning("LoadLevelAdditive: " + name);
			Application.LoadLevelAdditive(name);
		}
	}

	/// <summary>
	/// With unloadFirst, unused assets are released and GC runs both before and after the additive
	/// load.
	/// </summary>
	public static IEnumerator LoadLevelAdditiveCoroutine(
		string name, Action callback, bool unloadFirst = false
	) {
		Debug.Log("LoadLevelAdditiveCoroutine called, loading level: " + name);
		if (unloadFirst) {
			yield return Resources.UnloadUnusedAssets();
			GC.Collect();
		}
		name = LevelName(name);
		if (BundleDownloader.UseBundles && !BundleDownloader.SceneLoaded(name)) {
			yield return BundleDownloader.LoadSceneBundle(name, null);
		}
		yield return Application.LoadLevelAdditiveAsync(name);
		if (unloadFirst) {
			yield return Resources.UnloadUnusedAssets();
			GC.Collect();
		}

		if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// Every loader passes names through here; it returns the name unchanged.
	/// </summary>
	public static string LevelName(string levelName) {
		return levelName;
	}

	public static Object LoadResource(string name, bool pickRez = false) {
		if (pickRez) {
			name = LevelName(name);
		}
		return Resources.Load(name);
	}

	void Awake() {
		Instance = this;

		// The asset must exist, because the cast result is dereferenced directly; it maps keys to
		// lists of model substrings.
		string whiteList = (Resources.Load("droid/LowRezWhiteList") as TextAsset).text;
		var deviceDict = JsonMapper.ToObject<Dictionary<string, List<string>>>(whiteList);

		string myModel = SystemInfo.deviceModel;
		IsLowRez = false;

		// The match is a case-sensitive substring test. For example, the model "Tab X200 Pro"
		// matches the entry "X200"; the inner break leaves that list and the outer check stops the
		// scan.
		foreach(List<string> values in deviceDict.Values) {
			foreach(string anEntry in values) {
				if(myModel.Contains(anEntry)) {
					IsLowRez = true;
					break;
				}
			}
			if(IsLowRez) {
				break;
			}
		}

		Debug.Log("----------------- Are we low rez? "+IsLowRez);

		DetectAmazonDevice();
		DetectAmazonFree();
		DetectIfNabi();
		DetectIfFireTV();

		Debug.Log(IsLowRez ? "LowRez Assets Loading" : "HiRez Assets Loading");
		Debug.Log("Low Res ? " + IsLowRez.ToString());

		// The first scene depends on whether bundles are in use.
		if (BundleDownloader.UseBundles) {
			Debug.Log("Going to Downloader");
			Application.LoadLevel("Downloader");
		} else {
			TFUtils.ErrorLog("Going to Startup");
			Debug.Log("Going to Startup");
			Application.LoadLevel("Startup");
		}
	}

	void DetectAmazonDevice() {
		UsingAmazonDevice = false;
		useWispersynch = false;
	}

	void DetectAmazonFree() {
	}


	public bool DetectIfNabi() {
		// Needs ConfigurationManager.Instance to exist when Awake runs.
		UsingNabi = ConfigurationManager.Instance.ActiveIsNabi;
		Debug.Log("Are we installed on a nabi? " + UsingNabi);
		return UsingNabi;
	}

	public bool DetectIfFireTV() {
		UsingFireTV = ConfigurationManager.Instance.ActiveIsFireTV;
		Debug.Log("Are we installed on a fire tv? " + UsingFireTV);
		return UsingFireTV;
	}

	public bool IsInNabiMode() {

		// The Android activity is only asked when DetectIfNabi has already set UsingNabi.
		if(!UsingNabi) {
			return false;
		}

		bool anAmIInNabiMode = false;
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			anAmIInNabiMode = jo.Call<bool>("isInNabiMode");
			Debug.Log("Are we in Nabi Mode? " + anAmIInNabiMode);
		}
 
		return anAmIInNabiMode;
	}
	
	public bool IsWhisperSyncComplete() {
		// The first call stamps the start time. For example, a start at 10.0 and a call at 15.5
		// give 5.5 > 5, so the shared flag is cleared and true is returned without asking the
		// activity.
		if (timeToWait == -1)
			timeToWait = Time.time;
		Debug.Log("Whispersync Timer: "+(Time.time - timeToWait));
		if (Time.time - timeToWait > 5)
		{
			Debug.Log("MGT: turning off whispersync");
			Instance.useWispersynch = false;
			return true;
		}
		bool anAmComplete = false;
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			anAmComplete = jo.Call<bool>("isWhisperSyncComplete");
			Debug.Log("IsWhisperSyncComplete? " + anAmComplete);
		}
		return anAmComplete;
	}
}
