/*
 * Drives a popup dialog that sets its title, text and image, localizes the OK and Cancel labels
 * once, and destroys itself on request. Start shows the menu and translates both labels unless
 * that pass already ran, which SetOkBtnText can trigger earlier. Destroying it asks Unity to
 * unload unused assets.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup : MonoBehaviour
{
    public Button ok_BTN;
    public Button cancel_BTN;

    [SerializeField]
    private AiryUIAnimationManager menu;
    [SerializeField]
    private Text popupTitle;
    [SerializeField]
    private Text popupText;
    [SerializeField]
    private Image popupImg;

    private bool ok_BtnTextSet;
    private bool cancel_BtnTextSet;

    private void Start()
    {
        if (menu)
        {
            menu.ShowMenu();
        }

        // A set flag means SetButtonsTexts already ran, and running it again would look up the
        // translated text as a key.
        if (!ok_BtnTextSet && !cancel_BtnTextSet)
        {
            SetButtonsTexts();
        }
    }

    public void SetTitle(string text)
    {
        popupTitle.text = text;
    }

    public void SetText(string text)
    {
        if (popupText)
        {
            popupText.text = text;
            // Arabic switches to the font held by LanguageManager; other languages keep the
            // current font.
            if (PlayerPrefsController.Language == "ar")
            {
                popupText.font = LanguageManager.Instance.arabicFont;
            }
        }
    }

    public void SetImage(Sprite sprite)
    {
        popupImg.sprite = sprite;
    }

    /// <summary>
    /// Before the first localization pass the given text is treated as a lookup key and replaced by
    /// its translation; after it, the text is shown as given.
    /// </summary>
    public void SetOkBtnText(string text)
    {
        ok_BTN.GetComponentInChildren<Text>().text = text;
        if (!ok_BtnTextSet)
        {
            SetButtonsTexts();
        }
    }

    private void SetButtonsTexts()
    {
        if (ok_BTN)
        {
        Text okText = ok_BTN.GetComponentInChildren<Text>();
        okText.text = LanguageDeserializer.FindRecordValue(okText.text);
        if (PlayerPrefsController.Language == "ar")
        {
            okText.font = LanguageManager.Instance.arabicFont;
        }

        ok_BtnTextSet = true;
        }
        if (cancel_BTN)
        {
        Text cancelText = cancel_BTN.GetComponentInChildren<Text>();
        cancelText.text = LanguageDeserializer.FindRecordValue(cancelText.text);

        if (PlayerPrefsController.Language == "ar")
        {
            cancelText.font = LanguageManager.Instance.arabicFont;
        }

        cancel_BtnTextSet = true;
        }
    }

    public void DestroyPopup()
    {
        Destroy(gameObject);
    }


    private void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
    }
}
