using GameSparks.RT;
using UnityEngine;

/// <summary>
/// Answers another player's check that this client is still connected, and takes the answers to
/// this client's own.
/// </summary>
public class ConnectedPlayersChecker : MonoBehaviour
{
    public static ConnectedPlayersChecker Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void Recieve(RTPacket packet)
    {
        using (RTData data = RTData.Get())
        {
            GamesparksManager.Instance.GameSparksRtUnity.SendData(GameOpCodes.SEND_IM_CONNECTED, GameSparksRT.DeliveryIntent.RELIABLE, data, packet.Sender);
        }
    }

    public void GetResponse(int peerID)
    {
        GamesparksManager.Instance.OnPlayerConnected(peerID);
    }
}
