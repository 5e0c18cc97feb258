using GameSparks.RT;
using UnityEngine;

/// <summary>
/// Tells the other players when this client pauses and comes back, then checks who is still
/// there; answers another player's check, and takes the answers to this client's own.
/// </summary>
public class ConnectedPlayersChecker : MonoBehaviour
{
    public static ConnectedPlayersChecker Instance;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Back from a pause, each other player goes on the leaving queue until it answers the check.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (MatchController.Instance.matchStatus != MatchStatus.Running)
        {
            return;
        }
        var rtSession = GamesparksManager.Instance.GameSparksRtUnity;
        int[] others = AllPlayers.Instance.PlayersInMatchPeerIDs;
        using (RTData data = RTData.Get())
        {
            data.SetInt(1, paused ? 1 : 0);
            rtSession.SendData(GameOpCodes.APPLICATION_PAUSED, GameSparksRT.DeliveryIntent.RELIABLE, data, others);
        }
        if (!paused)
        {
            foreach (int peerID in others)
            {
                GamesparksManager.Instance.OnPlayerDisconnected(peerID, 6f, "check connected");
            }
            using (RTData data = RTData.Get())
            {
                rtSession.SendData(GameOpCodes.SEND_REQUEST_TO_CONNECTED_PLAYERS, GameSparksRT.DeliveryIntent.RELIABLE, data, others);
            }
        }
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
