using System;
using UnityEngine;

public class ArabicTextChecker : MonoBehaviour
{
    [SerializeField] UnityEngine.UI.InputField inputFieldToFix;
    [SerializeField] UnityEngine.UI.Text textComponent;

    /// <summary>
    /// Shapes Arabic text for display in the set text component.
    /// </summary>
    public void FixTextComponent(string text)
    {
        textComponent.text = ArabicFixerTool.FixLine(text);
    }

    /// <summary>
    /// Fixes the text if it's Arabic and change the font of the given text component
    /// </summary>
    /// <param name="text">Text to Fix</param>
    /// <param name="textComponent">Text Component to Check</param>
    /// <returns>Fixed text if the provided text is arabic, otherwise the same provided text.</returns>
    public static string CheckTextArabicAndChangeFont(string text, UnityEngine.UI.Text textComponent)
    {
        // Any one of these letters makes the text count as Arabic; letters not listed are not
        // tested.
        if (text.Contains("أ") || text.Contains("ب") || text.Contains("ت") || text.Contains("ث")
            || text.Contains("ج") || text.Contains("ح") || text.Contains("خ") || text.Contains("د")
            || text.Contains("ذ") || text.Contains("ر") || text.Contains("ز") || text.Contains("س")
            || text.Contains("ش") || text.Contains("ص") || text.Contains("ض") || text.Contains("ط")
            || text.Contains("ظ") || text.Contains("ع") || text.Contains("غ") || text.Contains("ف")
            || text.Contains("ق") || text.Contains("ك") || text.Contains("ل") || text.Contains("م")
            || text.Contains("ن") || text.Contains("ه") || text.Contains("و") || text.Contains("ي")
            )
        {
            text = ArabicFixerTool.FixLine(text);

            textComponent.font = LanguageManager.Instance.arabicFont;
        }
        return text;
    }
}
