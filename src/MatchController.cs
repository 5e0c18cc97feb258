/*
 * Keeps one instance across scenes and carries a friends match through its steps. The bet panel
 * opens for a friend, and the chosen bet is stored. Then either a challenge is sent, or an
 * accepted challenge leads to matchmaking. The server's match-found message sets up and starts the
 * real-time session. matchStatus follows these steps and is checked when the connection drops.
 * OpenFriendsBetPanel sets betRequestType and betFriendID, and ChooseBet needs them set first.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Core;
using GameSparks.RT;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Persistent: takes a friends match from the challenge and the bet to the real-time session, and
/// leaves it again.
/// </summary>
public class MatchController : MonoBehaviour
{
    /// <summary>
    /// ToString() sends the member name as it stands, so renaming a member changes what goes to the
    /// server.
    /// </summary>
    public enum MatchRequestType { CreatePendingMatch, FindPendingMatch }

    public static MatchController Instance;
    public MatchStatus matchStatus = MatchStatus.idle;

    [SerializeField] private AiryUIAnimationManager friendsBetPanel;
    [SerializeField] private Button[] bet_BTNS;
    [SerializeField] private int[] bets;

    private string betRequestType;
    private string betFriendID;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        // bets is read by the same index as bet_BTNS, so it needs at least as many entries.
        // Copying into bet gives each listener its own value instead of the loop variable.
        for (int i = 0; i < bet_BTNS.Length; i++)
        {
            int bet = bets[i];
            bet_BTNS[i].onClick.AddListener(() => ChooseBet(bet));
        }
        MatchFoundMessage.Listener += OnMatchFound;
    }

    /// <summary>
    /// requestType: "sendRequest" challenges the friend, "acceptRequest" accepts its challenge.
    /// </summary>
    public void OpenFriendsBetPanel(string requestType, string friendID)
    {
        betRequestType = requestType;
        betFriendID = friendID;
        friendsBetPanel.ShowMenu();
    }

    public void ChooseBet(int bet)
    {
        friendsBetPanel.HideMenu();
        GamesparksManager.Instance.Bet = bet;
        // Copied before the request, so the reply uses the friend this bet was for even if the
        // panel is opened again for someone else meanwhile.
        string friendID = betFriendID;

        // Any other request type still hides the panel and stores the bet, but sends nothing.
        switch (betRequestType)
        {
            case "sendRequest":
                new LogEventRequest()
                    .SetEventKey("SEND_MATCH_REQUEST")
                    .SetEventAttribute("friend_id", friendID)
                    .SetEventAttribute("bet", bet)
                    .Send((response) =>
                    {
                        if (response.HasErrors)
                        {
                            Debug.Log("Error Sending Match Request...");
                        }
                    });
                break;
            case "acceptRequest":
                new LogEventRequest()
                    .SetEventKey("ACCEPT_MATCH_REQUEST")
                    .SetEventAttribute("friend_id", friendID)
                    .Send((response) =>
                    {
                        if (!response.HasErrors)
                        {
                            // The accepting side creates the pending match only after the server
                            // confirms the accept.
                            CreateFriendsMatch(friendID, MatchRequestType.CreatePendingMatch);
                        }
                        else
                        {
                            Debug.Log("Error Accepting Match Request...");
                        }
                    });
                break;
        }
    }

    /// <summary>
    /// The server pairs the player who creates the pending match with the friend who finds it.
    /// </summary>
    public void CreateFriendsMatch(string friendID, MatchRequestType requestType)
    {
        // Set before sending, so the state reads searching while waiting; an error puts it back to
        // idle, and success waits for OnMatchFound.
        matchStatus = MatchStatus.searching;
        new MatchmakingRequest()
            .SetMatchShortCode("FRIENDS_MATCH")
            .SetSkill(0)
            .SetParticipantData(new GSRequestData()
                .AddString("requestType", requestType.ToString())
                .AddString("friendId", friendID))
            .Send((response) =>
            {
                if (response.HasErrors)
                {
                    matchStatus = MatchStatus.idle;
                    PopupSystem.Instance.ShowPopup(PopupTypes.Error, "MatchNotFound");
                }
            });
    }

    private void OnMatchFound(MatchFoundMessage message)
    {
        var sessionInfo = new RTSessionInfo
        {
            HostURL = message.Host,
            PortID = message.Port,
            AccessToken = message.AccessToken
        };
        // Participants keep the message's order, which becomes the players' places in the session
        // and so their colours.
        foreach (var participant in message.Participants)
        {
            sessionInfo.PlayerList.Add(new RTPlayer
            {
                displayName = participant.DisplayName,
                id = participant.Id,
                peerId = participant.PeerId
            });
        }

        GamesparksManager.Instance.SessionInfo = sessionInfo;
        matchStatus = MatchStatus.Found;
        GamesparksManager.Instance.StartNewRTSession();
    }

    /// <summary>
    /// notifyOthers: tell the other players with PLAYER_LEAVE_MATCH before disconnecting.
    /// </summary>
    public void LeaveMatch(bool notifyOthers)
    {
        var rtSession = GamesparksManager.Instance.GameSparksRtUnity;
        if (notifyOthers)
        {
            // The using block disposes the RTData after sending; the message carries no fields,
            // only its op code.
            using (RTData data = RTData.Get())
            {
                rtSession.SendData(GameOpCodes.PLAYER_LEAVE_MATCH, GameSparksRT.DeliveryIntent.RELIABLE, data, AllPlayers.Instance.PlayersInMatchPeerIDs);
            }
        }
        rtSession.Disconnect();
        // The match counts as played however it was left.
        GamesparksManager.Instance.SetMatchesPlayed(1, false);
        matchStatus = MatchStatus.idle;
        SceneManager.LoadSceneAsync("1 - Home");
    }

    public void LeaveMatchOnInternetDisconnected()
    {
        // In the searching or Found states nothing is left or reset here.
        if (matchStatus == MatchStatus.Running)
        {
            LeaveMatch(false);
        }
    }
}
