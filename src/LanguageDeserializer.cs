using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class LanguageDeserializer : MonoBehaviour
{
    static List<En_Ar> languageRecords = new List<En_Ar>();

    /// <summary>
    /// Path to the Json file that holds the language string
    /// </summary>
    static string jsonFilePath = Application.streamingAssetsPath + "/en-ar.json";

    /// <summary>
    /// Load all the key-value pair from the json file into memory
    /// </summary>
    public static List<T> Deserialize<T>()
    {
        string json = "";
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the streaming assets sit inside the package and are read through a
            // request, which is waited on by spinning.
            WWW reader = new WWW(jsonFilePath);
            while (!reader.isDone) { }
            json = reader.text;
        }
        else
        {
            json = File.ReadAllText(jsonFilePath);
        }

        List<T> records = JsonHelper.FromJson<T>(json);
        // Only a table of En_Ar records is kept; other types leave the stored table null.
        languageRecords = records as List<En_Ar>;
        return records;
    }

    /// <summary>
    /// Finds the Arabic/English string value of the provided key
    /// </summary>
    /// <returns>Translated string that matches the provided key</returns>
    public static string FindRecordValue(string key)
    {
        // The file is read again on every lookup.
        Deserialize<En_Ar>();

        // The first record with a matching key wins.
        En_Ar matchingKey = languageRecords.Find(k => k.Key == key);

        string result = "";
        if (matchingKey != null)
        {
            // An unknown language or missing key gives an empty string.
            switch (PlayerPrefsController.Language)
            {
                case "ar":
                    result = ArabicFixerTool.FixLine(matchingKey.Arabic);
                    break;
                case "en":
                    result = matchingKey.English;
                    break;

                default: break;
            }
        }
        else
        {
            Debug.Log("The key: " + key + " is not found in the json file");
        }
        return result;
    }

    /// <summary>
    /// This is an extra feature to optionally able to just do the translation along with fixing the arabic font if the value is arabic.
    /// </summary>
    public static string FindRecordValueAndChangeFont(string key, UnityEngine.UI.Text textComponent)
    {
        // Same lookup as FindRecordValue, but Arabic also swaps in the Arabic font; English leaves
        // the font unchanged.
        Deserialize<En_Ar>();

        En_Ar matchingKey = languageRecords.Find(k => k.Key == key);

        string result = "";
        if (matchingKey != null)
        {
            switch (PlayerPrefsController.Language)
            {
                case "ar":
                    result = ArabicFixerTool.FixLine(matchingKey.Arabic);
                    textComponent.font = LanguageManager.Instance.arabicFont;
                    break;
                case "en":
                    result = matchingKey.English;
                    break;

                default: break;
            }
        }
        else
        {
            Debug.Log("The key: " + key + " is not found in the json file");
        }

        return result;
    }
}
