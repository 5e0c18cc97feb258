/*
 * Keeps one manager alive across scenes that talks to the GameSparks backend for the player's
 * coins, gems and match counts, runs the real-time match connection, and turns backend script
 * messages into popups. Scene loads drive most of the flow: the home scene clears the cached
 * values, then sends read requests whose callbacks fill the properties, raise the matching *Set
 * flags and update whichever UI texts are attached. The write methods send a new total and change
 * the cached value only after the server reports no errors. Once a match is found, a real-time
 * session is opened from SessionInfo. Its ready callback charges the Bet and loads the game scene,
 * and incoming packets are routed by op code to the game's other singletons while the match runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using GameSparks.RT;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Scripting;
using UnityEngine.UI;
using Facebook.Unity;
using UnityEngine.Purchasing;

/// <summary>
/// Singleton MonoBehaviour. Each home scene carries its own copy, which lives only long enough to
/// pass its UI references to the surviving instance.
/// </summary>
public class GamesparksManager : MonoBehaviour
{
    /// <summary>
    /// Scene UI references. Callbacks check each one with Unity's object truthiness before writing,
    /// so a destroyed or unassigned text is skipped. LoadProfileData writes the name texts and
    /// image without that check.
    /// </summary>
    public Text userDisplayName_TXT;
    public Text userName_TXT;
    public Text matchesPlayed_TXT;
    public Text matchesWon_TXT;
    public Text winPercentage_TXT;
    public Image accountType_IMG;
    public Text coins_TXT;
    public Text gems_TXT;

    private RTSessionInfo tempSessionInfo;
    /// <summary>
    /// Null until StartNewRTSession adds the component to this game object. Each call to that
    /// method adds another one.
    /// </summary>
    private GameSparksRTUnity gameSparksRtUnity;
    
    public GameSparksRTUnity GameSparksRtUnity {
        get { return gameSparksRtUnity; }
    }

    /*
     * USER MONIES
     */
    public bool CoinsSet { get; private set; }
    /// <summary>
    /// The *Set flags turn true only when a read callback stores a server value. ResetData clears
    /// all of them and GetCoins/GetGems clear their own, so other code can wait on a flag for a
    /// fresh value.
    /// </summary>
    public int CoinsNumber { get; private set; }
    public int MatchesPlayed { get; private set; }
    public int MatchesWon { get; private set; }
    public bool MatchesPlayedSet { get; private set; }
    public bool MatchesWonSet { get; private set; }
    public bool GemsSet { get; private set; }
    public int GemsNumber { get; private set; }

    
    /// <summary>
    /// Must be set before StartNewRTSession, which reads its port, host and access token.
    /// </summary>
    public RTSessionInfo SessionInfo { get; set; }
    /// <summary>
    /// Deducted from coins in OnRTReady when the session becomes ready for a found match.
    /// </summary>
    public int Bet { get; set; }
    /// <summary>
    /// Holds the first manager created. Later copies hand over their UI references in Awake and
    /// destroy themselves.
    /// </summary>
    public static GamesparksManager Instance;
    /// <summary>
    /// Only the first instance subscribes to sceneLoaded and sets the sleep timeout. Duplicates
    /// return early, so SceneLoaded runs once per scene load.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // Persisting the object keeps the RT component, SessionInfo, Bet and the cached totals
            // through scene changes.
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // The new scene's texts go to the manager that stays, which fills them.
            Instance.userDisplayName_TXT = userDisplayName_TXT;
            Instance.userName_TXT = userName_TXT;
            Instance.matchesPlayed_TXT = matchesPlayed_TXT;
            Instance.matchesWon_TXT = matchesWon_TXT;
            Instance.winPercentage_TXT = winPercentage_TXT;
            Instance.accountType_IMG = accountType_IMG;
            Instance.coins_TXT = coins_TXT;
            Instance.gems_TXT = gems_TXT;
            // Returning right after Destroy keeps the duplicate from adding a second sceneLoaded
            // handler.
            Destroy(gameObject);
            return;
        }
        SceneManager.sceneLoaded += SceneLoaded;
        // Keeps the device screen from dimming for as long as the app runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void Start()
    {
        // The availability poll only loops while GS.Authenticated is true, so it is started only
        // after authentication succeeds.
        CoroutineHandler.Instance.PlayCoroutineWithCondition(() => StartCoroutine(CheckGsAvailability()), () => GS.Authenticated);
        // Every backend script message is sent to OnMessageReceived for the life of this object.
        ScriptMessage.Listener += OnMessageReceived;
    }

    /// <summary>
    /// Checks every 2 seconds while authenticated. `available` remembers the last seen state, so
    /// the popup is created once per outage and removed once on recovery, not on every tick.
    /// Example: GS.Available reads true, false, false, true → the popup appears on the second tick,
    /// stays on the third, and is destroyed on the fourth.
    /// </summary>
    IEnumerator CheckGsAvailability()
    {
        Popup slowConnectionPopup = null;
        bool available = true;
        while (GS.Authenticated)
        {
            yield return new WaitForSeconds(2);
            if (!GS.Available && available)
            {
                slowConnectionPopup = PopupSystem.Instance.ShowPopup(PopupTypes.SlowConnection);
                available = false;
            }
            else if (GS.Available && !available )
            {
                // Covers a popup that was never created or has already been destroyed elsewhere.
                if (slowConnectionPopup != null)
                {
                    Destroy(slowConnectionPopup.gameObject);
                }
                available = true;
            }
        }
    }
    

    /// <summary>
    /// Matches exact scene names. Any other scene does nothing here.
    /// </summary>
    void SceneLoaded(Scene scene, LoadSceneMode laodMode)
    {
        switch (scene.name)
        {
                // Clears cached totals on the login screen so a newly signed-in account starts
                // from empty values.
                case "0 - Login":
                    ResetData();
                    break;
                // Reset runs first so every *Set flag is false until its new value arrives. The
                // read requests then go out together, and their callbacks may finish in any order.
                case "1 - Home":
                    ResetData();
                    GetCoins();
                    GetGems();
                    CheckVersion();
                    // The profile loads once winPercentage_TXT is truthy, which happens after the
                    // scene's duplicate manager has passed its texts over in Awake.
                    CoroutineHandler.Instance.PlayCoroutineWithCondition(LoadProfileData, () => winPercentage_TXT);
                    GetSpecialGift();
                    break;
                case "2 - Game":
                    // Half a second after the game scene loads, marks GameManager ready to play if
                    // it is not already.
                    CoroutineHandler.Instance.PlayCoroutineWithTime(() =>
                    {
                        if (!GameManager.Instance.ReadyToPlay)
                            GameManager.Instance.ReadyToPlay = true;
                    }, 0.5f);
                    break;
        }
    }

    /// <summary>
    /// Precondition: SessionInfo is set. Packs the stored port, host and access token into a
    /// FindMatchResponse because Configure takes a match response, then wires the four real-time
    /// callbacks before connecting.
    /// </summary>
    public void StartNewRTSession()
    {
        Debug.Log("Creating New RT Session Instance...");
        gameSparksRtUnity = gameObject.AddComponent<GameSparksRTUnity>();
        FindMatchResponse dummyMatchResponse = new FindMatchResponse(new GSRequestData()
            .AddNumber("port"    , SessionInfo.PortID)
            .AddString("host"        , SessionInfo.HostURL)
            .AddString("accessToken" , SessionInfo.AccessToken)
        );
        gameSparksRtUnity.Configure(dummyMatchResponse,
            (peerID) =>
            {
                OnPlayerConnected(peerID);
            },
            (peerID) =>
            {
                // A network drop uses a 6-second wait. An explicit leave uses 3 seconds and a
                // paused app uses 25 seconds.
                OnPlayerDisconnected(peerID, 6f, "default");
            },
            (ready) =>
            {
                OnRTReady(ready);
            },
            (packet) =>
            {
                OnPacketRecived(packet);
            });
        // Connect comes after Configure, so the callbacks are in place before any event can
        // arrive.
        gameSparksRtUnity.Connect();
    }

    /// <summary>
    /// Reconnects are queued only while a match is running with players set up. Outside that they
    /// are ignored.
    /// </summary>
    public void OnPlayerConnected(int peerID)
    {
        if (GameManager.Instance && AllPlayers.Instance.PlayersSet && MatchController.Instance.matchStatus == MatchStatus.Running)
        {
            Debug.Log("Player Connected");
            GameManager.Instance.PlaceReturningPlayerOnQueue(peerID);
        }
    }

    /// <summary>
    /// timeToWait is passed to GameManager's leaving queue. `state` only appears in the log.
    /// </summary>
    public void OnPlayerDisconnected(int peerID, float timeToWait, string state)
    {
        Debug.Log("Player Disconnected " + state);
        if (GameManager.Instance && AllPlayers.Instance.PlayersSet && MatchController.Instance.matchStatus == MatchStatus.Running)
        {
            GameManager.Instance.PlaceLeavingPlayerOnQueue(peerID, timeToWait);
        }
    }

    /// <summary>
    /// Acts only in the Found status. A ready event at any other time, such as during a running
    /// match, does not charge the bet again or reload the scene.
    /// </summary>
    void OnRTReady(bool ready)
    {
        if (ready && MatchController.Instance.matchStatus == MatchStatus.Found)
        {
            Debug.Log("On Ready");
            // A negative amount deducts the bet. The stored total is clamped at zero, and the
            // local total changes only when the server confirms.
            SetCoins(-Bet);
            SceneManager.LoadSceneAsync("2 - Game");
        }
    }

    void OnPacketRecived(RTPacket packet)
    {
        // Every packet is dropped unless the match is running and the game has not ended.
        if (MatchController.Instance.matchStatus == MatchStatus.Running && !GameManager.Instance.GameEnded)
        {
            Debug.Log("Packet recived with op code = " + packet.OpCode);
            switch (packet.OpCode)
            {
                case GameOpCodes.SEND_TOKEN_DATA:
                    TokenMovement.Instance.ReceiveTokenData(packet);
                    break;
                case GameOpCodes.PLAYER_TURN_CHANGE:
                    GameManager.Instance.RecieveChangeTurn(false);
                    break;
                case GameOpCodes.ALL_TOKENS_REACHED_DESTINATION:
                    GameManager.Instance.OnServerPlayerWin(packet);
                    break;
                case GameOpCodes.PLAYER_LEAVE_MATCH:
                    OnPlayerDisconnected(packet.Sender, 3f, "player leave");
                    break;
                case GameOpCodes.SEND_BET:
                    BetController.Instance.RecieveBet(packet);
                    break;
                case GameOpCodes.BONUS_ROLL:
                    CountDownController.Instance.StartTimer();
                    break;
                case GameOpCodes.CURRENT_ROLL:
                    RollManager.Instance.ReceiveServerPlayerRoll(packet);
                    // After a roll packet is handed on, the sender's count of missed turns is
                    // reset to 0.
                    var player = AllPlayers.Instance.GetPlayer(packet.Sender);
                    player.NumberOfTurnsNotPlayed = 0;
                    break;
                case GameOpCodes.SEND_EMOJI:
                    ChatManager.Instance.RecieveEmoji(packet);
                    break;
                case GameOpCodes.SEND_REQUEST_TO_CONNECTED_PLAYERS:
                    ConnectedPlayersChecker.Instance.Recieve(packet);
                    break;
                case GameOpCodes.SEND_IM_CONNECTED:
                    ConnectedPlayersChecker.Instance.GetResponse(packet.Sender);
                    break;
                case GameOpCodes.APPLICATION_PAUSED:
                    // The int at key 1 gives the sender's pause state: 0 is treated as a reconnect
                    // and 1 as a disconnect with a 25-second wait. Any other value is ignored.
                    if (packet.Data.GetInt(1) == 0)
                    {
                        OnPlayerConnected(packet.Sender);
                    }
                    else if (packet.Data.GetInt(1) == 1)
                    {
                        OnPlayerDisconnected(packet.Sender, 25f, "player not focus");
                    }
                    break;
            }
        }
        
    }




    #region Database

    #region Gems

    /// <summary>
    /// Writes an absolute amount and does not touch GemsNumber. GetGems uses it to seed an account
    /// that has no stored value.
    /// </summary>
    public void SetGemsOnNewAccount(int gemsAmount)
    {
        new LogEventRequest()
            .SetEventKey("SET_GEMS")
            .SetEventAttribute("gems", gemsAmount)
            .Send((response) =>
            {
                if (!response.HasErrors)
                {
                    Debug.Log("Player Gems Saved To GameSparks...");
                }
                else
                {
                    Debug.Log("Error Saving Player Gems Data..." + response.Errors);
                }
            });
    }
    
    /// <summary>
    /// Sends GemsNumber + gemsAmount, clamped at zero. Example: 3 gems and gemsAmount −5 → sends 0.
    /// On success, gemsAmount is added to the cached total and the text is refreshed.
    /// </summary>
    public void SetGems(int gemsAmount)
    {
        // GetGems answers asynchronously, so the total below uses the GemsNumber held when this
        // method runs. GemsSet stays false until the read returns.
        GetGems();
        new LogEventRequest()
            .SetEventKey("SET_GEMS")
            .SetEventAttribute("gems", GemsNumber + gemsAmount >= 0 ? GemsNumber + gemsAmount : 0)
            .Send((response) =>
            {
                if (!response.HasErrors)
                {
                    GemsNumber += gemsAmount;
                    if (gems_TXT)
                    {
                        gems_TXT.text = GemsNumber.ToString();
                    }

                    Debug.Log("Player Gems Saved To GameSparks...");
                }
                else
                {
                    Debug.Log("Error Saving Player Gems Data...");
                }
            });
    }
    
    /// <summary>
    /// Clears GemsSet, then stores the server value and raises the flag. If the response has no
    /// gems value, it seeds the account with 10 and reads again.
    /// </summary>
    private void GetGems()
    {
        GemsSet = false;
        new LogEventRequest().SetEventKey("GET_GEMS").Send((response) =>
        {
            if (!response.HasErrors)
            {
                if (response.ScriptData.GetInt("gems") == null)
                {
                    Debug.Log("null gems");
                    SetGemsOnNewAccount(10);
                    GetGems();
                    return;
                }

                GemsNumber = response.ScriptData.GetInt("gems").Value;
                if (gems_TXT)
                {
                    gems_TXT.text = GemsNumber.ToString();
                }
                GemsSet = true;
                Debug.Log("Gems on database <-- " + GemsNumber + " -->");
            }
            else
            {
                Debug.Log("Error Loading Player Gems Data...");
            }
        });
    }

    #endregion
    
    #region Coins

    /// <summary>
    /// Writes an absolute amount without touching CoinsNumber. GetCoins uses it to seed an account
    /// with no stored value.
    /// </summary>
    public void SetCoinsOnNewAccount(int coins)
    {
        new LogEventRequest()
            .SetEventKey("SET_COINS")
            .SetEventAttribute("coins_number", coins)
            .Send((response) =>
            {
                if (!response.HasErrors)
                {
                    Debug.Log("Player Coins Saved To GameSparks...");
                }
                else
                {
                    Debug.Log("Error Saving Player Coins Data..." + response.Errors);
                }
            });
    }

    /// <summary>
    /// Sends CoinsNumber + coins, clamped at zero. Example: 500 coins and coins −600 → sends 0.
    /// Negative amounts charge and positive ones reward. The cached total and text change only
    /// after the server accepts the write.
    /// </summary>
    public void SetCoins(int coins)
    {
        new LogEventRequest()
            .SetEventKey("SET_COINS")
            .SetEventAttribute("coins_number", CoinsNumber + coins >= 0 ? CoinsNumber + coins : 0)
            .Send((response) =>
            {
                if (!response.HasErrors)
                {
                    CoinsNumber += coins;
                    if (coins_TXT)
                    {
                        coins_TXT.text = CoinsNumber.ToString();
                    }
                    Debug.Log("Player Coins Saved To GameSparks...");
                }
                else
                {
                    Debug.Log("Error Saving Player Coins Data...");
                }
            });
    }

    /// <summary>
    /// Clears CoinsSet, then stores the server value and raises the flag. If the response has no
    /// coins_number, it seeds the account with 500 and reads again.
    /// </summary>
    private void GetCoins()
    {
        CoinsSet = false;
        new LogEventRequest().SetEventKey("GET_COINS").Send((response) =>
        {
            if (!response.HasErrors)
            {
                if (response.ScriptData.GetInt("coins_number") == null)
                {
                    Debug.Log("null coins");
                    SetCoinsOnNewAccount(500);
                    GetCoins();
                    return;
                }

                CoinsNumber = response.ScriptData.GetInt("coins_number").Value;
                if (coins_TXT)
                {
                    coins_TXT.text = CoinsNumber.ToString();
                }
                CoinsSet = true;
                Debug.Log("Coins on database <-- " + CoinsNumber + " -->");
            }
            else
            {
                Debug.Log("Error Loading Player Coins Data...");
            }
        });
    }

    #endregion

    #region Matches Player
    /// <summary>
    /// Reads matches_played into MatchesPlayed and raises MatchesPlayedSet. This method does not
    /// clear the flag; ResetData does. A missing value is stored as 0 and then read again.
    /// </summary>
    private void GetMatchesPlayed()
    {
        new LogEventRequest().SetEventKey("GET_MATCHES_PLAYED").Send((response) =>
        {
            if (!response.HasErrors)
            {
                if (response.ScriptData.GetInt("matches_played") == null)
                {
                    Debug.Log("null matches_played");
                    SetMatchesPlayed(0, true);
                    GetMatchesPlayed();
                    return;
                }

                MatchesPlayed = response.ScriptData.GetInt("matches_played").Value;
                if (matchesPlayed_TXT)
                {
                    matchesPlayed_TXT.text = MatchesPlayed.ToString();
                }
                MatchesPlayedSet = true;
                Debug.Log("Mathces Played on database <-- " + MatchesPlayed + " -->");
            }
            else
            {
                Debug.Log("Error Loading Player Mathces Played Data...");
            }
        });
    }

    /// <summary>
    /// With newAccount true, matchesPlayed is written as the absolute value. Otherwise it is added
    /// to the cached count. Example: MatchesPlayed 7 → (1, false) sends 8, and (0, true) sends 0.
    /// The cached count changes only on success.
    /// </summary>
    public void SetMatchesPlayed(int matchesPlayed, bool newAccount)
    {
        var newMatches = newAccount
            ? matchesPlayed : MatchesPlayed + matchesPlayed;
        new LogEventRequest()
            .SetEventKey("SET_MATCHES_PLAYED")
            .SetEventAttribute("matches_played", newMatches)
            .Send((response) =>
            {
                if (!response.HasErrors)
                {
                    MatchesPlayed = newMatches;
                    if (matchesPlayed_TXT)
                    {
                        matchesPlayed_TXT.text = MatchesPlayed.ToString();
                    }
                    Debug.Log("Player Matches Played Saved To GameSparks...");
                }
                else
                {
                    Debug.Log("Error Saving Player Matches Played Data...");
                }
            });
    }
    #endregion

    #region Matches Won
    /// <summary>
    /// Reads wins into MatchesWon and raises MatchesWonSet. A missing value is stored as 0 and then
    /// read again.
    /// </summary>
    private void GetMatchesWon()
    {
        new LogEventRequest().SetEventKey("GET_WINS").Send((response) =>
        {
            if (!response.HasErrors)
            {
                if (response.ScriptData.GetInt("wins") == null)
                {
                    Debug.Log("null wins");
                    SetMatchesWins(0, true);
                    GetMatchesWon();
                    return;
                }

                MatchesWon = response.ScriptData.GetInt("wins").Value;
                if (matchesWon_TXT)
                {
                    matchesWon_TXT.text = MatchesWon.ToString();
                }
                MatchesWonSet = true;
                Debug.Log("Mathces Won on database <-- " + MatchesWon + " -->");
            }
            else
            {
                Debug.Log("Error Loading Player Mathces Won Data...");
            }
        });
    }

    /// <summary>
    /// Same rule as SetMatchesPlayed: absolute when newAccount is true, otherwise added to
    /// MatchesWon. Example: 2 wins, (1, false) → sends 3.
    /// </summary>
    public void SetMatchesWins(int wins, bool newAccount)
    {
        var newMatches = newAccount ? wins : MatchesWon + wins;
        new LogEventRequest()
            .SetEventKey("SET_WINS")
            .SetEventAttribute("wins", newMatches)
            .Send((response) =>
            {
                if (!response.HasErrors)
                {
                    MatchesWon = newMatches;
                    if (matchesWon_TXT)
                    {
                        matchesWon_TXT.text = MatchesWon.ToString();
                    }

                    Debug.Log("Player Matches Won Saved To GameSparks...");
                }
                else
                {
                    Debug.Log("Error Saving Player Wins Played Data...");
                }
            });
    }
    #endregion
    #endregion
    
    #region Facebook Share

    /// <summary>
    /// Allows one rewarded share per 720 minutes (12 hours) after the last successful share. If no
    /// date has been saved yet, the share dialog opens at once.
    /// </summary>
    public void ShareGameOnFacebook()
    {
        if (PlayerPrefsController.HasKey("LastShareOnFacebookDate"))
        {
            TimeSpan fromDateToNow = DateTime.Now.Subtract(PlayerPrefsController.LastShareOnFacebookDate);
            if (fromDateToNow.TotalMinutes < 720)
            {
                PopupSystem.Instance.ShowPopup(PopupTypes.Warning, "ShareOnceEvery12Hours");
                return;
            }
        }   
        FB.ShareLink(new Uri("https://play.google.com/store/apps/details?id=com.ixlalor.ludostars"), callback:ShareGameOnFacebookCallback);
    }

    /// <summary>
    /// The reward and timestamp are applied only when there is no error and the share was not
    /// cancelled, so a cancelled share does not start the 12-hour wait.
    /// </summary>
    private void ShareGameOnFacebookCallback(IShareResult result)
    {
        if (!String.IsNullOrEmpty(result.Error) || result.Cancelled )
        {
            Debug.Log("Share On Facebook cancelled");
            return;
        }
        SetCoins(125);
        PlayerPrefsController.LastShareOnFacebookDate = DateTime.Now;
        PopupSystem.Instance.ShowPopup(PopupTypes.Info, "Got125Coin");
    }

    #endregion

    #region Notifications

    /// <summary>
    /// Passes display to CoroutineHandler with the condition that the home scene is active and a
    /// time value of 2, so popups are tied to the home scene.
    /// </summary>
    public void OnMessageReceived(ScriptMessage message)
    {
        CoroutineHandler.Instance.PlayCoroutineWithTimeAndCondition(() =>
        {
            ShowMessagePopup(message);
        }, 
        () => SceneManager.GetActiveScene().name == "1 - Home", 2);
    }

    /// <summary>
    /// Chooses the popup by ExtCode, using senderId and displayName from the message data. The
    /// English text is used when Language is "en", otherwise the other-language text.
    /// FriendDeclinedMessage and unknown codes show nothing.
    /// </summary>
    private void ShowMessagePopup(ScriptMessage message)
    {
        Debug.Log("MESSAGE " + message.ExtCode);
        string senderID = message.Data.GetString("senderId");
        string displayName = message.Data.GetString("displayName");
        string messageText;
        switch (message.ExtCode)
        {
            case "FriendRequestMessage":
                messageText = PlayerPrefsController.Language == "en"? 
                    "Friend Request From " + displayName:
                    "طلب صداقة\n" + displayName;
                // Accept answers the friend request with true. The cancel callback answers it with
                // false.
                PopupSystem.Instance.ShowPopup(PopupTypes.OkCancelNoPic, "", messageText, true, "","Accept", false,()=>
                {
                    GameFriendsController.Instance.RespondToFriendRequest(senderID, true);
                }, () =>
                {
                    GameFriendsController.Instance.RespondToFriendRequest(senderID, false);
                });
                break;
            case "FriendAcceptedMessage":
                messageText = PlayerPrefsController.Language == "en"? 
                    displayName + " accepted your request":
                    displayName + "\n قام بقبول طلب إضافتك";
                PopupSystem.Instance.ShowPopup(PopupTypes.OkCancelNoPic, "", messageText, true, "","", true);
                break;
            case "FriendDeclinedMessage":
                break;
            case "FriendOnlineMessage":
                // Marks online and enables play on each friend slot whose playerID matches the
                // sender. No match changes nothing.
                foreach (var friend in GameFriendsController.Instance.friendsSlots)
                {
                    if (senderID == friend.playerID)
                    {
                        friend.onlineState.SetActive(true);
                        friend.play_BTN.interactable = true;
                    }
                }
                break;
            case "FriendMatchRequest":
                messageText = PlayerPrefsController.Language == "en"? 
                    displayName + " Friend challenges you in a match":
                    displayName + "\n يتحداك في مباراة";
                PopupSystem.Instance.ShowPopup(PopupTypes.OkCancelNoPic, "", messageText, true, "","Accept", false,()=>
                {
                    // Accepting opens the bet panel in "acceptRequest" mode for this sender.
                    MatchController.Instance.OpenFriendsBetPanel("acceptRequest", senderID);
                });
                 break;
            case "FriendMatchAccept":
                Debug.Log("Match Accepted");
                // The friend accepted our challenge, so this side looks for the pending match.
                MatchController.Instance.CreateFriendsMatch("", MatchController.MatchRequestType.FindPendingMatch);
                break;
        }   
    }

    #endregion

    #region Custom Roll
    /// <summary>
    /// Returns true and charges the gems when the cached GemsNumber covers the cost; an equal
    /// amount counts. Example: 5 gems and a cost of 5 → charges and returns true. Otherwise it
    /// offers the 50-gem purchase and returns false without charging.
    /// </summary>
    public bool OnCustomRoll(int gemsAmount)
    {
        if (GemsNumber >= gemsAmount)
        {
            SetGems(-gemsAmount);
            return true;
        }
        
        PopupSystem.Instance.ShowPopup(PopupTypes.OkCancel, "", "Buy50Gems", false,"gems","Buy", true, () =>
        {
            IAPManager.Instance.BuyProduct(IAPProducts.Gems50);
        });
        return false;
    }
    #endregion

    #region Versioning
    /// <summary>
    /// Does nothing when the app version is at least the server's latest. Below the minimum, shows
    /// an OK-only popup. Between the minimum and the latest, shows a cancellable one. Example: app
    /// 1.2 with latest 1.4 → forced when the minimum is 1.3, optional when it is 1.1.
    /// </summary>
    private void CheckVersion()
    {
        new LogEventRequest().SetEventKey("GET_VERSION").Send((response) =>
        {
            if (!response.HasErrors)
            {
                // System.Version parsing throws on a null or malformed string, and it needs at
                // least major.minor, so each version string must have that form.
                Version serverVersion = new Version(response.ScriptData.GetString("version"));
                Version minimumVersion = new Version(response.ScriptData.GetString("minimumVersion"));
                Version currentVersion = new Version(Application.version);
                if (currentVersion < serverVersion)
                {
                    int forceUpdate = currentVersion < minimumVersion ? 1 : 0;

                    // English users see the server's message. Others get the "NewVersion" text
                    // key, which is passed with a false flag instead of true.
                    var message = response.ScriptData.GetString("user_message_en");
                    if (forceUpdate != 0)
                    {
                        if (PlayerPrefsController.Language == "en")
                        {
                            PopupSystem.Instance.ShowPopup(PopupTypes.OkNoPic, "", message, true, null, "Update", false, () =>
                            {
                                // Update opens the store page and then quits the app.
                                Application.OpenURL("https://play.google.com/store/apps/details?id=com.ixlalor.ludostars");
                                Application.Quit();
                            });
                        }
                        else
                        {
                            PopupSystem.Instance.ShowPopup(PopupTypes.OkNoPic, "", "NewVersion", false, null, "Update", false, () =>
                            {
                                Application.OpenURL("https://play.google.com/store/apps/details?id=com.ixlalor.ludostars");
                                Application.Quit();
                            });
                        }
                    }
                    else
                    {
                        if (PlayerPrefsController.Language == "en")
                        {
                            PopupSystem.Instance.ShowPopup(PopupTypes.OkCancelNoPic, "", message, true, null, "Update", true, () =>
                            {
                                Application.OpenURL("https://play.google.com/store/apps/details?id=com.ixlalor.ludostars");
                                Application.Quit();
                            });
                        }
                        else
                        {
                            PopupSystem.Instance.ShowPopup(PopupTypes.OkCancelNoPic, "", "NewVersion", false, null, "Update", true, () =>
                            {
                                Application.OpenURL("https://play.google.com/store/apps/details?id=com.ixlalor.ludostars");
                                Application.Quit();
                            });
                        }
                    }
                }
            }
            else
            {
                Debug.Log("Error Loading Game Version...");
            }
        });
    }

    #endregion

    /// <summary>
    /// Runs once the home texts are attached. The win percentage waits until both match counts have
    /// arrived, then truncates. Example: 3 wins of 7 played → 42.857 → "42 %". Zero played shows "0
    /// %" instead of dividing by zero.
    /// </summary>
    private void LoadProfileData()
    {
        userDisplayName_TXT.text = ArabicTextChecker.CheckTextArabicAndChangeFont(PlayerPrefsController.UserDisplayName, userDisplayName_TXT);
        userName_TXT.text = ArabicTextChecker.CheckTextArabicAndChangeFont(PlayerPrefsController.UserName, userName_TXT);
        GetMatchesPlayed();
        GetMatchesWon();
        // A saved login type of "GS" shows the gs sprite. Any other value shows the fb sprite.
        accountType_IMG.sprite = PlayerPrefsController.SavedLoginType == "GS"
            ? Resources.Load<Sprite>("Sprites/gs")
            : Resources.Load<Sprite>("Sprites/fb");
        CoroutineHandler.Instance.PlayCoroutineWithCondition(() =>
        {
            if (MatchesPlayed > 0)
            {
                winPercentage_TXT.text = (int)((float)MatchesWon / MatchesPlayed * 100) + " %";
            }
            else
            {
                winPercentage_TXT.text = "0 %";
            }
        },() => MatchesPlayedSet && MatchesWonSet);
    }

    /// <summary>
    /// Shows the gift popup only when available_now is true and already_taken is false. The amount
    /// is credited only after the server accepts SET_SPECIAL_GIFT for this gift id.
    /// </summary>
    private void GetSpecialGift()
    {
        new LogEventRequest().SetEventKey("GET_SPECIAL_GIFT").Send((response) =>
        {
            if (!response.HasErrors)
            {
                var giftID = response.ScriptData.GetInt("gift_id");
                string giftType = response.ScriptData.GetString("giftType");
                var amount = response.ScriptData.GetInt("amount");
                var alreadyTaken = response.ScriptData.GetBoolean("already_taken");
                var isAvailableNow = response.ScriptData.GetBoolean("available_now");

                // These are nullable bools, so a missing field compares false to both true and
                // false, and no popup is shown.
                if (isAvailableNow == true && alreadyTaken == false)
                {
                    var message = "";
                    if (PlayerPrefsController.Language == "en")
                    {
                        message = "You've got a special gift\n" + amount + " " + giftType;
                    }
                    else
                    {
                        var giftTypeAR = giftType == "Coins" ? "عملة":"جوهرة";
                        message = amount + " " + giftTypeAR + " \n حصلت على هدية خاصة";
                    }
                    PopupSystem.Instance.ShowPopup(PopupTypes.Ok, "", message, true, "gift", "Earn", false, () =>
                    {
                        new LogEventRequest()
                            .SetEventKey("SET_SPECIAL_GIFT")
                            .SetEventAttribute("gift_id", giftID.Value)
                            .Send((setEventResponse) =>
                        {
                            if (!setEventResponse.HasErrors)
                            {
                                // Only the exact type "Coins" credits coins. Every other gift type
                                // credits gems.
                                if (giftType == "Coins")
                                {
                                    SetCoins(amount.Value);
                                }
                                else
                                {
                                    SetGems(amount.Value);    
                                }
                            }
                            else
                            {
                                Debug.Log("Error Sending special gift id");
                            }
                        });
                    });
                }
            }
            else
            {
                Debug.Log("Error loading special gift data");
                Debug.Log(response.Errors.JSON);
            }
        });
    }

    /// <summary>
    /// Zeroes every cached total and lowers every *Set flag. The UI texts keep their old contents
    /// until new values arrive.
    /// </summary>
    private void ResetData()
    {
        CoinsNumber = 0;
        CoinsSet = false;
        GemsNumber = 0;
        GemsSet = false;
        MatchesPlayed = 0;
        MatchesPlayedSet = false;
        MatchesWon = 0;
        MatchesWonSet = false;
    }
}
