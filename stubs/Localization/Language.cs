// Stand-in for the Language localization plug-in (Language, LanguageCode): strings from one JSON TextAsset per language under Resources/Localization (outside code, not rebuilt).
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public enum LanguageCode { EN, FR, DE, IT, ES, NL, PT, LatAm }

public static class Language
{
    static LanguageCode current = LanguageCode.EN;
    static Dictionary<string, string> strings = new Dictionary<string, string>();

    // path is where the plug-in keeps its own files; the shipped strings are read from Resources.
    public static void Init(string path)
    {
        Load(current);
    }

    public static LanguageCode CurrentLanguage() { return current; }

    public static bool ContainsKey(string key) { return key != null && strings.ContainsKey(key); }

    public static string Get(string key)
    {
        string value;
        return key != null && strings.TryGetValue(key, out value) ? value : null;
    }

    static void Load(LanguageCode code)
    {
        strings = new Dictionary<string, string>();
        TextAsset asset = Resources.Load("Localization/" + code, typeof(TextAsset)) as TextAsset;
        if (asset == null)
        {
            Debug.LogWarning("Language: no strings for " + code);
            return;
        }
        using (JsonDocument doc = JsonDocument.Parse(asset.text))
        {
            foreach (JsonProperty p in doc.RootElement.EnumerateObject()) strings[p.Name] = p.Value.GetString();
        }
    }
}
