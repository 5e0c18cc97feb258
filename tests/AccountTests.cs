/*
 * Drives the login and home screens end to end against GameSparksServer's accounts and presets.
 * Each test edits server data or saved preferences, loads the login scene and runs the engine
 * until home. It then reads the shown texts, popups and recorded server events. Server data meant
 * for sign-in is written before the login scene loads. Numbers on screen are compared as strings,
 * while values written back to the server are compared as longs.
 */
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

public class AccountTests : EngineTest
{
    /// <summary>
    /// Replaces the whole entry under name in the first account's data with a one-key dictionary,
    /// so any other keys that entry had are dropped.
    /// </summary>
    static void Store(string name, string key, object value)
    {
        GameSparksServer.Accounts[0].Data[name] = new Dictionary<string, object> { { key, value } };
    }

    [Fact]
    public void SavedAccountSignsInAndANewAccountGetsItsWallet()
    {
        AtHome();
        Assert.Equal("Sami", PlayerPrefsController.UserDisplayName);
        Assert.Equal(("Sami", "sami", "500", "10"), (Host.Shown("Display Name"), Host.Shown("User Name"), Host.Shown("Coins"), Host.Shown("Gems")));
        // With zero matches played, the win percentage still shows "0 %".
        Assert.Equal(("0", "0", "0 %"), (Host.Shown("Matches Played"), Host.Shown("Matches Won"), Host.Shown("Win Percentage")));
        Assert.Equal("gs", GamesparksManager.Instance.accountType_IMG.sprite.name);
        // The starting wallet is written back to the account as a long, 500L, not the int 500.
        Assert.Equal(500L, GameSparksServer.Accounts[0].Data["COINS"]["coins_number"]);
    }

    [Fact]
    public void SavedFacebookAccountShowsItsOwnData()
    {
        Host.PresetServer();
        // An Arabic display name must show as FixLine's output and in the language manager's
        // Arabic font.
        GameSparksServer.Accounts[0].DisplayName = "سامي";
        GameSparksServer.Accounts[0].FacebookToken = "fb-token";
        Store("COINS", "coins_number", 42);
        Store("MATCHES_PLAYED", "matches_played", 4);
        // One win out of four matches shows as 25 %, that is 1 / 4 × 100.
        Store("WINS", "wins", 1);
        PlayerPrefsController.SavedLoginType = "FB";
        PlayerPrefsController.FBAccessToken = "fb-token";
        EngineHost.LoadScene("0 - Login");
        Host.RunUntilHome();

        Assert.Equal(ArabicFixerTool.FixLine("سامي"), Host.Shown("Display Name"));
        Assert.Same(LanguageManager.Instance.arabicFont, GamesparksManager.Instance.userDisplayName_TXT.font);
        Assert.Equal(("42", "4", "1", "25 %"), (Host.Shown("Coins"), Host.Shown("Matches Played"), Host.Shown("Matches Won"), Host.Shown("Win Percentage")));
        Assert.Equal("fb", GamesparksManager.Instance.accountType_IMG.sprite.name);
    }

    [Fact]
    public void LoginFormAndFacebookButtonSignIn()
    {
        Host.PresetServer();
        // Only the second account holds this token, so the Facebook sign-in further down lands on
        // Rami and not on the saved user name.
        GameSparksServer.Accounts[1].FacebookToken = "fb-token";
        PlayerPrefsController.UserName = "sami";
        EngineHost.LoadScene("0 - Login");
        // The test waits for the login controller to be enabled, and then one more frame, before
        // typing into its fields.
        EngineHost.RunUntil(() => LoginController.Instance.enabled);
        EngineHost.Step();
        Field<UnityEngine.UI.InputField>(LoginController.Instance, "userName_INPUT").text = "sami";
        Field<UnityEngine.UI.InputField>(LoginController.Instance, "password_INPUT").text = "wrong";
        EngineHost.Click(Field<UnityEngine.UI.Button>(LoginController.Instance, "login_BTN"));
        EngineHost.Step();
        // A wrong password shows exactly one popup and leaves the login scene active.
        Assert.Equal("Login failed", TextOf(Popups().Single()));
        Assert.Equal("0 - Login", SceneManager.GetActiveScene().name);

        Facebook.Unity.FB.LoginToken = "fb-token";
        EngineHost.Click(Field<UnityEngine.UI.Button>(LoginController.Instance, "facebookLogin_BTN"));
        Host.RunUntilHome();
        Assert.Equal(("FB", "fb-token", "Rami", ""), (PlayerPrefsController.SavedLoginType, PlayerPrefsController.FBAccessToken, Host.Shown("Display Name"), Host.Shown("User Name")));
        // Assert.False on a Unity object passes once that object is destroyed, so the login form's
        // button must be gone by the time home is shown.
        Assert.False(Field<UnityEngine.UI.Button>(LoginController.Instance, "login_BTN"));
    }

