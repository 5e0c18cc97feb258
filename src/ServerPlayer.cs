/*
 * Builds a dictionary that maps each server player to its PeerID, once, in Start. A player listed
 * twice would make Add throw.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class ServerPlayer : MonoBehaviour
{
    public Image dice;
    Dictionary<Player, int> serverPlayersPeerIDs = new Dictionary<Player, int>();
  
    void Start()
    {
        for (int i = 0; i < AllPlayers.Instance.ServerPlayers.Count; i++)
        {
            serverPlayersPeerIDs.Add(AllPlayers.Instance.ServerPlayers[i], AllPlayers.Instance.ServerPlayers[i].PeerID);
        }
    }
   


}
