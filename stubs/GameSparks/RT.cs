// Stand-in for the GameSparks real-time relay (not GameSparks): Connect reports the other players
// of the match as connected and then ready; SendData is recorded; the host delivers packets from
// other peers and connects or drops them. RTSessionInfo and RTPlayer are plain data.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.Api.Responses
{
    public class FindMatchResponse : GSResponse
    {
        internal readonly GSData data;
        public FindMatchResponse(GSData data) { this.data = data; }
    }
}

namespace GameSparks.RT
{
    public static class GameSparksRT
    {
        public enum DeliveryIntent { RELIABLE }
    }

    public class RTData : IDisposable
    {
        readonly Dictionary<uint, object> values = new Dictionary<uint, object>();

        public static RTData Get() { return new RTData(); }
        public RTData SetInt(uint index, int value) { values[index] = value; return this; }
        public RTData SetString(uint index, string value) { values[index] = value; return this; }
        public int? GetInt(uint index) { return values.TryGetValue(index, out var v) ? (int?)v : null; }
        public string GetString(uint index) { return values.TryGetValue(index, out var v) ? (string)v : null; }
        public void Dispose() { }
    }

    public class RTPacket
    {
        public int OpCode { get; internal set; }
        public int Sender { get; internal set; }
        public RTData Data { get; internal set; }
    }

    public class RTPlayer
    {
        public string displayName, id;
        public int peerId;
    }

    public class RTSessionInfo
    {
        public string HostURL, AccessToken;
        public int PortID;
        public List<RTPlayer> PlayerList = new List<RTPlayer>();
    }
}

namespace GameSparks.RT
{
    public class GameSparksRTUnity : MonoBehaviour
    {
        /// <summary>The session that connected last, for the host.</summary>
        public static GameSparksRTUnity Current { get; private set; }
        /// <summary>What this client sent: op code, data and the peers it went to.</summary>
        public readonly List<(int OpCode, RTData Data, int[] Targets)> Sent = new List<(int, RTData, int[])>();
        public int? PeerId { get; private set; }
        public bool Connected { get; private set; }

        FindMatchResponse match;
        Action<int> onPlayerConnect, onPlayerDisconnect;
        Action<bool> onReady;
        Action<RTPacket> onPacket;

        public void Configure(FindMatchResponse response, Action<int> onPlayerConnect, Action<int> onPlayerDisconnect, Action<bool> onReady, Action<RTPacket> onPacket)
        {
            match = response;
            this.onPlayerConnect = onPlayerConnect;
            this.onPlayerDisconnect = onPlayerDisconnect;
            this.onReady = onReady;
            this.onPacket = onPacket;
        }

        public void Connect()
        {
            var found = GameSparksServer.matches[match.data.GetString("accessToken")];
            Current = this;
            Connected = true;
            PeerId = found.Participants.First(p => p.Id == GameSparksServer.Player.Id).PeerId;
            foreach (var p in found.Participants.Where(p => p.PeerId != PeerId)) onPlayerConnect(p.PeerId);
            onReady(true);
        }

        public void Disconnect() { Connected = false; }

        public void SendData(int opCode, GameSparksRT.DeliveryIntent intent, RTData data, params int[] targetPlayers)
        {
            Sent.Add((opCode, data, targetPlayers));
        }

        #region Host

        public void Deliver(int opCode, int sender, RTData data)
        {
            if (Connected) onPacket(new RTPacket { OpCode = opCode, Sender = sender, Data = data });
        }

        public void ConnectPeer(int peerId) { if (Connected) onPlayerConnect(peerId); }
        public void DropPeer(int peerId) { if (Connected) onPlayerDisconnect(peerId); }

        #endregion
    }
}
