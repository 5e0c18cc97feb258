/*
 * Shows a frame-by-frame splash animation by swapping the sprite of an Image on a timer, using
 * sprites from a SpriteAtlas named "0", "1", "2" and so on. Start shows the splash menu and runs
 * the frame coroutine, which hides the menu after the last frame. When the hide animation
 * completes, listeners enable LoginController and request the home music. The object persists
 * across scenes as a single instance and drops its atlas reference once the home scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;

public class SplashScreen : MonoBehaviour
{
    #region Variables

    [SerializeField] private AiryUIAnimationManager splashScreen;
    [SerializeField] private SpriteAtlas atlas;
    private AiryUIAnimatedElement splashScreenAnimatedElement;
    private Image splah_IMG;
    private int currentFrameIndex = 0;
    /// <summary>
    /// At 0.041 seconds per frame the animation runs at roughly 24 frames per second.
    /// </summary>
    public float timeBetweenFrames = 0.041f;
    public static SplashScreen Instance;

    #endregion

    #region MonoBehaviour Callbacks

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }

        splah_IMG = splashScreen.GetComponent<Image>();
        splashScreenAnimatedElement = splashScreen.GetComponent<AiryUIAnimatedElement>();

        // Subscribed in Awake by the instance that stays; a duplicate returns before it.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode loadMode)
    {
        // Sprite atlas reference is only used in splash scene so any time we load a new scene we make the reference to the atlasa null to free memory
        if (scene.name == "1 - Home")
        {
            // Clearing the field drops this object's reference to the atlas, so it can be freed
            // once nothing else refers to it.
            atlas = null;
        }
    }

    private void Start ()
    {
        splashScreen.ShowMenu();

        // Both listeners run when the hide animation completes, after PlaySplashSequence has
        // called HideMenu.
        splashScreenAnimatedElement.OnHideComplete.AddListener(
            delegate
            {
                LoginController.Instance.enabled = true;
            });

        splashScreenAnimatedElement.OnHideComplete.AddListener(
            delegate
            {
                // PlayMusic does nothing if "Home BGM" is already the current track.
                AudioManager.Instance.PlayMusic("Home BGM");
            }
            );

        StartCoroutine(PlaySplashSequence());
    }

    #endregion

    #region Private Methods

    private IEnumerator PlaySplashSequence()
    {
        // Frames are fetched by their index as a name, from 0 to spriteCount - 1; an atlas of 48
        // sprites therefore plays for about 48 × 0.041 ≈ 1.97 seconds.
        while (currentFrameIndex < atlas.spriteCount)
        {
            splah_IMG.sprite = atlas.GetSprite(currentFrameIndex.ToString());
            currentFrameIndex++;
            yield return new WaitForSeconds(timeBetweenFrames);
        }

        splashScreen.HideMenu();
    }

    #endregion
}
