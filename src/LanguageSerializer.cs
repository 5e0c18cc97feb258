/*
 * Writes localization records to the same JSON file LanguageDeserializer reads, replacing its
 * whole contents on each call.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class LanguageSerializer : MonoBehaviour
{
    static string fileDirectory = Application.streamingAssetsPath + "/en-ar.json";


    /// <summary>
    /// Add's a new key-value pair (english-arabic combo) to the json file
    /// </summary>
    public static void AddToRecord(string key, string englishText, string arabicText)
    {
        // Appending reads every record, adds one and rewrites the file; keys are not checked, so a
        // repeated key adds a second record and List.Find lookups still return the first.
        List<En_Ar> records = LanguageDeserializer.Deserialize<En_Ar>();
        En_Ar newRecord = new En_Ar
        {
            Key = key,
            English = englishText,
            Arabic = arabicText

        };
        records.Add(newRecord);
        string json = JsonHelper.ToJson(records);

        File.WriteAllText(fileDirectory, json);
    }

    public static void UpdateCurrentRecords(List<En_Ar> recordsToUpdate)
    {
        string json = JsonHelper.ToJson(recordsToUpdate);
        File.WriteAllText(fileDirectory, json);
    }
}
