// Stand-in for the GameCircle plug-in's Whispersync (AGSWhispersyncClient, AGSGameDataMap, AGSSyncableNumber, AGSSyncableString): one data map held in memory (outside code, not rebuilt).
using System;
using System.Collections.Generic;

public class AGSWhispersyncClient
{
    static AGSGameDataMap gameData = new AGSGameDataMap();

    public static event Action OnNewCloudDataEvent;

    public static AGSGameDataMap GetGameData() { return gameData; }

    public static void Synchronize() { }

    // Not called by the game: the host or a test announces that cloud data arrived.
    public static void RaiseNewCloudData() { if (OnNewCloudDataEvent != null) OnNewCloudDataEvent(); }
}

public class AGSGameDataMap
{
    readonly Dictionary<string, AGSSyncableNumber> numbers = new Dictionary<string, AGSSyncableNumber>();
    readonly Dictionary<string, AGSSyncableString> strings = new Dictionary<string, AGSSyncableString>();

    public AGSSyncableNumber GetLatestNumber(string key)
    {
        AGSSyncableNumber n;
        if (!numbers.TryGetValue(key, out n)) numbers[key] = n = new AGSSyncableNumber();
        return n;
    }

    public AGSSyncableString GetLatestString(string key)
    {
        AGSSyncableString s;
        if (!strings.TryGetValue(key, out s)) strings[key] = s = new AGSSyncableString();
        return s;
    }

    public HashSet<string> GetLatestNumberKeys() { return new HashSet<string>(numbers.Keys); }
    public HashSet<string> GetLatestStringKeys() { return new HashSet<string>(strings.Keys); }
}

public class AGSSyncableNumber
{
    double number;
    bool isSet;

    public void Set(int value) { number = value; isSet = true; }
    public int AsInt() { return (int)number; }
    public bool IsSet() { return isSet; }
}

public class AGSSyncableString
{
    string value;

    public void Set(string value) { this.value = value; }
    public string GetValue() { return value; }
}
