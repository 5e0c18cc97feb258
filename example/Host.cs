// The host's side of the server for the example and the tests: the accounts and presets, a friend's
// challenge accepted with a bet, and the match the server finds.
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Messages;
using GameSparks.Core;
using GameSparks.RT;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host
{
    public static void PresetServer()
    {
        GameSparksServer.AddAccount("sami", "secret", "Sami");
        GameSparksServer.AddAccount("rami", "secret", "Rami");
        GameSparksServer.Friends.Add(("user-2", "Rami", true));
        GameSparksServer.Presets["VERSION"] = new Dictionary<string, object> { { "version", "1.0" }, { "minimumVersion", "1.0" }, { "user_message_en", "A new version is out" } };
    }

    /// <summary>The account the player signed in with last time, as the device keeps it.</summary>
    public static void SaveLogin()
    {
        PlayerPrefsController.SavedLoginType = "GS";
        PlayerPrefsController.UserName = "sami";
        PlayerPrefsController.Password = "secret";
    }

    /// <summary>A text of the home screen now showing.</summary>
    public static string Shown(string name)
    {
        return EngineHost.Find<UnityEngine.UI.Text>().Last(t => t.name == name).text;
    }

    public static Popup LastPopup()
    {
        return PopupSystem.Instance.mainUICanvas.GetComponentsInChildren<Popup>().LastOrDefault();
    }

    public static void RunUntilHome()
    {
        EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "1 - Home" && GamesparksManager.Instance.CoinsSet && GamesparksManager.Instance.MatchesWonSet);
        EngineHost.Step();
    }

    /// <summary>The server's message: Rami challenges the player to a match.</summary>
    public static void RamiChallenges()
    {
        GameSparksServer.SendScriptMessage("FriendMatchRequest", new Dictionary<string, object> { { "senderId", "user-2" }, { "displayName", "Rami" } });
    }

    /// <summary>
    /// Rami challenges; the player accepts with the bet; the server finds the match, the player on
    /// peer 1 and Rami on peer 2 (Rami first in the match unless localFirst), with Nadia on peer 3 in a
    /// match of three, and the game scene loads.
    /// </summary>
    public static void StartFriendsMatch(int bet, bool localFirst = true, int players = 2)
    {
        RamiChallenges();
        EngineHost.RunUntil(() => LastPopup());
        EngineHost.Click(LastPopup().ok_BTN);
        EngineHost.Step();
        EngineHost.Click(MatchController.Instance.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name == "Bet " + bet));
        var found = new MatchFoundMessage { Host = "localhost", Port = 7000, AccessToken = "match-1" };
        found.Participants.Add(new MatchFoundMessage.Participant { Id = "user-1", DisplayName = "Sami", PeerId = 1 });
        found.Participants.Insert(localFirst ? 1 : 0, new MatchFoundMessage.Participant { Id = "user-2", DisplayName = "Rami", PeerId = 2 });
        if (players == 3) found.Participants.Add(new MatchFoundMessage.Participant { Id = "user-3", DisplayName = "Nadia", PeerId = 3 });
        GameSparksServer.SendMatchFound(found);
        EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "2 - Game");
    }

    /// <summary>Runs until the first turn's controls are set, with Rami's bet received.</summary>
    public static void RunUntilReady()
    {
        EngineHost.RunUntil(() => MatchController.Instance.matchStatus == MatchStatus.Running);
        GameSparksRTUnity.Current.Deliver(GameOpCodes.SEND_BET, 2, RTData.Get().SetInt(1, 500));
        EngineHost.RunFor(3.1f);
    }
}
