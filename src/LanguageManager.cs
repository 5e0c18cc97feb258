using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One per scene: holds the Arabic font and shows the scene's fixed texts in the chosen language.
/// </summary>
public class LanguageManager : MonoBehaviour
{
    public static LanguageManager Instance;
    public Font arabicFont;
    public List<LanuageKeyPair> lanuageKeyPairs = new List<LanuageKeyPair>();

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        foreach (var pair in lanuageKeyPairs)
        {
            pair.TextComponent.text = LanguageDeserializer.FindRecordValueAndChangeFont(pair.Key, pair.TextComponent);
        }
    }
}
