/*
 * Keeps one audio object alive across scene loads and plays music and sound effects through two
 * AudioSources, loading each clip by name from the Resources "Audio/" folder. Start applies the
 * saved volumes and subscribes to scene loads, after which OnSceneLoaded picks the background
 * track for the home and game scenes. PlayMusic remembers the last requested track name so that
 * asking for the same track again leaves it playing. Each scene load also asks Unity to unload
 * assets no longer referenced, which frees clips loaded earlier.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour
{
    #region Variables

    public static AudioManager Instance;
    public AudioSource musicAudioSource;
    public AudioSource sfxAudioSource;
    /// <summary>
    /// Starts null, so the first PlayMusic call always plays; afterwards it holds the name of the
    /// last requested track.
    /// </summary>
    private string musicPlayingName;

    #endregion

    #region MonoBehaviour Callbacks

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    private void Start()
    {
        musicAudioSource.volume = PlayerPrefsController.MusicVolume;
        sfxAudioSource.volume = PlayerPrefsController.SfxVolume;

        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    // Called after a scene loaded
    private void OnSceneLoaded(Scene scene, LoadSceneMode loadMode)
    {
        switch (scene.name)
        {
            case "1 - Home":
                PlayMusic("Home BGM");
                break;

            case "2 - Game":
                // Random.Range with int arguments excludes the upper bound, so this requests "Game
                // BGM 1" or "Game BGM 2".
                PlayMusic("Game BGM " + UnityEngine.Random.Range(1, 3));
                break;
        }

        // Unload unused assets (audioClips) since we use the resources.load
        Resources.UnloadUnusedAssets();
    }

    #endregion

    #region Public Methods

    public void Play(string soundName)
    {
        // The clip is loaded again on every call; PlayOneShot lets several effects overlap on the
        // one source.
        AudioClip audioClip = Resources.Load<AudioClip>("Audio/" + soundName);
        sfxAudioSource.PlayOneShot(audioClip);
    }

    // Only plays the music if the musicName is not equal to the current playing music name
    public void PlayMusic(string musicName)
    {
        // Returning to "1 - Home" while "Home BGM" is already playing matches here, so the track
        // keeps running instead of restarting.
        if (musicPlayingName != musicName)
        {
            musicPlayingName = musicName;

            AudioClip audioClip = Resources.Load<AudioClip>("Audio/" + musicName);
            musicAudioSource.clip = audioClip;
            musicAudioSource.Play();
        }
    }

    #endregion
}
