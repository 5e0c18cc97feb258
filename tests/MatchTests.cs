/*
 * Checks the friends match from challenge to leaving. A challenge and its accept drive matchmaking
 * requests to the server. The accepted match sets up players, seats, tokens, bet and the first
 * turn. Leaving, or losing the internet, returns to the home scene with the match counted.
 * Host.StartFriendsMatch and RunUntilReady bring the game to its first turn, and Rt.Sent records
 * the real-time packets each test reads back.
 */
using System.Linq;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

public class MatchTests : EngineTest
{
    [Fact]
    public void FriendIsChallengedAndItsAcceptFindsTheMatch()
    {
        AtHome();
        var rami = GameFriendsController.Instance.friendsSlots.Single();
        EngineHost.Click(rami.play_BTN);
        var panel = Field<AiryUIAnimationManager>(MatchController.Instance, "friendsBetPanel");
        Assert.True(panel.gameObject.activeSelf);
        // The bet panel's first button is the 100 coin bet, and choosing it sends the challenge at
        // once.
        EngineHost.Click(panel.GetComponentsInChildren<UnityEngine.UI.Button>()[0]);
        Assert.Equal(100, GamesparksManager.Instance.Bet);
        var challenge = Events("SEND_MATCH_REQUEST").Single().Attributes;
        Assert.Equal(("user-2", 100L), ((string)challenge["friend_id"], (long)challenge["bet"]));
        // Within 0.4 s the panel has closed.
        EngineHost.RunFor(0.4f);
        Assert.False(panel.gameObject.activeSelf);

        GameSparksServer.SendScriptMessage("FriendMatchAccept", new System.Collections.Generic.Dictionary<string, object>());
        // The accept message is handled after about two seconds, so 2.1 s are run before the
        // matchmaking request is read.
        EngineHost.RunFor(2.1f);
        Assert.Equal("FindPendingMatch", Events("MatchmakingRequest").Single().Attributes["requestType"]);
        Assert.Equal(MatchStatus.searching, MatchController.Instance.matchStatus);
    }

    [Fact]
    public void AcceptedChallengeSetsUpTheGame()
    {
        AtHome();
        Host.StartFriendsMatch(500);
        Assert.Equal("user-2", Events("ACCEPT_MATCH_REQUEST").Single().Attributes["friend_id"]);
        var matchmaking = Events("MatchmakingRequest").Single().Attributes;
        Assert.Equal(("CreatePendingMatch", "user-2"), ((string)matchmaking["requestType"], (string)matchmaking["friendId"]));
        var session = GamesparksManager.Instance.SessionInfo;
        Assert.Equal(("localhost", 7000, "match-1"), (session.HostURL, session.PortID, session.AccessToken));
        Assert.Equal(new[] { 1, 2 }, session.PlayerList.Select(p => p.peerId));
        // The 500 bet is taken from the starting 500 coins before the game is ready.
        Assert.Equal(0, GamesparksManager.Instance.CoinsNumber);
        Host.RunUntilReady();

        var players = AllPlayers.Instance;
        Assert.Equal(("Sami", PlayerColors.Blue), (players.LocalPlayer.DisplayName, players.LocalPlayer.PlayerColor));
        Assert.Equal(("Rami", PlayerColors.Green), (players.ServerPlayers.Single().DisplayName, players.GetPlayer(2).PlayerColor));
        Assert.Equal("Local Player Tokens", players.LocalPlayer.TokensParent.tag);
        // Rami plays green, whose base is the second entry of bases, and each green token starts
        // on the base child with its own index.
        var greenBase = Field<Transform[]>(TokenSpawner.Instance, "bases")[1];
        Assert.Equal(greenBase.GetChild(3).position, players.GetPlayer(2).Tokens[3].transform.position);
        // Every token starts blocked and off the board at index -1, with 57 waypoints, indices 0
        // to 56.
        Assert.All(players.Players.SelectMany(p => p.Tokens), t => Assert.True(t.Blocked && t.wayPoints.Length == 57 && t.currentWayPointIndex == -1));
        Assert.Equal(GameManager.Instance.greenWayPointsParent.GetChild(0).position, players.GetPlayer(2).Tokens[0].wayPoints[0].transform.position);

        var seats = PlayerColorManager.Instance.playerControls;
        Assert.Equal(new[] { true, true, false, false }, seats.Select(s => s.gameObject.activeSelf));
        Assert.Equal(("Sami", "Rami", "500", "500"), (seats[0].displayName_TXT.text, seats[1].displayName_TXT.text, seats[0].bet_TXT.text, seats[1].bet_TXT.text));
        Assert.Same(seats[1], players.GetPlayer(2).PlayerControl);
        Assert.Same(seats[1].GetComponentInChildren<UnityEngine.UI.Slider>(), players.GetPlayer(2).CountDownTimerComponent.slider);
        Assert.Equal(500, Sent(GameOpCodes.SEND_BET).Single().GetInt(1));
        // The top prize is the sum of both bets: 2 × 500 = 1000.
        Assert.Equal(1000, BetController.Instance.TopPrize);
        Assert.Equal(MatchStatus.Running, MatchController.Instance.matchStatus);
        Assert.Equal("MatchDetails", Analytics.Events.Single().Name);

        Assert.True(Field<AiryUIAnimatedElement>(GameManager.Instance, "duelStart_TXT").gameObject.activeSelf);
        Assert.True(GameManager.Instance.IsLocalPlayerTurn);
        Assert.True(GameManager.Instance.playerControl_BTNS.Single().interactable);
        // After one second the local countdown has started but not run out, so its slider sits
        // between 0.5 and 0.99.
        EngineHost.RunFor(1);
        Assert.InRange(players.LocalPlayer.CountDownTimerComponent.slider.value, 0.5f, 0.99f);
    }

