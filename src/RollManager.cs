using System.Linq;
using GameSparks.RT;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The local player's dice, its bonus rolls, and the other players' rolls shown on their seats.
/// </summary>
public class RollManager : MonoBehaviour
{
    public static RollManager Instance;
    public Image dice_IMG;
    [SerializeField] private Sprite[] diceSprites;

    public bool BonusRoll { get; set; }
    public int CurrentRoll { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// rollType "normal": 1 to 6 at random. The tokens that can move are unblocked; with none the
    /// turn goes on to CheckBonusRoll.
    /// </summary>
    public void RollDice(string rollType)
    {
        GameManager.Instance.EnablePlayerControls(false);
        AllPlayers.Instance.LocalPlayer.NumberOfTurnsNotPlayed = 0;

        CurrentRoll = Random.Range(1, 7);
        dice_IMG.sprite = diceSprites[CurrentRoll - 1];
        using (RTData data = RTData.Get())
        {
            data.SetInt(1, CurrentRoll);
            GamesparksManager.Instance.GameSparksRtUnity.SendData(GameOpCodes.CURRENT_ROLL, GameSparksRT.DeliveryIntent.RELIABLE, data, AllPlayers.Instance.PlayersInMatchPeerIDs);
        }

        if (CurrentRoll == 6)
        {
            BonusRoll = true;
        }

        Token[] movableTokens = TokenMovement.Instance.LocalPlayerTokens.Where(t => TokenMovement.Instance.CanMove(t, CurrentRoll)).ToArray();
        if (movableTokens.Length == 0)
        {
            CheckBonusRoll();
            return;
        }
        foreach (Token token in movableTokens)
        {
            token.Blocked = false;
        }
    }

    /// <summary>
    /// A bonus roll lets the local player roll again with a new timer; otherwise the turn passes.
    /// </summary>
    public void CheckBonusRoll()
    {
        if (!BonusRoll)
        {
            GameManager.Instance.ChangeTurn(true);
            return;
        }

        BonusRoll = false;
        using (RTData data = RTData.Get())
        {
            GamesparksManager.Instance.GameSparksRtUnity.SendData(GameOpCodes.BONUS_ROLL, GameSparksRT.DeliveryIntent.RELIABLE, data, AllPlayers.Instance.PlayersInMatchPeerIDs);
        }
        CountDownController.Instance.StartTimer();
        GameManager.Instance.EnablePlayerControls(true);
    }

    public void ReceiveServerPlayerRoll(RTPacket packet)
    {
        Player sender = AllPlayers.Instance.GetPlayer(packet.Sender);
        sender.PlayerControl.dice.sprite = diceSprites[packet.Data.GetInt(1).Value - 1];
    }
}
