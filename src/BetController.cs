using GameSparks.RT;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each player's bet on its seat, and the top prize: the sum of the match's bets.
/// </summary>
public class BetController : MonoBehaviour
{
    public static BetController Instance;
    public Text topPrize_TXT;

    public int LocalPlayerBet { get; set; }
    public int TopPrize { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows the local bet and sends it to the other players.
    /// </summary>
    public void CalculateTopPrize()
    {
        AllPlayers.Instance.LocalPlayer.GetMyBet(LocalPlayerBet);
        using (RTData data = RTData.Get())
        {
            data.SetInt(1, LocalPlayerBet);
            GamesparksManager.Instance.GameSparksRtUnity.SendData(GameOpCodes.SEND_BET, GameSparksRT.DeliveryIntent.RELIABLE, data, AllPlayers.Instance.PlayersInMatchPeerIDs);
        }
        AddToTopPrize(LocalPlayerBet);
    }

    public void RecieveBet(RTPacket packet)
    {
        int bet = packet.Data.GetInt(1).Value;
        AllPlayers.Instance.GetPlayer(packet.Sender).GetMyBet(bet);
        AddToTopPrize(bet);
    }

    private void AddToTopPrize(int bet)
    {
        TopPrize += bet;
        topPrize_TXT.text = TopPrize.ToString();
    }
}
