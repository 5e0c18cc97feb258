/*
 * Binds the settings screen to stored preferences: Start copies saved volumes into the sliders and
 * mute toggles, slider handlers save a volume and apply it to the matching AudioManager source,
 * mute toggles act only by moving their slider, and choosing a language saves its code and reloads
 * the home scene.
 */
using UnityEngine;

public class Settings : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Slider sfxSlider;
    [SerializeField] private UnityEngine.UI.Slider musicSlider;

    [SerializeField] private UnityEngine.UI.Toggle muteMusic_TOGGLE;
    [SerializeField] private UnityEngine.UI.Toggle muteSfx_TOGGLE;

    private void Start()
    {
        sfxSlider.value = PlayerPrefsController.SfxVolume;
        musicSlider.value = PlayerPrefsController.MusicVolume;

        // A toggle shows muted only for a stored volume of exactly 0; a volume of 0.05 leaves it
        // off.
        if (PlayerPrefsController.MusicVolume == 0)
            muteMusic_TOGGLE.isOn = true;
        else
            muteMusic_TOGGLE.isOn = false;

        if (PlayerPrefsController.SfxVolume == 0)
            muteSfx_TOGGLE.isOn = true;
        else
            muteSfx_TOGGLE.isOn = false;
    }

    public void ChangeSfxVolume(float value)
    {
        PlayerPrefsController.SfxVolume = value;
        AudioManager.Instance.sfxAudioSource.volume = value;
    }

    public void ChangeMusicVolume(float value)
    {
        PlayerPrefsController.MusicVolume = value;
        AudioManager.Instance.musicAudioSource.volume = value;
    }

    public void MuteMusic(bool state)
    {
        // Muting works through the slider, whose value setter raises onValueChanged; unmuting
        // always sets 1, so a volume of 0.4 muted and unmuted returns as 1.
        if(state)
            musicSlider.value = 0;
        else
            musicSlider.value = 1;
    }

    public void MuteSfx(bool state)
    {
        if (state)
            sfxSlider.value = 0;
        else
            sfxSlider.value = 1;
    }

    public void ChangeLanguage(string language)
    {
        switch (language)
        {
            case "en":
                PlayerPrefsController.Language = "en";
                break;
            case "ar":
                PlayerPrefsController.Language = "ar";
                AnalyticsManager.Instance.SendUserSwitchedLanguageToArabic();
                break;
        }

        // The home scene reloads for any argument; values other than en or ar leave the language
        // unchanged.
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("1 - Home");
    }

    public void GoToFacebookPage()
    {
        Application.OpenURL("https://www.facebook.com/example.page");
    }

    public void OpenMail(string email)
    {
        Application.OpenURL("mailto:"+email);
    }
}
