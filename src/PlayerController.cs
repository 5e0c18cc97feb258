/*
 * Drives one player's UI panel: the display name, the dice image, a fade of its graphics between
 * white and a disabled colour, and the emoji bubbles. For the local player, SetDice hands the dice
 * image to RollManager and puts a roll button on the dice's parent. That button starts disabled
 * and is registered in GameManager's playerControl_BTNS list. ShowEmoji uses the bubble that
 * SetEmojiPosition last chose, so SetEmojiPosition must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PlayerController : MonoBehaviour
{
    public bool IsLocalPlayer;
    public AiryUIAnimatedElement animatedElement;
    public AiryUICustomAnimationElement animatedDice;

    [SerializeField]
    Image[] targetGraphics;

    [SerializeField]
    private Color disabledColor;

    [Space]
    [SerializeField]
    AiryUIAnimatedElement leftEmoji;
    [Space]
    [SerializeField]
    AiryUIAnimatedElement rightEmoji;

    [SerializeField]
    Button openEmoji_BTN, closeEmoji_BTN;



    [Space]
    public Text bet_TXT;

    public Image dice;
    public Text displayName_TXT;

    /// <summary>
    /// This field is set only by SetEmojiPosition. It stays null until "right" or "left" is passed,
    /// and ShowEmoji reads it without a null check.
    /// </summary>
    AiryUIAnimatedElement emojiElement;

    public void SetPlayerDisplayName(string name)
    {
        displayName_TXT.text = ArabicTextChecker.CheckTextArabicAndChangeFont(name , displayName_TXT);
    }

    public void SetDice(bool isLocalPlayer)
    {
        // The flag is stored even when false, but only the local-player branch changes the dice or
        // adds a button.
        IsLocalPlayer = isLocalPlayer;
        
        if (isLocalPlayer)
        {
            RollManager.Instance.dice_IMG = dice;
            dice.color = Color.white;

            // The button goes on the dice's parent, so a repeat call finds it there and adds no second one.
            if (!dice.transform.parent.gameObject.GetComponent<Button>())
            {
                {
                    Button roll_BTN = dice.transform.parent.gameObject.AddComponent<Button>();
                    // The button is created disabled, and nothing in this method enables it.
                    roll_BTN.interactable = false;
                    roll_BTN.onClick.AddListener(() =>
                    {
                        RollManager.Instance.RollDice("normal");
                    });

                    GameManager.Instance.playerControl_BTNS.Add(roll_BTN);

                    // The emoji opener is shown only for the local player, and only on the call
                    // that actually adds the roll button.
                    openEmoji_BTN.gameObject.SetActive(true);

                }
            }
        }
    }
    public void SetInteractable(bool state)
    {
        if (state)
        {
            // Only the first graphic is checked, and colours must match exactly. Mid-fade that
            // graphic is neither end colour, so a second call starts no second, overlapping
            // coroutine.
            if (targetGraphics[0].color == disabledColor)
            {
                StartCoroutine(FadeColor(disabledColor, Color.white));
            }
        }

        else
        {
            if (targetGraphics[0].color == Color.white)
            {
                StartCoroutine(FadeColor(Color.white, disabledColor));
            }
        }
    }
    IEnumerator FadeColor(Color fromColor, Color toColor)
    {
        float startTime = Time.time;
        // The fade lasts half a second. For example, 0.25 s after the start t is 0.25 / 0.5 = 0.5,
        // so every graphic is halfway between the two colours.
        while (Time.time <= startTime + 0.5f)
        {
            float t = (Time.time - startTime) / 0.5f;

            foreach (var image in targetGraphics)
            {
                image.color = Color.Lerp(fromColor, toColor, t);
            }

            yield return null;
        }

        // The last frame inside the loop can end with t just under 1, so the exact target colour
        // is set here.
        foreach (var image in targetGraphics)
        {
            image.color = toColor;
        }

    }

    public void SetEmojiPosition(string position)
    {
        switch (position)
        {
            case "right":
                emojiElement = rightEmoji;
                break;

             case "left":
                emojiElement = leftEmoji;
                break;

            // An unrecognised position leaves the previously chosen bubble in place.
            default:
               
                break;
        }
    }

    enum EmojiTypes { Image , Text}
    public void ShowEmoji(string emojiName)
    {

        var emojiType = GetEmojiType(emojiName);

        switch (emojiType)
        {
            case EmojiTypes.Image:
                // Resources.Load returns null when no sprite exists at this path, and that null is
                // then assigned as the sprite.
                var sprite = Resources.Load<Sprite>("Sprites/Emojis/" + emojiName);
                // The bubble's child 0 is expected to carry the Image, and child 1 (used below)
                // the Text.
                Image emojiSprite = emojiElement.transform.GetChild(0).GetComponent<Image>();
                emojiSprite.sprite = sprite;
                emojiSprite.gameObject.SetActive(true);
                break;

            case EmojiTypes.Text:

                Text emojiText = emojiElement.transform.GetChild(1).GetComponent<Text>();
                emojiText.text = LanguageDeserializer.FindRecordValueAndChangeFont(emojiName, emojiText);
                emojiText.gameObject.SetActive(true);
                break;
        }

        emojiElement.ShowElement();
    }

    private EmojiTypes GetEmojiType(string emojiName)
    {
        EmojiTypes emojiType;
        // These three names are shown as localized text. Every other name, including an unknown
        // one, is treated as a sprite name.
        if (emojiName == "play_fast" || emojiName == "oops" || emojiName == "good_luck")
        {
            emojiType = EmojiTypes.Text;
        }
        else
        {
            emojiType = EmojiTypes.Image;
        }

        return emojiType;
    }
}
