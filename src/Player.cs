/*
 * Holds one match participant's identity, bet, tokens and UI control. SetupPlayer must run first:
 * it marks the player local when its peer ID matches the real-time session's own, adding a
 * LocalPlayer component, otherwise remote with a ServerPlayer component listed in
 * AllPlayers.ServerPlayers, and in both cases adds a CountDownTimer registered with
 * CountDownController. DestroyPlayer and ReturnPlayer remove and re-add that timer and the
 * AllPlayers list entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    List<Token> playerTokens = new List<Token>();

    GameObject tokensParent;
    public PlayerColors PlayerColor;
    public Color PlayerColorAsColor;
    public int bet;
    int numberOfTurnsNotPlayed;
    int tokensReachedDestination;

    public PlayerController PlayerControl;

    public int PeerID { get; private set; }
    public string ID { get; private set; }
    public Token[] Tokens { get; private set; }
    public GameObject TokensParent
    {
        get
        {
            return tokensParent;
        }
        set
        {
            // Tokens is filled from the children present at assignment; tokens added under the
            // parent later are not included.
            Tokens = value.GetComponentsInChildren<Token>();

            tokensParent = value;
        }
    }
    public int NumberOfTurnsNotPlayed
    {
        get
        {
            return numberOfTurnsNotPlayed;
        }
        set
        {
            numberOfTurnsNotPlayed = value;

            // Each assignment of 5 or more acts again, so setting 5 then 6 triggers the action
            // twice; a local player leaves the match, a remote one is passed to
            // OnPlayerDisconnected.
            if (numberOfTurnsNotPlayed >= 5)
            {
                if (IsLocalPlayer == true)
                {
                    MatchController.Instance.LeaveMatch(true);
                }
                else
                {
                    GamesparksManager.Instance.OnPlayerDisconnected(PeerID, 5, "didn't play his turn 5 times");
                }
            }
        }
    }
    public bool IsLocalPlayer { get; private set; }
    public bool IsServerPlayer { get; private set; }
    public ServerPlayer ServerPlayerComponent { get; private set; }
    public LocalPlayer LocalPlayerComponent { get; private set; }
    public CountDownTimer CountDownTimerComponent { get; private set; }
    public string DisplayName { get; private set; }

    public void SetupPlayer(GameSparks.RT.RTPlayer rtPlayer)
    {
        this.PeerID = rtPlayer.peerId;
        this.DisplayName = rtPlayer.displayName;
        this.ID = rtPlayer.id;

        if (PeerID == GamesparksManager.Instance.GameSparksRtUnity.PeerId)
        {
            IsLocalPlayer = true;
            IsServerPlayer = false;
            LocalPlayerComponent = this.gameObject.AddComponent<LocalPlayer>();

            // The local player's bet comes from GamesparksManager rather than from GetMyBet.
            BetController.Instance.LocalPlayerBet = GamesparksManager.Instance.Bet;
            
            AllPlayers.Instance.LocalPlayer = this;
        }
        else
        {
            IsLocalPlayer = false;
            IsServerPlayer = true;
            ServerPlayerComponent = this.gameObject.AddComponent<ServerPlayer>();

            AllPlayers.Instance.ServerPlayers.Add(this);
        }

        CountDownTimerComponent = this.gameObject.AddComponent<CountDownTimer>();
        CountDownController.Instance.countDownTimers.Add(CountDownTimerComponent);
    }

    public void GetMyBet(int bet)
    {
        this.bet = bet;

        // Requires PlayerControl to be assigned; the bet is shown as plain integer text.
        PlayerControl.bet_TXT.text = bet.ToString();
    }

    public void DestroyPlayer()
    {
        Destroy(TokensParent);
        PlayerControl.gameObject.SetActive(false);
        // The timer component was added to this same GameObject, so this deactivates the whole
        // player object; ReturnPlayer reactivates it.
        CountDownTimerComponent.gameObject.SetActive(false);
        CountDownController.Instance.countDownTimers.Remove(CountDownTimerComponent);
        AllPlayers.Instance.Players.Remove(this);
        AllPlayers.Instance.ServerPlayers.Remove(this);
    }

    public void ReturnPlayer()
    {
        foreach (Token token in Tokens)
        {
            token.SetColor(Color.white);
        }
        PlayerControl.gameObject.SetActive(true);
        CountDownTimerComponent.gameObject.SetActive(true);
        CountDownController.Instance.countDownTimers.Add(CountDownTimerComponent);
        AllPlayers.Instance.Players.Add(this);
        AllPlayers.Instance.ServerPlayers.Add(this);
    }
}