    [Fact]
    public void OpponentFirstLeavesTheRollButtonOff()
    {
        InMatch(false);
        // When the opponent goes first the colours swap, Rami takes the fourth seat and the table
        // turns to -90 degrees.
        Assert.Equal((PlayerColors.Green, PlayerColors.Blue), (AllPlayers.Instance.LocalPlayer.PlayerColor, AllPlayers.Instance.GetPlayer(2).PlayerColor));
        Assert.Same(PlayerColorManager.Instance.playerControls[3], AllPlayers.Instance.GetPlayer(2).PlayerControl);
        Assert.Equal(-90f, GameTable.Instance.transform.eulerAngles.z);
        Assert.False(GameManager.Instance.IsLocalPlayerTurn);
        Assert.False(GameManager.Instance.playerControl_BTNS.Single().interactable);
    }

    [Fact]
    public void LeavingTellsTheOthersAndCountsTheMatch()
    {
        InMatch();
        MatchController.Instance.LeaveMatch(true);
        EngineHost.Step();
        // Leaving sends PLAYER_LEAVE_MATCH only to peer 2 and disconnects. The played count shows
        // one step after the home scene loads.
        Assert.Equal(new[] { 2 }, Rt.Sent.Single(s => s.OpCode == GameOpCodes.PLAYER_LEAVE_MATCH).Targets);
        Assert.False(Rt.Connected);
        Assert.Equal("1 - Home", SceneManager.GetActiveScene().name);
        EngineHost.Step();
        Assert.Equal("1", Host.Shown("Matches Played"));
    }

    [Fact]
    public void LosingTheInternetLeavesARunningMatchWithoutTellingAndHomeWorksAgain()
    {
        InMatch();
        OfferGift();
        // Offline for 3.1 s, back online for 3.1 s, then offline for 7.2 s still leaves the match
        // running, so a short outage does not end it. Another 7 s of the same outage, 14.2 s in
        // all, returns home without sending a leave packet.
        Application.internetReachability = NetworkReachability.NotReachable;
        EngineHost.RunFor(3.1f);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        EngineHost.RunFor(3.1f);
        Application.internetReachability = NetworkReachability.NotReachable;
        EngineHost.RunFor(7.2f);
        Assert.Equal(MatchStatus.Running, MatchController.Instance.matchStatus);
        EngineHost.RunFor(7);
        Assert.Equal("1 - Home", SceneManager.GetActiveScene().name);
        Assert.Empty(Sent(GameOpCodes.PLAYER_LEAVE_MATCH));
        Assert.Equal(MatchStatus.idle, MatchController.Instance.matchStatus);

        // Back online, the lost match counts as played and one OK Popup shows. A challenge from
        // Rami adds a second popup, and the shop still works: 0 coins after the bet plus the 5000
        // bought gives 5000.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        EngineHost.RunFor(3.1f);
        Assert.Equal((1, "1"), (GamesparksManager.Instance.MatchesPlayed, Host.Shown("Matches Played")));
        Assert.Equal("OK Popup", Popups().Single().name);
        Host.RamiChallenges();
        EngineHost.RunFor(2.1f);
        Assert.Equal(2, Popups().Length);
        GamesparksManager.Instance.SetGems(20);
        EngineHost.Click(Field<UnityEngine.UI.Button>(EngineHost.Find<Shop>().Single(), "coins5000_BTN"));
        Assert.Equal("5000", Host.Shown("Coins"));
    }
}
