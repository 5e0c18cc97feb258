using System.Collections.Generic;
using System.Linq;
using GameSparks.RT;
using UnityEngine;

/// <summary>
/// The match's players: one Player per player of the session, the local one told apart by its RT
/// peer id.
/// </summary>
public class AllPlayers : MonoBehaviour
{
    public static AllPlayers Instance;

    public List<Player> Players = new List<Player>();
    public List<Player> ServerPlayers = new List<Player>();
    public Player LocalPlayer { get; set; }
    public bool PlayersSet { get; private set; }

    /// <summary>
    /// The other players still in the match, the targets of what this client sends.
    /// </summary>
    public int[] PlayersInMatchPeerIDs
    {
        get { return ServerPlayers.Select(p => p.PeerID).ToArray(); }
    }

    private void Awake()
    {
        Instance = this;
    }

    public Player GetPlayer(int peerID)
    {
        return Players.Find(p => p.PeerID == peerID);
    }

    public void SetupPlayers()
    {
        foreach (RTPlayer rtPlayer in GamesparksManager.Instance.SessionInfo.PlayerList)
        {
            Player player = new GameObject(rtPlayer.displayName).AddComponent<Player>();
            player.transform.SetParent(transform);
            Players.Add(player);
            player.SetupPlayer(rtPlayer);
        }
        PlayersSet = true;
    }
}
