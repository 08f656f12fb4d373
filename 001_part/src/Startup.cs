/*
 * Boots the game from its first scene: waits for game data, loads shared assets from an asset
 * bundle or from Resources, requests SOLRALIO_Main_Menu and initializes the managers. Awake fixes
 * the frame rate and, without bundles, creates the _ObjectRecycler; with bundles, SharedLoaded
 * creates it. Start runs ContinueLoading at once when data is loaded. Otherwise it joins the
 * completion subscribers, or starts the load with ContinueLoading as its callback. Both
 * shared-asset paths set TSGame's wheelOfPizzaPrefab before requesting the main menu.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Startup : MonoBehaviour
{
    public Startup()
    {
    }

    private void SharedLoaded(string bundleName, AssetBundle bundle)
    {
        TSGame instance = TSGame.GetInstance();
        instance.FadeIn(true);
        instance.ShowBusyIcon(true);
        AssetBundle sharedBundle = bundle;
        // This is the bundle counterpart of the Resources load in Awake, giving the same recycler
        // object under the same name.
        GameObject recyclerPrefab = (GameObject) sharedBundle.LoadAsset("ObjectRecycler", typeof(GameObject));
        GameObject recycler = Instantiate<GameObject>(recyclerPrefab);
        recycler.name = "_ObjectRecycler";
        GameObject loadedWheel = (GameObject) sharedBundle.LoadAsset("WheelOfPizza", typeof(GameObject));
        GameObject wheelPrefab = loadedWheel;
        instance.wheelOfPizzaPrefab = wheelPrefab;
        BundleDownloader.LoadLevelWithProgress("SOLRALIO_Main_Menu", "Startup");
    }

    private void SharedResourcesLoaded()
    {
        TSGame instance = TSGame.GetInstance();
        instance.FadeIn(true);
        instance.ShowBusyIcon(true);
        instance.wheelOfPizzaPrefab = Resources.Load(string.Format("{0}/Shared/WheelOfPizza", RezPicker.DirName)) as GameObject;
        Debug.Log("SharedResourcesLoaded called, loading SOLRALIO_Main_Menu");
        BundleDownloader.LoadLevelWithProgress("SOLRALIO_Main_Menu", "Startup");
    }

    public virtual void OnDestroy()
    {
    }

    public virtual void Awake()
    {
        Application.targetFrameRate = 60;
        // With bundles the recycler comes from the shared bundle in SharedLoaded, so Awake stops
        // here.
        if (BundleDownloader.UseBundles) { return; }
        TSGame.GetInstance();
        GameObject recycler = null;
        string recyclerPath = string.Format("{0}/Shared/ObjectRecycler", RezPicker.DirName);
        Debug.Log(RuntimeServices.op_Addition("Loading: ", recyclerPath));
        GameObject recyclerPrefab = Resources.Load(recyclerPath) as GameObject;
        recycler = Instantiate<GameObject>(recyclerPrefab);
        recycler.name = "_ObjectRecycler";
    }

    public virtual void Start()
    {
        if (Convert.ToBoolean(GameDataManager.Instance().IsLoaded()))
        {
            ContinueLoading();
        }
        else if(GameDataManager.Instance().IsLoadStarted())
        {
            // The object is only registered here. OnGameDataLoaded is the entry that then calls
            // ContinueLoading.
            GameDataManager.Instance().completionSubscribers.Add(gameObject);
        }
        else
        {
            GameDataManager.Instance().Load(new Action(ContinueLoading));
        }

        TFUtils.ErrorLog("Initializing StoreManager");
        Debug.Log("Initializing StoreManager");
        // StoreManager initializes in every case, without waiting for game data to finish loading.
        StoreManager.Instance().Init();
    }

    public virtual void OnGameDataLoaded()
    {
        ContinueLoading();
    }

    public virtual void serviceNotReadyHandler(string error)
    {
        Debug.LogError("THE AMAZIN GAMECIRCLE SERVICE IS NOT READY");
    }

    public virtual void serviceReadyHandler()
    {
        Debug.LogError("THE AMAZIN GAMECIRCLE SERVICE IS READY");
    }

    public virtual IEnumerator WaitForWispersynch()
    {
		// Polls once per frame until whisper sync reports complete, then continues loading as
		// usual.
		while(!RezPicker.Instance.IsWhisperSyncComplete()) {yield return new WaitForEndOfFrame();}

		ContinueLoading();
    }

    public virtual void ContinueLoading()
    {
        Startup self_ = this;
        Debug.Log(RuntimeServices.op_Addition("BundleDownloader.UseBundles = ", BundleDownloader.UseBundles));
        if (BundleDownloader.UseBundles)
        {
            // SharedLoaded gets the bundle and does the prefab and scene work. The manager setup
            // below runs after this call returns, on either path.
            BundleDownloader.LoadBundle("shared/shared.assetbundle", new Action<string, AssetBundle>(SharedLoaded));
        }
        else
        {
            self_.SharedResourcesLoaded();
        }
        if (BundleDownloader.UseBundles)
        {
            // Sound bundles are set up only on the bundle path.
            GameDataManager.Instance().InitSoundBundle();
            GameDataManager.Instance().InitVOSoundBundle();
        }
        Debug.Log("Initializing AccountManager");
        TFUtils.ErrorLog("Initializing AccountManager");
        TFUtils.ErrorLog("Initializing AchievementManager");
        Debug.Log("Initializing AchievementManager");
        AchievementManager.Instance().Init();
        // The account loads before challenges, whose Init pays any pending rewards into it.
        AccountManager.Instance().Init();
        Debug.Log("Initializeing ChallengeManager");
        TFUtils.ErrorLog("Initializeing ChallengeManager");
        ChallengeManager.Instance().Init();
        Analytics.GetInstance().Init();
        // A missing key reads as 0, and Convert.ToBoolean turns 0 into false, so active challenges
        // are skipped until the flag is nonzero.
        if (Convert.ToBoolean(SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterSelectedForFirstTime", 0)))
        {
            Debug.Log("Initializeing Active ChallengeManager");
            TFUtils.ErrorLog("Initializeing Active ChallengeManager");
            ChallengeManager.Instance().InitActiveChallenges();
        }
    }

    public virtual void Main()
    {
    }
}
