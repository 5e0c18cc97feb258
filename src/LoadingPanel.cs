/*
 * Shows and hides a loading menu through its animation manager, localizing the caption on show,
 * and spins the loading image every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : MonoBehaviour
{
    public float rotationSpeed=-300;
    public Transform loading_IMG;

    [SerializeField]
    private AiryUIAnimationManager loadingMenu;
    [SerializeField]
    private Text loading_TXT;

    private void Update()
    {
        if (!loading_IMG)
        {
            return;
        }

        // Negating the default speed of -300 gives +300 degrees per second about z.
        loading_IMG.Rotate(0, 0, -rotationSpeed * Time.deltaTime);

        if (Input.GetKeyDown("space"))
        {
            loadingMenu.ShowMenu();
        }
    }

    public void Show(string loadingText = "Loading")
    {
        // Null or empty text keeps the caption already on screen.
        if (!string.IsNullOrEmpty(loadingText))
        {
            loading_TXT.text = LanguageDeserializer.FindRecordValueAndChangeFont(loadingText, loading_TXT);
        }
        loadingMenu.ShowMenu();
    }

    public void Hide()
    {
        loadingMenu.HideMenu();
    }

}
