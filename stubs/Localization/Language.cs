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

    // Text that is not a "!!" key comes back unchanged when no translation holds it.
    public static string Get(string key)
    {
        string value;
        if (key == null) return null;
        return strings.TryGetValue(key, out value) ? value : key.StartsWith("!!") ? null : key;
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
