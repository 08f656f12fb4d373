/*
 * Keeps save data in PlayerPrefs and mirrors the tracked keys to Whispersync cloud game data when
 * RezPicker enables it. Every get, set or has call records its key in usedInts or usedStrings.
 * Save flushes PlayerPrefs, then WisperSave pushes each tracked key's local value plus
 * comma-joined key lists to the cloud. When the service reports ready, it synchronizes and
 * subscribes SychUpTheData, which merges the cloud key lists into the tracked lists and copies
 * cloud values back into PlayerPrefs. Awake seeds the lists from key lists stored locally.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SaveDataManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake; the most recently awoken instance replaces any earlier one.
    /// </summary>
    private static SaveDataManager instance;

    public static SaveDataManager Instance
    {
        get
        {
            return instance;
        }
    }

    private AGSGameDataMap amazonDataMap;

    /// <summary>
    /// Key names only; the values themselves live in PlayerPrefs.
    /// </summary>
    private List<string> usedStrings = new List<string>();
    private List<string> usedInts = new List<string>();

    public void Awake()
    {
        instance = this;
        // Unsubscribed in OnDestroy so the static events stop calling a destroyed object.
        AGSClient.ServiceReadyEvent += this.serviceReadyHandler;
        AGSClient.ServiceNotReadyEvent += this.serviceNotReadyHandler;

	    // Split keeps empty entries: "Gold,Level," gives "Gold", "Level" and "". A missing list
	    // gives one "". Later loops skip empty names.
	    string[] tempStringKeyList = PlayerPrefs.GetString("SERIALIZED_STRING_KEYS_TO_WISPERSYNC").Split(new char[] { ',' });
        foreach(string st in tempStringKeyList)
        {
            usedStrings.Add(st);
        }

        string[] tempIntKeyList = PlayerPrefs.GetString("SERIALIZED_INT_KEYS_TO_WISPERSYNC").Split(new char[] { ',' });
        foreach (string st in tempIntKeyList)
        {
            usedInts.Add(st);
        }
    }
	
    void OnDestroy()
    {
        AGSClient.ServiceReadyEvent -= this.serviceReadyHandler;
        AGSClient.ServiceNotReadyEvent -= this.serviceNotReadyHandler;
    }

    public void serviceReadyHandler()
    {
        if (RezPicker.Instance.useWispersynch)
        {
            if (amazonDataMap == null)
            {
                // Fetched once and reused by every later sync and save.
                amazonDataMap = AGSWhispersyncClient.GetGameData();
            }
            AGSWhispersyncClient.Synchronize();
            // SychUpTheData runs each time the cloud delivers new data.
            AGSWhispersyncClient.OnNewCloudDataEvent += this.SychUpTheData;
        }
    }

    public void serviceNotReadyHandler(string error)
    {
        if (RezPicker.Instance.useWispersynch)
        {
            Debug.Log("MGT: Whisper Sync not available error= " + error);
            // Clearing the flag stops Save from uploading and stops later ready events from
            // syncing.
            RezPicker.Instance.useWispersynch = false;
        }
    }

    /// <summary>
    /// Polls RezPicker every frame and never ends on its own; the caller must stop the coroutine.
    /// </summary>
    public IEnumerator checkTheSyncStuff()
    {
        while(true)
        {
            RezPicker.Instance.IsWhisperSyncComplete();
            yield return new WaitForEndOfFrame();
        }
    }

    public void SychUpTheData()
    {
        string[] tempStringKeyList = new string[] { };
        // A null or empty cloud list contributes no keys.
        if (amazonDataMap.GetLatestString("SERIALIZED_STRING_KEYS_TO_WISPERSYNC").GetValue() != null && amazonDataMap.GetLatestString("SERIALIZED_STRING_KEYS_TO_WISPERSYNC").GetValue() != string.Empty)
        {
            Debug.Log("AMAZON STRINGS " + amazonDataMap.GetLatestString("SERIALIZED_STRING_KEYS_TO_WISPERSYNC").GetValue());
            tempStringKeyList = amazonDataMap.GetLatestString("SERIALIZED_STRING_KEYS_TO_WISPERSYNC").GetValue().Split(new char[] { ',' });
        }
        foreach (string st in tempStringKeyList)
        {
            if (!usedStrings.Contains(st))
            {
                usedStrings.Add(st);
            }
        }

        string[] tempIntKeyList = new string[] { };
        string tempIntKeyValue = amazonDataMap.GetLatestString("SERIALIZED_INT_KEYS_TO_WISPERSYNC").GetValue();
        if (tempIntKeyValue != null && tempIntKeyValue != string.Empty)
        {
            tempIntKeyList = tempIntKeyValue.Split(new char[] { ',' });   
        }
        foreach (string st in tempIntKeyList)
        {
            if (!usedInts.Contains(st))
            {
                usedInts.Add(st);
            }
        }
        
        // Keys the cloud map itself reports are tracked as well, even when they are missing from
        // the stored lists.
        foreach(string s in amazonDataMap.GetLatestNumberKeys())
        {
            if(!usedInts.Contains(s))
            {
                usedInts.Add(s);
            }
        }
        foreach (string s in amazonDataMap.GetLatestStringKeys())
        {
            if (!usedStrings.Contains(s))
            {
                usedStrings.Add(s);
            }
        }

        // The cloud value wins: each tracked string with a non-empty cloud value overwrites the
        // local one. Empty cloud values leave the local value as it is.
        foreach(string s in usedStrings)
        {
            if (amazonDataMap == null)
            {
                amazonDataMap = AGSWhispersyncClient.GetGameData();
            }
            if (s != null && s != string.Empty)
            {
                string tempval = amazonDataMap.GetLatestString(s).GetValue();
                if (tempval != null && tempval != string.Empty)
                {
                    if (s == "CharacterExperience")
                    {
                        Debug.Log("CHARACTER EXPERIENCE SET TO " + tempval);
                    }
                    PlayerPrefs.SetString(s, tempval);
                }
            }
        }
        foreach(string s in usedInts)
        {
            if (amazonDataMap == null)
            {
                amazonDataMap = AGSWhispersyncClient.GetGameData();
            }
            if (s != null && s != string.Empty)
            {
                // A tracked int key takes the cloud number only when the cloud has a value for it.
                AGSSyncableNumber cloudNum = amazonDataMap.GetLatestNumber(s);
                if (cloudNum.IsSet())
                {
                    PlayerPrefs.SetInt(s, cloudNum.AsInt());
                }
            }
        }
    }

    public int GetSavedInt(string key, int defaultValue)
    {
        if(!usedInts.Contains(key))
        {
            usedInts.Add(key);
        }
        // Without the HasKey check, the default is still returned for absent keys, because GetInt
        // falls back to it.
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }
        return defaultValue;
    }
    /// <summary>
    /// Without a default, an absent key reads as 0.
    /// </summary>
    public int GetSavedInt(string key)
    {
        if (!usedInts.Contains(key))
        {
            usedInts.Add(key);
        }
        return PlayerPrefs.GetInt(key);
    }
    public void SetSavedInt(string key, int valueToSet)
    {
        if (!usedInts.Contains(key))
        {
            usedInts.Add(key);
        }
        PlayerPrefs.SetInt(key, valueToSet);
    }
    public bool HasSavedInt(string key)
    {
        // Even a presence check registers the key, so WisperSave will upload it.
        if (!usedInts.Contains(key))
        {
            usedInts.Add(key);
        }
        return PlayerPrefs.HasKey(key);
    }
    public string GetSavedString(string key, string defaultValue)
    {
        if (!usedStrings.Contains(key))
        {
            usedStrings.Add(key);
        }
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public 
    void Save()
    {
        // Local data is written to disk before any cloud upload.
        PlayerPrefs.Save();
        if (RezPicker.Instance.useWispersynch)
        {
            WisperSave();
        }
    }

    public void WisperSave()
    {
        if (amazonDataMap == null)
        {
            amazonDataMap = AGSWhispersyncClient.GetGameData();
        }
        string intString = string.Empty;
        foreach (string s in usedInts)
        {
            if (s != null && s != string.Empty)
            {
                // Each tracked int is pushed with PlayerPrefs.GetInt, so a key that was only read
                // and never set uploads as 0.
                AGSSyncableNumber num = amazonDataMap.GetLatestNumber(s);
                num.Set(PlayerPrefs.GetInt(s));
                // Builds a list with a trailing comma, for example "Gold,Level,". This is the
                // format that Awake and SychUpTheData split.
                intString += s + ",";
            }
        }
        amazonDataMap.GetLatestString("SERIALIZED_INT_KEYS_TO_WISPERSYNC").Set(intString);
        string stringString = string.Empty;
        foreach (string s in usedStrings)
        {
            if (s != null && s != string.Empty)
            {
                AGSSyncableString num = amazonDataMap.GetLatestString(s);
                num.Set(PlayerPrefs.GetString(s));
                stringString += s + ",";
            }
        }
        amazonDataMap.GetLatestString("SERIALIZED_STRING_KEYS_TO_WISPERSYNC").Set(stringString);
    }

    public string GetSavedString(string key)
    {
        if (!usedStrings.Contains(key))
        {
            usedStrings.Add(key);
        }
        return PlayerPrefs.GetString(key);
    }
    public void SetSavedString(string key, string valueToSet)
    {
        // Logs a stack trace whenever this one key is written.
        if(key == "CharacterExperience")
        {
            Debug.Log("CharacterExperience touched");
            Debug.Log(System.Environment.StackTrace);
        }
        if (!usedStrings.Contains(key))
        {
            usedStrings.Add(key);
        }
        PlayerPrefs.SetString(key, valueToSet);
    }
}
