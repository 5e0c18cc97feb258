// Stand-in for the GameSparks game server and its SDK (not GameSparks): an in-memory server with
// accounts, each player's data kept by "SET_X"/"GET_X" events, presets the host sets (a version, a
// gift, friends), requests that fail on demand, and the messages the host raises.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Messages;
using GameSparks.Core;

namespace GameSparks.Core
{
    public static class GS
    {
        public static bool Authenticated { get; internal set; }
        /// <summary>The host's to set: false while the connection is slow.</summary>
        public static bool Available = true;
    }

    public class GSData
    {
        internal readonly Dictionary<string, object> values;

        public GSData(IDictionary<string, object> values = null) { this.values = new Dictionary<string, object>(values ?? new Dictionary<string, object>()); }

        public int? GetInt(string key) { return values.TryGetValue(key, out var v) && v != null ? Convert.ToInt32(v) : (int?)null; }
        public string GetString(string key) { return values.TryGetValue(key, out var v) ? v?.ToString() : null; }
        public bool? GetBoolean(string key) { return values.TryGetValue(key, out var v) && v != null ? Convert.ToBoolean(v) : (bool?)null; }
        public string JSON { get { return "{" + string.Join(",", values.Select(p => "\"" + p.Key + "\":\"" + p.Value + "\"")) + "}"; } }
    }

    public class GSRequestData : GSData
    {
        public GSRequestData AddNumber(string key, long? value) { values[key] = value; return this; }
        public GSRequestData AddString(string key, string value) { values[key] = value; return this; }
    }

    /// <summary>The server's side, for the host: accounts, data, friends, failures and messages.</summary>
    public static class GameSparksServer
    {
        public class Account
        {
            public string Id, UserName, Password, DisplayName, FacebookToken;
            public readonly Dictionary<string, Dictionary<string, object>> Data = new Dictionary<string, Dictionary<string, object>>();
        }

        public static readonly List<Account> Accounts = new List<Account>();
        /// <summary>What a "GET_X" answers when the player has stored nothing under X.</summary>
        public static readonly Dictionary<string, Dictionary<string, object>> Presets = new Dictionary<string, Dictionary<string, object>>();
        public static readonly List<(string Id, string DisplayName, bool Online)> Friends = new List<(string, string, bool)>();
        /// <summary>Event keys or request class names that answer with an error.</summary>
        public static readonly HashSet<string> Failing = new HashSet<string>();
        /// <summary>Every event and matchmaking request, with its attributes.</summary>
        public static readonly List<(string Key, Dictionary<string, object> Attributes)> Events = new List<(string, Dictionary<string, object>)>();
        internal static readonly Dictionary<string, MatchFoundMessage> matches = new Dictionary<string, MatchFoundMessage>();
        public static Account Player { get; internal set; }

        public static Account AddAccount(string userName, string password, string displayName, string facebookToken = null)
        {
            var account = new Account { Id = "user-" + (Accounts.Count + 1), UserName = userName, Password = password, DisplayName = displayName, FacebookToken = facebookToken };
            Accounts.Add(account);
            return account;
        }

        public static void SendScriptMessage(string extCode, IDictionary<string, object> data)
        {
            ScriptMessage.Listener?.Invoke(new ScriptMessage { ExtCode = extCode, Data = new GSData(data) });
        }

        /// <summary>Finds a match: the RT server will know the players by the access token.</summary>
        public static void SendMatchFound(MatchFoundMessage message)
        {
            matches[message.AccessToken] = message;
            MatchFoundMessage.Listener?.Invoke(message);
        }

        public static void Reset()
        {
            Accounts.Clear(); Presets.Clear(); Friends.Clear(); Failing.Clear(); Events.Clear(); matches.Clear();
            Player = null;
            GS.Authenticated = false;
            GS.Available = true;
            ScriptMessage.Listener = null;
            MatchFoundMessage.Listener = null;
        }
    }
}

namespace GameSparks.Api.Responses
{
    public class GSResponse
    {
        public GSData Errors { get; internal set; }
        public bool HasErrors { get { return Errors != null; } }
        public GSData ScriptData { get; internal set; } = new GSData();
    }

    public class LogEventResponse : GSResponse { }
    public class MatchmakingResponse : GSResponse { }

    public class AuthenticationResponse : GSResponse
    {
        public string DisplayName { get; internal set; }
    }

    public class ListGameFriendsResponse : GSResponse
    {
        public class Friend
        {
            public string Id, DisplayName;
            public bool? Online;
        }

        public List<Friend> Friends { get; internal set; } = new List<Friend>();
    }
}

