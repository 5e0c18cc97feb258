using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameSparks.RT;
using UnityEngine.UI;
using StateMachines;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public enum GameMode { MultiPlayer, Bot}

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public bool GameEnded { get; private set; }
    public bool IsLocalPlayerTurn { get { return Instance.PlayerOnTurnPeerID == AllPlayers.Instance.LocalPlayer.PeerID; } }
    public int PlayerOnTurnPeerID { get { return playerOnTurnPeerID; } }
    public int PlayerOnTurnIndex { get { return playerPeerIDs.IndexOf(playerOnTurnPeerID); } }
    public int NumberOfPlayersInMatch { get; private set; }
    public bool MatchStarted { get; private set; }


    public List<Button> playerControl_BTNS = new List<Button>();

    int playerOnTurnPeerID;
    public List<int> playerPeerIDs = new List<int>();
    List<int> diconnctedPlayersQueue = new List<int>();

    public Transform blueWayPointsParent;
    public Transform greenWayPointsParent;
    public Transform yellowWayPointsParent;
    public Transform redWayPointsParent;

    bool readyToPlay;

    [HideInInspector]
    public int TokensReachedDistination;

    [SerializeField]
    AiryUIAnimatedElement duelStart_TXT;

    public bool ReadyToPlay
    {
        get { return readyToPlay; }
        set
        {
            readyToPlay = value;

            OnReady = new UnityEvent();
            OnReady.AddListener(() => AllPlayers.Instance.SetupPlayers());
            OnReady.AddListener(() => SetPlayersColors());
            OnReady.AddListener(() => TokenSpawner.Instance.SpawnTokens());
            OnReady.AddListener(() => TokenMovement.Instance.SetTokens());
            OnReady.AddListener(() => CountDownController.Instance.SetPlayersSliders());
            OnReady.AddListener(() => GameTable.Instance.SetGroundRotation());
            OnReady.AddListener(() => PlayerColorManager.Instance.SetPlayerControls());
            OnReady.AddListener(() => SetPlayerTurns());
            OnReady.AddListener(() => BetController.Instance.CalculateTopPrize());
            OnReady.AddListener(() => MatchController.Instance.matchStatus = MatchStatus.Running);
            OnReady.AddListener(() => AnalyticsManager.Instance.SendMatchDetails());


            if (value == true)
                OnReady.Invoke();
        }
    }
    UnityEvent OnReady;

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(this.gameObject);
    }

    void SetPlayersColors()
    {
        foreach (Player player in AllPlayers.Instance.Players)
        {
            PlayerColorManager.Instance.SetColor(player);
        }
    }

    void SetPlayerTurns()
    {
        List<RTPlayer> playersInGame = GamesparksManager.Instance.SessionInfo.PlayerList;

        for (int i = 0; i < playersInGame.Count; i++)
        {
            playerPeerIDs.Add(GamesparksManager.Instance.SessionInfo.PlayerList[i].peerId);
        }
        playerOnTurnPeerID = playerPeerIDs[0];

        CoroutineHandler.Instance.PlayCoroutineWithTime(() =>
        {
            duelStart_TXT.ShowElement();
            CountDownController.Instance.StartTimer();
            EnablePlayerControls();
        }, 3);
    }

    void EnablePlayerControls()
    {
        if (playerOnTurnPeerID == AllPlayers.Instance.LocalPlayer.PeerID)
        {
            AudioManager.Instance.Play("My Turn");
            EnablePlayerControls(true);
        }
        else
            EnablePlayerControls(false);
    }

    public void EnablePlayerControls(bool state)
    {
        foreach (var btn in playerControl_BTNS)
        {
            btn.interactable = state;
        }
    }

    public void ChangeTurn(bool sendToServer)
    {
        if (sendToServer)
        {
            AudioManager.Instance.Play("Turn Ended");
            using (RTData data = RTData.Get())
            {
                data.SetInt(1, 1);
                GamesparksManager.Instance.GameSparksRtUnity.SendData(GameOpCodes.PLAYER_TURN_CHANGE, GameSparksRT.DeliveryIntent.RELIABLE, data, AllPlayers.Instance.PlayersInMatchPeerIDs);
            }
            
            RecieveChangeTurn(false);
        }
    }

    public void RecieveChangeTurn(bool onPlayerLeave, int playerLeavingPeerID = -1)
    {
        bool changeTurn = false;

        if (onPlayerLeave == true)
        {
            if (playerLeavingPeerID == -1)
            {
                Debug.Log("playerLeavingPeerID can't be empty");
                return;
            }

            if (playerOnTurnPeerID == playerLeavingPeerID)
            {
                changeTurn = true;

                int index = playerPeerIDs.IndexOf(playerOnTurnPeerID);
                int lastIndex = playerPeerIDs.IndexOf(playerPeerIDs.Last());

                if (index >= lastIndex)
                    playerOnTurnPeerID = playerPeerIDs.First();
                else if (index >= 0 && index < lastIndex)
                    playerOnTurnPeerID = playerPeerIDs[index + 1];
            }
        }
        else
        {
            changeTurn = true;

            int index = playerPeerIDs.IndexOf(playerOnTurnPeerID);
            int lastIndex = playerPeerIDs.IndexOf(playerPeerIDs.Last());

            if (index >= lastIndex)
                playerOnTurnPeerID = playerPeerIDs.First();
            else if (index >= 0 && index < lastIndex)
                playerOnTurnPeerID = playerPeerIDs[index + 1];
        }

        if (changeTurn == true)
        {
            EnablePlayerControls();
            TokenMovement.Instance.BlockTokens(TokenMovement.Instance.LocalPlayerTokens);
            CountDownController.Instance.StartTimer();
        }
    }

    public void OnLocalPlayerWin()
    {
        GameEnded = true;

        ParticleManager.Instance.PlayParticle(ParticleTypes.Win, Vector2.zero);
        GamesparksManager.Instance.SetMatchesWins(1, false);
        GamesparksManager.Instance.SetCoins(BetController.Instance.TopPrize);

        CountDownController.Instance.StopAllTimers();

        AudioManager.Instance.Play("Winner");

        #region Send OpCode To Other Players that you won
        using (RTData data = RTData.Get())
        {
            GamesparksManager.Instance.GameSparksRtUnity.SendData(GameOpCodes.ALL_TOKENS_REACHED_DESTINATION, GameSparksRT.DeliveryIntent.RELIABLE, data, AllPlayers.Instance.PlayersInMatchPeerIDs);
        }
        #endregion

        CoroutineHandler.Instance.PlayCoroutineWithTime(() =>
        {
            PopupSystem.Instance.ShowPopup(PopupTypes.Ok, "", "YouWin", false, "winner", "", false, () => MatchController.Instance.LeaveMatch(true), null);
        }, 5);

        AnalyticsManager.Instance.SendPlayerWin(AllPlayers.Instance.LocalPlayer.DisplayName);
    }

