/*
 * Picks a culture and a language code from the system language and sets the thread culture, which
 * the Number helpers use. It then loads a key/value table from a CSV text resource. All access
 * goes through the static Instance, which is built the first time the class is used. A missing key
 * is logged and answered with the key itself, so untranslated text shows as its key.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;

//
// Handles the localization routines of the game.
// Uses a csv file as the source, which is kept in
// the Resources folder.
public class Localization
{
    public static readonly Localization Instance = new Localization();

    const string defaultLocaleIdentifier = "en-US";
    const string defaultLanguageCode = "en";

    Dictionary<string, string> dictionary;
    /// <summary>
    /// Each match is one field. A field is a double-quoted value with no quotes inside it, an
    /// unquoted run up to a comma, or an empty field marked by a lone comma.
    /// </summary>
    Regex csvRegex = new Regex(@"\""(?<field>[^\""]+?)\"",?|(?<field>[^,]+),?|,");

    private Localization()
    {
        string currentLocaleString = GetCurrentLocaleString();

        try
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(currentLocaleString);
        }
        catch (System.Exception exception)
        {
            Debug.Log("Setting current culture to " + currentLocaleString + " failed with error: " + exception.Message);
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(defaultLocaleIdentifier);
        }

        LoadLanguage(GetCurrentSystemLanguage());
    }
    
    private string GetCurrentLocaleString()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                return defaultLocaleIdentifier;
            case SystemLanguage.French:
                return "fr-FR";
            case SystemLanguage.Spanish:
                return "es-ES";
            case SystemLanguage.German:
                return "de-DE";
            // Any language other than the four listed uses English for both the culture and the
            // resource file.
            default:
                return defaultLocaleIdentifier;
        }
    }

    private string GetCurrentSystemLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                return defaultLanguageCode;
            case SystemLanguage.French:
                return "fr";
            case SystemLanguage.Spanish:
                return "es";
            case SystemLanguage.German:
                return "de";
            default:
                return defaultLanguageCode;
        }
    }
	
    public static string Number(int number)
    {
        // N0 groups thousands with no decimals in the thread culture: 12345 becomes 12,345 under
        // en-US and 12.345 under de-DE.
        return number.ToString("N0");
    }

    public static string Number(float number)
    {
        return number.ToString("N2");
    }

    public static string String(string key)
    {
        return Instance.LocalizedString(key);
    }

    public static string String(string key, params string[] fillerParams)
    {
        string originalString = Instance.LocalizedString(key);
        // string.Format throws if the stored text uses a placeholder index that has no matching
        // argument.
        return string.Format(originalString, fillerParams);
    }

    private string LocalizedString(string key)
    {
        // If the resource failed to load, the dictionary stays null and every key is returned
        // unchanged.
        if (dictionary == null)
        {
            return key;
        }

        try
        {
            return dictionary[key];
        }
        catch (KeyNotFoundException)
        {
            Debug.LogWarning("Could not find key " + key + " in the localization dictionary");
        }

        // Add the key to the dictionary so it can show up.
        dictionary.Add(key, key);
        return key;
    }

    private void LoadLanguage(string languageCode)
    {
        TextAsset textAsset = Resources.Load("Localization/" + languageCode) as TextAsset;

        if (textAsset == null)
        {
            Debug.LogError("No text asset file located for langauge code " + languageCode);
            return;
        }

        LoadLanguageFromCSV(textAsset.text);
    }

    private void LoadLanguageFromCSV(string csvData)
    {
        dictionary = new Dictionary<string, string>();

        StringReader reader = new StringReader(csvData);

        int line = 0;
        while (true)
        {
            string singleLineData = reader.ReadLine();
            line++;
            if (singleLineData == null) 
            {
                break;
            }

            MatchCollection matches = csvRegex.Matches(singleLineData);

            // Only lines with exactly two fields become entries. HELLO,"Hi, there" gives two
            // matches, but an unquoted comma inside the text gives three, and that line is
            // skipped.
            if (matches.Count != 2)
            {
                Debug.LogWarning ("csvRegex failed on line " + line + ", matches.Count = " + matches.Count);
                continue;
            }
            
            string key = matches[0].Groups["field"].Value;
            string value = matches[1].Groups["field"].Value;

            // Deal with new line characters  
            value = value.Replace("\\n", "\n");

            if (key.Length > 0 && value.Length > 0)
            {
                // A key that appears twice makes Dictionary.Add throw, which stops loading at that
                // line.
                dictionary.Add(key, value);
            }
            else
            {
                Debug.LogWarning("Localized string skipped due to improper length. Variable: [" + key + "], String: ["
                               + value + "]");
            }
        }
    }
}
