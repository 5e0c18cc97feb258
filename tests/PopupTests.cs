/*
 * Exercises PopupSystem.Instance.ShowPopup across its overloads: short notices that close
 * themselves, dialogs that stay until a button or the back key closes them, and button labels
 * localized for the chosen language. Each test runs in the login scene that the constructor loads
 * and moves time forward through EngineHost. A popup's Unity boolean conversion tells whether it
 * is still alive, because it turns false once the object is destroyed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTests : EngineTest
{
    public PopupTests()
    {
        // The login scene is loaded first so that PopupSystem.Instance exists before any test
        // calls ShowPopup.
        EngineHost.LoadScene("0 - Login");
    }

    [Theory]
    [InlineData(PopupTypes.Info, "Info Popup")]
    [InlineData(PopupTypes.Warning, "Warning Popup")]
    [InlineData(PopupTypes.Error, "Error Popup")]
    [InlineData(PopupTypes.EarnedGem, "Gem Popup")]
    public void ShortPopupsShowTheirTextAndEndAfterFourSeconds(PopupTypes type, string prefab)
    {
        // With two arguments the text is looked up as a record key; the trailing true in the next
        // call makes the text show exactly as written.
        var byKey = PopupSystem.Instance.ShowPopup(type, "Got125Coin");
        var literal = PopupSystem.Instance.ShowPopup(type, "Sami Left", true);
        Assert.Equal(prefab, byKey.name);
        Assert.Equal("You got 125 coins", TextOf(byKey));
        Assert.Equal("Sami Left", TextOf(literal));

        // After 3.9 s the popup is still alive; the extra 0.2 s brings the total to 4.1 s, past
        // the four-second lifetime, so both popups are gone.
        EngineHost.RunFor(3.9f);
        Assert.True(byKey);
        EngineHost.RunFor(0.2f);
        Assert.False(byKey);
        Assert.False(literal);
    }

    [Theory]
    [InlineData(PopupTypes.OkCancel, "OKCancel Popup")]
    [InlineData(PopupTypes.Ok, "OK Popup")]
    [InlineData(PopupTypes.OkCancelNoPic, "OKCancel Popup NoPic")]
    [InlineData(PopupTypes.OkNoPic, "OK Popup NoPic")]
    [InlineData(PopupTypes.NoBtns, "NoBtns Popup")]
    public void DialogsShowTitleAndTextAndStay(PopupTypes type, string prefab)
    {
        // In this overload the first string is the title, shown as written, and the second is the
        // record key for the body.
        var popup = PopupSystem.Instance.ShowPopup(type, "Title", "InternetDisconnect");
        Assert.Equal(prefab, popup.name);
        Assert.Equal("Title", TextOf(popup, "Title"));
        Assert.Equal("No internet connection", TextOf(popup));
        EngineHost.RunFor(5);
        Assert.True(popup);
    }

    [Fact]
    public void DialogButtonsRunTheirCallbacksAndClose()
    {
        int ok = 0, cancel = 0;
        // The fourth argument names the sprite and the fifth sets the ok label; the cancel label
        // keeps its default text.
        var popup = PopupSystem.Instance.ShowPopup(PopupTypes.OkCancel, "", "Buy50Gems", false, "gems", "Buy", true, () => ok++, () => cancel++);
        EngineHost.Step();
        Assert.Equal("gems", popup.GetComponentsInChildren<Image>().First(i => i.name == "Image").sprite.name);
        Assert.Equal("Buy", TextOf(popup.ok_BTN, "Label"));
        Assert.Equal("Cancel", TextOf(popup.cancel_BTN, "Label"));

        EngineHost.Click(popup.cancel_BTN);
        EngineHost.Step();
        // Clicking cancel ran only the cancel callback, exactly once, and also destroyed the
        // popup.
        Assert.Equal((0, 1), (ok, cancel));
        Assert.False(popup);
    }

    [Fact]
    public void BackKeyClosesADialogOnlyWhenAllowed()
    {
        // This dialog omits the seventh argument; the second dialog passes true there, and only
        // that dialog yields to Escape.
        var locked = PopupSystem.Instance.ShowPopup(PopupTypes.OkNoPic, "", "YouWin");
        EngineHost.Step();
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.RunFor(0.1f);
        Assert.True(locked);

        bool cancelled = false;
        var open = PopupSystem.Instance.ShowPopup(PopupTypes.OkCancelNoPic, "", "YouWin", false, null, null, true, null, () => cancelled = true);
        EngineHost.Step();
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.RunFor(0.1f);
        // Escape closes the dialog that allows it and runs its cancel callback, while the dialog
        // that does not allow it stays open.
        Assert.False(open);
        Assert.True(cancelled);
        Assert.True(locked);
    }

    [Fact]
    public void ButtonLabelsAreTranslatedOnce()
    {
        // Arabic is saved before the popups are created, and the labels are read only after 0.1 s
        // has passed.
        PlayerPrefsController.Language = "ar";
        var update = PopupSystem.Instance.ShowPopup(PopupTypes.OkNoPic, "", "x", true, null, "Update");
        var plain = PopupSystem.Instance.ShowPopup(PopupTypes.OkCancelNoPic, "", "x", true);
        EngineHost.RunFor(0.1f);

        // The explicit "Update" label is translated like the default labels, and the expected
        // value is a single FixLine pass, so shaping it a second time would fail.
        Assert.Equal(ArabicFixerTool.FixLine("تحديث"), TextOf(update.ok_BTN, "Label"));
        Assert.Equal(ArabicFixerTool.FixLine("حسنا"), TextOf(plain.ok_BTN, "Label"));
        Assert.Equal(ArabicFixerTool.FixLine("إلغاء"), TextOf(plain.cancel_BTN, "Label"));
        Assert.Same(LanguageManager.Instance.arabicFont, plain.cancel_BTN.GetComponentInChildren<Text>().font);
    }
}
