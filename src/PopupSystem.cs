/*
 * Keeps one popup manager alive across scenes that builds popups from prefabs loaded once from
 * Resources in Awake. The first ShowPopup overload covers short notices: it instantiates the
 * chosen prefab under mainUICanvas, sets its text and destroys it after four seconds. The second
 * covers dialogs: it also sets a title and can set an image, the OK button label, OK and Cancel
 * callbacks, and remove the hardware back-button components. Both overloads write the new instance
 * to the shared popup field, which each call overwrites, and return its Popup component so the
 * caller can adjust it further.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupSystem : MonoBehaviour
{
    #region Variables

    public static PopupSystem Instance;
    public Canvas mainUICanvas;

    // Prefabs
    private GameObject infoPopupPrefab;
    private GameObject warningPopupPrefab;
    private GameObject errorPopupPrefab;
    private GameObject okCancelPopupPrefab;
    private GameObject okPopupPrefab;
    private GameObject okCancelPopupNoPicPrefab;
    private GameObject okPopupNoPicPrefab;
    private GameObject noBtnsPopup;
    private GameObject slowConnectionPopup;
    private GameObject gemPopup;

    // Current Popup
    private GameObject popup;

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
        }

        infoPopupPrefab = Resources.Load<GameObject>("Prefabs/Popups/Info Popup");
        warningPopupPrefab = Resources.Load<GameObject>("Prefabs/Popups/Warning Popup");
        errorPopupPrefab = Resources.Load<GameObject>("Prefabs/Popups/Error Popup");
        okCancelPopupPrefab = Resources.Load<GameObject>("Prefabs/Popups/OKCancel Popup");
        okPopupPrefab = Resources.Load<GameObject>("Prefabs/Popups/OK Popup");
        okCancelPopupNoPicPrefab = Resources.Load<GameObject>("Prefabs/Popups/OKCancel Popup NoPic");
        okPopupNoPicPrefab = Resources.Load<GameObject>("Prefabs/Popups/OK Popup NoPic");
        noBtnsPopup = Resources.Load<GameObject>("Prefabs/Popups/NoBtns Popup");
        slowConnectionPopup = Resources.Load<GameObject>("Prefabs/Popups/SlowConnection Popop");
        gemPopup = Resources.Load<GameObject>("Prefabs/Popups/Gem Popup");
    }

    #endregion

    #region Public Methods

    // Info, Warning, Error, Slow Connection, Earned Gem
    public Popup ShowPopup(PopupTypes popupType, string keyOrText = "", bool isText = false)
    {
        Popup popupClass;
        string txt = "";

        // When isText is false, keyOrText is a localization key whose text comes from
        // LanguageDeserializer; when true it is the text to display.
        if (!isText)
        {
            txt = LanguageDeserializer.FindRecordValue(keyOrText);
        }

        // Only Info, Warning, Error, SlowConnection and EarnedGem choose a prefab in this
        // overload.
        switch (popupType)
        {
            case PopupTypes.Info:

                popup = Instantiate(infoPopupPrefab, mainUICanvas.transform, false);
                break;

            case PopupTypes.Warning:

                popup = Instantiate(warningPopupPrefab, mainUICanvas.transform, false);
                break;

            case PopupTypes.Error:

                popup = Instantiate(errorPopupPrefab, mainUICanvas.transform, false);
                break;

            case PopupTypes.SlowConnection:

                popup = Instantiate(slowConnectionPopup, mainUICanvas.transform, false);
                break;

            case PopupTypes.EarnedGem:

                popup = Instantiate(gemPopup, mainUICanvas.transform, false);
                break;
        }

        popupClass = popup.GetComponent<Popup>();

        // Set Text
        if (!isText)
            popupClass.SetText(txt);
        else
            popupClass.SetText(ArabicFixerTool.FixLine(keyOrText));

        // Destruction is scheduled four seconds ahead, so the Popup returned below can only be
        // used until then.
        Destroy(popup, 4);

        return popupClass;
    }

    // OkCancel, Ok, OkCancelNoPic, OkNoPic
    public Popup ShowPopup(PopupTypes popupType, string title, string keyOrText, bool isText = false, string resourcesImgName = null, string okBtnText = null, bool enableBackBtn = false, System.Action okCallback = null, System.Action cancelCallback = null)
    {
        string txt = "";

        if (!isText)
        {
            txt = LanguageDeserializer.FindRecordValue(keyOrText);
        }

        // OkCancel, Ok, OkCancelNoPic, OkNoPic and NoBtns each choose a prefab in this overload.
        switch (popupType)
        {
            case PopupTypes.OkCancel:

                popup = Instantiate(okCancelPopupPrefab, mainUICanvas.transform, false);
                break;

            case PopupTypes.Ok:

                popup = Instantiate(okPopupPrefab, mainUICanvas.transform, false);
                break;

            case PopupTypes.OkCancelNoPic:

                popup = Instantiate(okCancelPopupNoPicPrefab, mainUICanvas.transform, false);
                break;

            case PopupTypes.OkNoPic:

                popup = Instantiate(okPopupNoPicPrefab, mainUICanvas.transform, false);
                break;

            case PopupTypes.NoBtns:
                popup = Instantiate(noBtnsPopup, mainUICanvas.transform, false);
                break;
        }

        // Set Title
        popup.GetComponent<Popup>().SetTitle(title);

        // Set Text
        if (!isText)
        {
            popup.GetComponent<Popup>().SetText(txt);
        }
        else
        {
            // Arabic
            if (PlayerPrefsController.Language == "ar")
            {
                popup.GetComponent<Popup>().SetText(ArabicFixerTool.FixLine(keyOrText));
            }

            // Other Languages
            else
            {
                popup.GetComponent<Popup>().SetText(keyOrText);
            }
        }

        // Set Image
        if (!string.IsNullOrEmpty(resourcesImgName))
        {
            // The sprite is loaded from "Sprites/" plus the given name; a null or empty name keeps
            // the prefab's own image.
            popup.GetComponent<Popup>().SetImage(Resources.Load<Sprite>("Sprites/" + resourcesImgName));
        }

        // Set Ok Button text
        if (!string.IsNullOrEmpty(okBtnText))
        {
            // A null or empty label keeps the prefab's own OK button text.
            popup.GetComponent<Popup>().SetOkBtnText(okBtnText);
        }

        // Set OK Btn CallBack
        if (okCallback != null)
        {
            // AddListener adds to whatever listeners the prefab's button already has rather than
            // replacing them.
            popup.GetComponent<Popup>().ok_BTN.onClick.AddListener(okCallback.Invoke);
        }

        // Set Cancel Btn CallBack
        if (cancelCallback != null)
        {
            // As with OK, the callback is added alongside any existing listeners on the cancel
            // button.
            popup.GetComponent<Popup>().cancel_BTN.onClick.AddListener(cancelCallback.Invoke);
        }

        // Remove HardWare Back Button
        if (!enableBackBtn)
        {
            Destroy(popup.GetComponent<AiryUIBackButtonManager>());
            // GetComponentInChildren returns only the first AiryUIBackButton found, searching the
            // popup itself first.
            Destroy(popup.GetComponentInChildren<AiryUIBackButton>());
        }

        return popup.GetComponent<Popup>();
    }

    #endregion
}
