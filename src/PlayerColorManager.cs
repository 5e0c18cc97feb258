using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives each player its colour and its seat: the local player sits at seat 0 and the others
/// follow in colour order.
/// </summary>
public class PlayerColorManager : MonoBehaviour
{
    public static PlayerColorManager Instance;

    public List<PlayerController> playerControls = new List<PlayerController>();
    public Color[] colors;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The colour of the player's place in the session.
    /// </summary>
    public void SetColor(Player player)
    {
        int place = GamesparksManager.Instance.SessionInfo.PlayerList.FindIndex(p => p.peerId == player.PeerID);
        player.PlayerColor = (PlayerColors)place;
        player.PlayerColorAsColor = colors[place];
    }

    /// <summary>
    /// The player's seat: its colour's place counted from the local player's colour.
    /// </summary>
    public int SeatIndex(Player player)
    {
        return ((int)player.PlayerColor - (int)AllPlayers.Instance.LocalPlayer.PlayerColor + 4) % 4;
    }

    /// <summary>
    /// Seats 0 and 1 are on the left, so their emojis show on their right; unused seats are hidden.
    /// </summary>
    public void SetPlayerControls()
    {
        foreach (var seat in playerControls)
        {
            seat.gameObject.SetActive(false);
        }

        foreach (Player player in AllPlayers.Instance.Players)
        {
            int seatIndex = SeatIndex(player);
            PlayerController seat = playerControls[seatIndex];
            seat.gameObject.SetActive(true);
            player.PlayerControl = seat;
            seat.SetPlayerDisplayName(player.DisplayName);
            seat.SetDice(player.IsLocalPlayer);
            seat.SetEmojiPosition(seatIndex < 2 ? "right" : "left");
        }
    }
}
