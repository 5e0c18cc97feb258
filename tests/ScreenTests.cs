/*
 * Checks the screen-level services: AudioManager music and effects, the Settings panel's links to
 * PlayerPrefsController, the timed review prompt, the Android share intent, the internet-loss
 * popup, loading spinners, particles and background effects. Most tests reach the home scene
 * through AtHome. Results are read from recorded fields such as the played clip lists,
 * Application.OpenedURLs, AndroidJavaObject.Calls and Analytics.Events.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : EngineTest
{
    [Fact]
    public void MusicFollowsTheSceneAndSoundsGoThroughTheSfxSource()
    {
        // The music volume is saved before the scene loads so the manager picks it up on start;
        // the effects source, whose volume is not set here, reads 1.
        PlayerPrefsController.MusicVolume = 0.3f;
        EngineHost.LoadScene("0 - Login");
        EngineHost.Step();
        var audio = AudioManager.Instance;
        Assert.Equal(0.3f, audio.musicAudioSource.volume);
        Assert.Equal(1f, audio.sfxAudioSource.volume);

        // Empty builders register these scenes so that loading them exercises only the music
        // change.
        EngineHost.RegisterScene("1 - Home", () => { });
        EngineHost.RegisterScene("2 - Game", () => { });
        EngineHost.LoadScene("1 - Home");
        // Loading home twice records a single play, so a repeated scene does not restart its clip.
        EngineHost.LoadScene("1 - Home");
        Assert.Equal(new[] { "Home BGM" }, audio.musicAudioSource.played);
        EngineHost.LoadScene("2 - Game");
        // The game scene may choose either of two tracks, so both are accepted.
        Assert.Contains(audio.musicAudioSource.clip.name, new[] { "Game BGM 1", "Game BGM 2" });

        audio.Play("Winner");
        Assert.Equal(new[] { "Winner" }, audio.sfxAudioSource.played);
    }

    [Fact]
    public void SettingsShowSavedVolumesAndSaveChanges()
    {
        // A saved music volume of 0 shows as the music mute toggle being on.
        PlayerPrefsController.MusicVolume = 0;
        PlayerPrefsController.SfxVolume = 0.5f;
        AtHome();
        var settings = EngineHost.Find<Settings>().Single();
        var sfx = Field<Slider>(settings, "sfxSlider");
        Assert.True(Field<Toggle>(settings, "muteMusic_TOGGLE").isOn);
        Assert.False(Field<Toggle>(settings, "muteSfx_TOGGLE").isOn);
        Assert.Equal(0.5f, sfx.value);

        sfx.value = 0.2f;
        Assert.Equal(0.2f, PlayerPrefsController.SfxVolume);
        Assert.Equal(0.2f, AudioManager.Instance.sfxAudioSource.volume);
        // Muting effects drops the source to 0; unmuting music saves a volume of 1 rather than
        // restoring the earlier 0.
        Field<Toggle>(settings, "muteSfx_TOGGLE").isOn = true;
        Assert.Equal(0f, AudioManager.Instance.sfxAudioSource.volume);
        Field<Toggle>(settings, "muteMusic_TOGGLE").isOn = false;
        Assert.Equal(1f, PlayerPrefsController.MusicVolume);

        // Two presses open two URLs, and the mail link is the last one.
        Press("Facebook Page");
        Press("Mail");
        Assert.Equal("mailto:support@example.com", Application.OpenedURLs.Last());
        Assert.Equal(2, Application.OpenedURLs.Count);

        // Choosing Arabic saves the language, logs an analytics event and destroys this Settings
        // instance; after a step exactly one fresh Settings exists.
        Press("Language ar");
        EngineHost.Step();
        Assert.Equal("ar", PlayerPrefsController.Language);
        Assert.Contains(Analytics.Events, e => e.Name == "UserSwitchedLanguageToArabic");
        Assert.False(settings);
        Assert.Single(EngineHost.Find<Settings>());
    }

    [Fact]
    public void ReviewPromptComesTwelveMinutesAfterInstallAndEndsForGood()
    {
        // An install 65 minutes ago is well past the twelve-minute mark, so the prompt appears on
        // the first step at home.
        PlayerPrefsController.InstallDate = System.DateTime.Now.AddMinutes(-65);
        AtHome();
        EngineHost.Step();
        var prompt = Popups().Single();
        Assert.Equal("Do you like the game? Rate us", TextOf(prompt));
        Assert.Equal("Sure", TextOf(prompt.ok_BTN, "Label"));

        // Accepting sets UserReviewedGame and opens the store page, and no further prompt appears
        // within 21 s.
        EngineHost.Click(prompt.ok_BTN);
        EngineHost.RunFor(21);
        Assert.Empty(Popups());
        Assert.True(PlayerPrefsController.UserReviewedGame);
        Assert.Contains("https://play.google.com/store/apps/details?id=com.ixlalor.ludostars", Application.OpenedURLs);
    }

    [Fact]
    public void NoReviewPromptBeforeTwelveMinutes()
    {
        // Five minutes since install plus 11 s of play stays short of twelve minutes.
        PlayerPrefsController.InstallDate = System.DateTime.Now.AddMinutes(-5);
        AtHome();
        EngineHost.RunFor(11);
        Assert.Empty(Popups());
    }

    [Fact]
    public void ShareGameStartsTheAndroidShareChooser()
    {
        AtHome();
        Press("Share");
        // The share waits a frame: nothing is called until the step, then the send intent is
        // built, wrapped in a chooser and started from the current activity, in this order.
        Assert.Empty(AndroidJavaObject.Calls);
        EngineHost.Step();

        Assert.Equal(new[]
        {
            "android.content.Intent.setAction(android.content.Intent.ACTION_SEND)",
            "android.content.Intent.setType(text/plain)",
            "android.content.Intent.putExtra(android.content.Intent.EXTRA_SUBJECT, Come and play this online Ludo game)",
            "android.content.Intent.putExtra(android.content.Intent.EXTRA_TEXT, Come and play this online Ludo game\n\nhttps://play.google.com/store/apps/details?id=com.ixlalor.ludostars)",
            "android.content.Intent.createChooser(android.content.Intent, Share Ludo Stars With Friends!)",
            "com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent.createChooser(android.content.Intent, Share Ludo Stars With Friends!))"
        }, AndroidJavaObject.Calls);
    }

    [Fact]
    public void InternetLossShowsOnePopupUntilTheConnectionIsBack()
    {
        EngineHost.LoadScene("0 - Login");
        // Seven seconds offline produce exactly one popup; three seconds back online remove it and
        // set ConnectionAvailabe.
        Application.internetReachability = NetworkReachability.NotReachable;
        EngineHost.RunFor(7);
        var popup = Popups().Single();
        Assert.Equal("No internet connection", TextOf(popup));

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        EngineHost.RunFor(3);
        Assert.False(popup);
        Assert.True(InternetConnectionChecker.Instance.ConnectionAvailabe);
    }

    [Fact]
    public void LoadingPanelShowsTextSpinsAndHides()
    {
        AtHome();
        var panel = EngineHost.Find<LoadingPanel>().Single();
        var menu = Field<AiryUIAnimationManager>(panel, "loadingMenu");
        float angle = panel.loading_IMG.eulerAngles.z;
        // Space shows the loading menu, and one step turns the spinner by 6 degrees, compared to
        // three decimal places.
        EngineHost.PressKey(KeyCode.Space);
        EngineHost.Step();
        Assert.True(menu.gameObject.activeSelf);
        Assert.Equal(angle + 6f, panel.loading_IMG.eulerAngles.z, 3);

        panel.Show();
        Assert.Equal("Loading", TextOf(menu));

        // The hide animation finishes within 0.4 s and leaves the menu inactive.
        panel.Hide();
        EngineHost.RunFor(0.4f);
        Assert.False(menu.gameObject.activeSelf);
    }

    [Fact]
    public void TextLoadingSpinsUntilItsTextArrives()
    {
        var text = Scenes.Add<Text>("Coins");
        var spinner = Scenes.Add<Image>("Spinner", text);
        // EngineHost.Set assigns the loading_IMG field; the spinner stays on while the text is
        // empty and turns off within 0.5 s after text arrives.
        EngineHost.Set(text.gameObject.AddComponent<TextLoading>(), "loading_IMG", spinner);
        EngineHost.RunFor(1);
        Assert.True(spinner.gameObject.activeSelf);

        text.text = "500";
        EngineHost.RunFor(0.5f);
        Assert.False(spinner.gameObject.activeSelf);
    }

    [Fact]
    public void ParticlesAndBackgroundEffectsPlay()
    {
        EngineHost.LoadScene("2 - Game");
        ParticleManager.Instance.PlayParticle(ParticleTypes.Win, new Vector3(1, 2));
        ParticleManager.Instance.PlayParticle(ParticleTypes.TokenEleminated, Vector3.zero);
        ParticleManager.Instance.PlayParticle(ParticleTypes.EleminateToken, Vector3.zero);
        // Only the win particle is checked for position; the other two only have to exist once
        // each.
        Assert.Equal(new Vector3(1, 2), EngineHost.Find<Transform>().Single(t => t.name == "Win").position);
        Assert.Single(EngineHost.Find<Transform>(), t => t.name == "Token Eleminated");
        Assert.Single(EngineHost.Find<Transform>(), t => t.name == "Eleminate Token");

        // Three effects are created, and the loop runs until five frames have shown at least one
        // effect.
        var effects = Enumerable.Range(0, 3).Select(i => Scenes.Add<AiryUICustomAnimationElement>("Effect " + i)).ToList();
        Scenes.Add<BackgroundEffect>("Background").animatedEffects = effects;
        int shown = 0, rounds = 0;
        while (rounds < 5)
        {
            EngineHost.Step();
            // Each frame's count is the rise in summed timesShown; it must fall between 0 and 6
            // and never be exactly 1.
            int round = effects.Sum(e => e.timesShown) - shown;
            shown += round;
            Assert.InRange(round, 0, 6);
            Assert.NotEqual(1, round);
            rounds += round > 0 ? 1 : 0;
        }
    }
}
