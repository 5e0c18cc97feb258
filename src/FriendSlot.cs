using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One friend in the friends list; its play button, usable while the friend is online, challenges
/// that friend to a match.
/// </summary>
public class FriendSlot : MonoBehaviour
{
    public string playerID;
    public Text displayName_TXT;
    public GameObject onlineState;
    public Button play_BTN;

    public void SetFriend(string id, string displayName, bool online)
    {
        playerID = id;
        displayName_TXT.text = ArabicTextChecker.CheckTextArabicAndChangeFont(displayName, displayName_TXT);
        onlineState.SetActive(online);
        play_BTN.interactable = online;
        play_BTN.onClick.AddListener(() => MatchController.Instance.OpenFriendsBetPanel("sendRequest", playerID));
    }
}