namespace GameSparks.Api.Requests
{
    using GameSparks.Api.Responses;

    public abstract class GSRequest<TResponse> where TResponse : GSResponse, new()
    {
        protected virtual string Key { get { return GetType().Name; } }
        protected abstract void Answer(TResponse response);

        /// <summary>Answers at once: with an error when the host made this request fail.</summary>
        public void Send(Action<TResponse> callback)
        {
            var response = new TResponse();
            if (GameSparksServer.Failing.Contains(Key)) response.Errors = new GSData(new Dictionary<string, object> { { "error", Key + " failed" } });
            else Answer(response);
            callback?.Invoke(response);
        }

        protected static void SignIn(AuthenticationResponse response, GameSparksServer.Account account)
        {
            if (account == null)
            {
                response.Errors = new GSData(new Dictionary<string, object> { { "DETAILS", "UNRECOGNISED" } });
                return;
            }
            GameSparksServer.Player = account;
            GS.Authenticated = true;
            response.DisplayName = account.DisplayName;
        }
    }

    public class LogEventRequest : GSRequest<LogEventResponse>
    {
        string eventKey;
        readonly Dictionary<string, object> attributes = new Dictionary<string, object>();

        public LogEventRequest SetEventKey(string key) { eventKey = key; return this; }
        public LogEventRequest SetEventAttribute(string key, long value) { attributes[key] = value; return this; }
        public LogEventRequest SetEventAttribute(string key, string value) { attributes[key] = value; return this; }
        protected override string Key { get { return eventKey; } }

        protected override void Answer(LogEventResponse response)
        {
            GameSparksServer.Events.Add((eventKey, attributes));
            var data = GameSparksServer.Player?.Data ?? new Dictionary<string, Dictionary<string, object>>();
            string name = eventKey.Substring(4);
            if (eventKey.StartsWith("SET_")) data[name] = attributes;
            else if (eventKey.StartsWith("GET_"))
                response.ScriptData = new GSData(data.TryGetValue(name, out var stored) ? stored : GameSparksServer.Presets.GetValueOrDefault(name));
        }
    }

    public class AuthenticationRequest : GSRequest<AuthenticationResponse>
    {
        string userName, password;
        public AuthenticationRequest SetUserName(string value) { userName = value; return this; }
        public AuthenticationRequest SetPassword(string value) { password = value; return this; }

        protected override void Answer(AuthenticationResponse response)
        {
            SignIn(response, GameSparksServer.Accounts.FirstOrDefault(a => a.UserName == userName && a.Password == password));
        }
    }

    public class FacebookConnectRequest : GSRequest<AuthenticationResponse>
    {
        string accessToken;
        public FacebookConnectRequest SetAccessToken(string value) { accessToken = value; return this; }

        protected override void Answer(AuthenticationResponse response)
        {
            SignIn(response, GameSparksServer.Accounts.FirstOrDefault(a => a.FacebookToken != null && a.FacebookToken == accessToken));
        }
    }

    public class ListGameFriendsRequest : GSRequest<ListGameFriendsResponse>
    {
        protected override void Answer(ListGameFriendsResponse response)
        {
            response.Friends = GameSparksServer.Friends.Select(f => new ListGameFriendsResponse.Friend { Id = f.Id, DisplayName = f.DisplayName, Online = f.Online }).ToList();
        }
    }

    /// <summary>Recorded; the host answers with a MatchFoundMessage once it pairs the players.</summary>
    public class MatchmakingRequest : GSRequest<MatchmakingResponse>
    {
        readonly Dictionary<string, object> attributes = new Dictionary<string, object>();
        public MatchmakingRequest SetMatchShortCode(string value) { attributes["matchShortCode"] = value; return this; }
        public MatchmakingRequest SetSkill(long value) { attributes["skill"] = value; return this; }
        public MatchmakingRequest SetParticipantData(GSRequestData data) { foreach (var p in data.values) attributes[p.Key] = p.Value; return this; }
        protected override void Answer(MatchmakingResponse response) { GameSparksServer.Events.Add((Key, attributes)); }
    }
}

namespace GameSparks.Api.Messages
{
    public class ScriptMessage
    {
        public static Action<ScriptMessage> Listener;
        public string ExtCode { get; internal set; }
        public GSData Data { get; internal set; }
    }

    public class MatchFoundMessage
    {
        public class Participant
        {
            public string Id, DisplayName;
            public int PeerId;
        }

        public static Action<MatchFoundMessage> Listener;
        public string Host, AccessToken;
        public int Port;
        public List<Participant> Participants = new List<Participant>();
    }
}
