//LORNETIALocalization.cs

using UnityEngine;
using System;

/* This is the language lookup of LORNETIA */
public class LORNETIALocalization
{
    /// <summary>
    /// Language.Init must run before any lookup. Every public entry point repeats this lazy guard,
    /// so a new one needs it too.
    /// </summary>
    static private bool initialized; // Have we initialized?

    #region Lanuages
    /// <summary>
    /// Return current langauge
    /// </summary>
    public static LanguageCode lang;
    #endregion

    private static string ANDROID_STRING_KEY_SUFFIX = "__ANDROID";
    
    /// <summary>
    /// Retrieve a localized string based on the language and key.
    /// </summary>
    static public string Get(string key)
    {
        // Make sure this class is initialized first
        if (!initialized)
        {
            Language.Init( UnityEngine.Application.persistentDataPath );
            initialized = true;
        }
        
    
        // Android Key automatically supercedes IOS key
        string androidKey = key + ANDROID_STRING_KEY_SUFFIX;
        // The suffixed key wins on every platform. Its text is returned without the "\n"
        // conversion below.
        if (Language.ContainsKey( androidKey ))
        {
            return Language.Get(androidKey);
        }
        
        string addText = Language.Get(key);
        // A missing key becomes an empty string, never null.
        if (addText == null)
            return string.Empty;
        // Turns a literal backslash-n in the text into a real newline.
        addText = addText.Replace("\\n","\n");
        return addText;
    }
    /// <summary>
    /// This function will return the language
    /// </summary>   
    static public LanguageCode ReturnLang(){
        if (!initialized)
        {
            Language.Init( UnityEngine.Application.persistentDataPath );
            initialized = true;
        }
        
        return Language.CurrentLanguage();
    }
    
    /// <summary>
    /// This function will return the language as a string
    /// </summary>   
    static public string ReturnStringLang(){
        if (!initialized)
        {
            Language.Init( UnityEngine.Application.persistentDataPath );
            initialized = true;
        }
        // Languages not listed fall back to "en". LatAm gives "latam", not a two-letter code.
        string returnString = "en";
        switch(Language.CurrentLanguage())
        {
            case LanguageCode.EN:
                returnString = "en";
            break;
            case LanguageCode.FR:
                returnString = "fr";
            break;
            case LanguageCode.DE:
                returnString = "de";
            break;
            case LanguageCode.IT:
                returnString = "it";
            break;
            case LanguageCode.ES:
                returnString = "es";
            break;
            case LanguageCode.NL:
                returnString = "nl";
            break;
            case LanguageCode.PT:
                returnString = "pt";
            break;
            case LanguageCode.LatAm:
                returnString = "latam";
            break;
        }    
        
        return returnString;
    }
}