#if UNITY_EDITOR
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            OnLocalPlayerWin();
        }
    }
#endif

    public void OnServerPlayerWin(RTPacket packet)
    {
        GameEnded = true;

        CountDownController.Instance.StopAllTimers();

        int peerId = packet.Sender;
        Player serverPlayer = AllPlayers.Instance.GetPlayer(peerId);
        string winnerDisplay = PlayerPrefsController.Language == "en" ? serverPlayer.DisplayName + " Wins" : serverPlayer.DisplayName + " يفوز";

        PopupSystem.Instance.ShowPopup(PopupTypes.Ok, "", winnerDisplay, true , "winner", "", false, () => MatchController.Instance.LeaveMatch(true), null);
    }

    public void PlaceLeavingPlayerOnQueue(int peerID, float timeToWait)
    {
        if (GameEnded == true)
            return;

        if (GameSparks.Core.GS.Authenticated == false || GameSparks.Core.GS.Available == false || InternetConnectionChecker.Instance.ConnectionAvailabe == false)
            return;

        if (diconnctedPlayersQueue.Contains(peerID))
            return;

        if (playerPeerIDs.Contains(peerID) == false)
            return;

        diconnctedPlayersQueue.Add(peerID);

        StartCoroutine(PlayerLeavingCoroutine(peerID, timeToWait));
    }

    IEnumerator PlayerLeavingCoroutine(int peerID, float timeToWait)
    {
        float startTime = Time.time;

        while (Time.time <= (startTime + timeToWait))
        {
            if (diconnctedPlayersQueue.Contains(peerID) == false)
                yield break;
            else
                yield return null;
        }

        if (diconnctedPlayersQueue.Contains(peerID))
        {
            OnPlayerLeaveMatch(peerID);
        }
    }

    public void PlaceReturningPlayerOnQueue(int peerID)
    {
        if (diconnctedPlayersQueue.Contains(peerID))
        {
            diconnctedPlayersQueue.Remove(peerID);
        }
    }

    void OnPlayerLeaveMatch(int peerID)
    {
        if (playerPeerIDs.Contains(peerID) == false)
            return;

        RecieveChangeTurn(true, peerID);

        Player player = AllPlayers.Instance.GetPlayer(peerID);

        if (player != null)
        {
            string playerLeft = PlayerPrefsController.Language == "en" ? player.DisplayName + " Left" : player.DisplayName + " غادر المباراة";
            PopupSystem.Instance.ShowPopup(PopupTypes.Warning, playerLeft, true);


            playerPeerIDs.Remove(peerID);
            player.DestroyPlayer();
        }

        if (AllPlayers.Instance.ServerPlayers.Count == 0 && AllPlayers.Instance.Players[0].IsLocalPlayer && !GameEnded)
        {
            OnLocalPlayerWin();
        }
    }

    void OnPlayerReturnToMatch(int peerID)
    {
        if (playerPeerIDs.Contains(peerID))
            return;

        Player player = null;
        string display = "";

        foreach (Player p in AllPlayers.Instance.Players)
        {
            if (p.PeerID == peerID)
                player = p;
        }

        if (player != null)
        {
            player.ReturnPlayer();
            playerPeerIDs.IndexOf(peerID);

            if (player != null)
            {
                PopupSystem.Instance.ShowPopup(PopupTypes.Info, display + " (" + player.PlayerColor + ") ReturnedToGame", false);

                playerPeerIDs.Add(peerID);
                player.ReturnPlayer();
            }

        }


    }
}
