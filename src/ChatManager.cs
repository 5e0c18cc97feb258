using GameSparks.RT;
using UnityEngine;

/// <summary>
/// Emojis: the local player's shown on its seat and sent; the others' shown on theirs.
/// </summary>
public class ChatManager : MonoBehaviour
{
    public static ChatManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void SendEmoji(string emojiName)
    {
        AllPlayers.Instance.LocalPlayer.PlayerControl.ShowEmoji(emojiName);
        using (RTData data = RTData.Get())
        {
            data.SetString(1, emojiName);
            GamesparksManager.Instance.GameSparksRtUnity.SendData(GameOpCodes.SEND_EMOJI, GameSparksRT.DeliveryIntent.RELIABLE, data, AllPlayers.Instance.PlayersInMatchPeerIDs);
        }
    }

    public void RecieveEmoji(RTPacket packet)
    {
        AllPlayers.Instance.GetPlayer(packet.Sender).PlayerControl.ShowEmoji(packet.Data.GetString(1));
    }
}
