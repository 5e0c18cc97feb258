/*
 * Covers localization: LanguageDeserializer lookups in English and Arabic with font switching,
 * LanguageSerializer writing the en-ar.json records, a JsonHelper round trip, scene texts filled
 * at start, and ArabicTextChecker. The constructor adds a LanguageManager whose arabicFont is this
 * test's own Font, so Assert.Same can tell when a Text was switched to it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TextTests : EngineTest
{
    readonly Font arabicFont = new Font();

    public TextTests()
    {
        Scenes.Add<LanguageManager>("Language Manager").arabicFont = arabicFont;
    }

    [Fact]
    public void RecordsComeInTheChosenLanguage()
    {
        var text = Scenes.Add<Text>("Label");
        // Before any language is chosen, the key returns its English value and the Text's font
        // stays null.
        Assert.Equal("Add", LanguageDeserializer.FindRecordValueAndChangeFont("Add", text));
        Assert.Null(text.font);
        // An unknown key yields an empty string rather than failing.
        Assert.Equal("", LanguageDeserializer.FindRecordValue("NoSuchKey"));

        // An Arabic system language selects Arabic records and the Arabic font, also on Android,
        // until a saved "en" preference overrides it.
        Application.systemLanguage = SystemLanguage.Arabic;
        Assert.Equal(ArabicFixerTool.FixLine("إضافة"), LanguageDeserializer.FindRecordValue("Add"));
        Assert.Equal(ArabicFixerTool.FixLine("قبول"), LanguageDeserializer.FindRecordValueAndChangeFont("Accept", text));
        Assert.Same(arabicFont, text.font);

        Application.platform = RuntimePlatform.Android;
        Assert.Equal(ArabicFixerTool.FixLine("شراء"), LanguageDeserializer.FindRecordValue("Buy"));
        PlayerPrefsController.Language = "en";
        Assert.Equal("Buy", LanguageDeserializer.FindRecordValue("Buy"));
    }

    [Fact]
    public void SerializerAddsAndReplacesRecords()
    {
        string path = Application.streamingAssetsPath + "/en-ar.json";
        // The file is restored in the finally block so these writes cannot leak into other tests.
        string original = File.ReadAllText(path);
        try
        {
            LanguageSerializer.AddToRecord("Test", "Test", "اختبار");
            Assert.Equal("Test", LanguageDeserializer.FindRecordValue("Test"));
            Assert.Equal("Add", LanguageDeserializer.FindRecordValue("Add"));

            // UpdateCurrentRecords replaces the whole set, so "Add" now yields "", and a record
            // with an empty Arabic value still returns its English text.
            LanguageSerializer.UpdateCurrentRecords(new List<En_Ar> { new En_Ar { Key = "Only", English = "Only one", Arabic = "" } });
            Assert.Equal("Only one", LanguageDeserializer.FindRecordValue("Only"));
            Assert.Equal("", LanguageDeserializer.FindRecordValue("Add"));
        }
        finally
        {
            File.WriteAllText(path, original);
        }
    }

    [Fact]
    public void ArrayWrittenByJsonHelperReadsBack()
    {
        // The round trip uses a non-ASCII value to show that it survives serialization unchanged.
        var json = JsonHelper.ToJson(new[] { new En_Ar { Key = "K", English = "E", Arabic = "ع" } });
        var records = JsonHelper.FromJson<En_Ar>(json);
        Assert.Equal("ع", Assert.Single(records).Arabic);
    }

    [Fact]
    public void SceneTextsShowTheirRecordsAtStart()
    {
        PlayerPrefsController.Language = "ar";
        AtHome();
        // With Arabic saved, home-scene texts show shaped records and switch to the Arabic font as
        // soon as the scene starts.
        Assert.Equal(ArabicFixerTool.FixLine("إضافة"), Host.Shown("Label"));
        var title = EngineHost.Find<Text>().Single(t => t.name == "Friends Title");
        Assert.Equal(ArabicFixerTool.FixLine("الأصدقاء"), title.text);
        Assert.Same(LanguageManager.Instance.arabicFont, title.font);
    }

    [Fact]
    public void ArabicTextCheckerShapesOnlyArabicText()
    {
        var text = Scenes.Add<Text>("Name");
        // Text without Arabic letters is returned unchanged and leaves the font null.
        Assert.Equal("Sami 12", ArabicTextChecker.CheckTextArabicAndChangeFont("Sami 12", text));
        Assert.Null(text.font);
        Assert.Equal(ArabicFixerTool.FixLine("مرحبا"), ArabicTextChecker.CheckTextArabicAndChangeFont("مرحبا", text));
        Assert.Same(arabicFont, text.font);

        EngineHost.LoadScene("0 - Login");
        var userName = EngineHost.Find<InputField>().Single(f => f.name == "User Name");
        // Typing mixed Arabic words and digits into the login name field shapes the text its child
        // Text displays.
        userName.text = "سلام على 125";
        Assert.Equal(ArabicFixerTool.FixLine("سلام على 125"), userName.GetComponentInChildren<Text>().text);
    }
}