    [Fact]
    public void SlowConnectionShowsItsPopupWhileUnavailable()
    {
        AtHome();
        GS.Available = false;
        // With the service unavailable for two seconds, the slow connection popup appears.
        // Restoring it for two more seconds destroys that same popup.
        EngineHost.RunFor(2);
        var popup = Popups().Single();
        Assert.Equal(("SlowConnection Popop", "Reconnecting..."), (popup.name, TextOf(popup)));
        GS.Available = true;
        EngineHost.RunFor(2);
        Assert.False(popup);
    }

    /// <summary>
    /// The installed version is 1.0 and the latest is 1.2. A minimum of 0.9 still allows 1.0, so
    /// the popup offers OK and Cancel. A minimum of 1.1 is above 1.0, so only OK is offered. In
    /// every case OK quits and opens one URL.
    /// </summary>
    [Theory]
    [InlineData("0.9", "en", "OKCancel Popup NoPic", "A new version is out")]
    [InlineData("1.1", "en", "OK Popup NoPic", "A new version is out")]
    [InlineData("1.1", "ar", "OK Popup NoPic", "يتوفر إصدار جديد")]
    public void OlderAppIsAskedToUpdate(string minimumVersion, string language, string prefab, string text)
    {
        Application.version = "1.0";
        Host.PresetServer();
        GameSparksServer.Presets["VERSION"]["version"] = "1.2";
        GameSparksServer.Presets["VERSION"]["minimumVersion"] = minimumVersion;
        PlayerPrefsController.Language = language;
        SignIn();

        var popup = Popups().Single();
        Assert.Equal(prefab, popup.name);
        // The Arabic expected text goes through FixLine before it is compared.
        Assert.Equal(language == "ar" ? ArabicFixerTool.FixLine(text) : text, TextOf(popup));
        EngineHost.Click(popup.ok_BTN);
        Assert.True(Application.QuitCalled);
        Assert.Single(Application.OpenedURLs);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SpecialGiftIsOfferedUnlessAlreadyTaken(bool alreadyTaken)
    {
        Host.PresetServer();
        OfferGift(alreadyTaken);
        SignIn();
        // A gift that is already taken shows no popup at all; otherwise exactly one popup shows.
        Assert.Equal(alreadyTaken ? 0 : 1, Popups().Length);
        if (alreadyTaken) return;
        var popup = Popups().Single();
        Assert.Equal("You've got a special gift\n200 Coins", TextOf(popup));
        EngineHost.Click(popup.ok_BTN);
        // Accepting reports gift id 3 as a long, and the 200 coins are added to the starting 500,
        // giving 700.
        Assert.Equal(3L, Events("SET_SPECIAL_GIFT").Single().Attributes["gift_id"]);
        Assert.Equal("700", Host.Shown("Coins"));
    }

    [Fact]
    public void FacebookShareEarnsCoinsOnceEveryTwelveHours()
    {
        AtHome();
        // A cancelled share earns nothing and shows no popup.
        Facebook.Unity.FB.CancelShares = true;
        Press("Facebook Share");
        Assert.Empty(Popups());

        Facebook.Unity.FB.CancelShares = false;
        Press("Facebook Share");
        Assert.Equal("You got 125 coins", TextOf(Popups().Single()));
        // A second share right after the first is refused, so coins stay at 500 + 125 = 625.
        Press("Facebook Share");
        Assert.Equal("You can share once every 12 hours", TextOf(Popups().Last()));
        Assert.Equal("625", Host.Shown("Coins"));
    }

    [Fact]
    public void ShopTradesGemsForCoinsAndGemPacksNeedPayment()
    {
        AtHome();
        var shop = EngineHost.Find<Shop>().Single();
        // The starting 10 gems are not enough for the 5,000 coin pack.
        EngineHost.Click(Field<UnityEngine.UI.Button>(shop, "coins5000_BTN"));
        Assert.Equal("You don't have enough gems to buy 5,000 Coins", TextOf(Popups().Single()));

        GamesparksManager.Instance.SetGems(20);
        // With 20 gems the pack takes 15 and leaves 5, and coins go from 500 to 5500.
        EngineHost.Click(Field<UnityEngine.UI.Button>(shop, "coins5000_BTN"));
        Assert.Equal(("5", "5500"), (Host.Shown("Gems"), Host.Shown("Coins")));
        Assert.Equal("You Successully Bought 5,000 Coins", TextOf(Popups().Last()));

        // A gem pack needs the store. The click alone leaves gems at 5 and shows the failure text;
        // only CompletePurchase adds the 200, giving 205.
        EngineHost.Click(Field<UnityEngine.UI.Button>(shop, "gems200_BTN"));
        Assert.Equal("The purchase did not go through", TextOf(Popups().Last()));
        Assert.Equal("5", Host.Shown("Gems"));

        UnityPurchasing.CompletePurchase("gems200");
        Assert.Equal("Your gems were added", TextOf(Popups().Last()));
        Assert.Equal("205", Host.Shown("Gems"));
    }

    [Fact]
    public void CustomRollTakesGemsOrOffersToBuyThem()
    {
        AtHome();
        GamesparksManager.Instance.SetGems(50);
        // With 50 gems the first custom roll succeeds and leaves 10. The second, with 10 gems,
        // returns false and shows an OKCancel offer instead.
        Assert.True(GamesparksManager.Instance.OnCustomRoll(50));
        Assert.Equal(10, GamesparksManager.Instance.GemsNumber);

        Assert.False(GamesparksManager.Instance.OnCustomRoll(50));
        var offer = Popups().Single();
        Assert.Equal("OKCancel Popup", offer.name);
        // One frame passes before the offer's OK is clicked, and the purchase that click starts
        // reports failure.
        EngineHost.Step();
        EngineHost.Click(offer.ok_BTN);
        Assert.Equal("The purchase did not go through", TextOf(Popups().Last()));
    }

    [Fact]
    public void FriendsListAndFriendNotifications()
    {
        // Nadia is added offline before sign-in. She is listed before Rami, and only Rami's online
        // slot has an interactable play button.
        GameSparksServer.Friends.Add(("user-3", "Nadia", false));
        AtHome();
        var slots = GameFriendsController.Instance.friendsSlots;
        Assert.Equal(new[] { "user-3", "user-2" }, slots.Select(s => s.playerID));
        Assert.Equal(new[] { false, true }, slots.Select(s => s.play_BTN.interactable));
        Assert.False(slots[0].onlineState.activeSelf);

        var nadia = new Dictionary<string, object> { { "senderId", "user-3" }, { "displayName", "Nadia" } };
        GameSparksServer.SendScriptMessage("FriendOnlineMessage", nadia);
        GameSparksServer.SendScriptMessage("FriendRequestMessage", nadia);
        // Script messages take effect only after about two seconds: nothing shows at 1.9 s, while
        // by 2.1 s Nadia is online and her request popup is up.
        EngineHost.RunFor(1.9f);
        Assert.Empty(Popups());
        EngineHost.RunFor(0.2f);
        Assert.True(slots[0].play_BTN.interactable && slots[0].onlineState.activeSelf);
        var request = Popups().Single();
        Assert.Equal("Friend Request From Nadia", TextOf(request));
        // Declining sends RESPOND_FRIEND_REQUEST with her id and accept set to 0L.
        EngineHost.Click(request.cancel_BTN);
        Assert.Equal(("user-3", 0L), ((string)Events("RESPOND_FRIEND_REQUEST").Single().Attributes["sender_id"], (long)Events("RESPOND_FRIEND_REQUEST").Single().Attributes["accept"]));

        GameSparksServer.SendScriptMessage("FriendAcceptedMessage", nadia);
        EngineHost.RunFor(2.1f);
        Assert.Equal("Nadia accepted your request", TextOf(Popups().Last()));
    }
}
