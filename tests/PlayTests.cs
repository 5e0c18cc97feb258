/*
 * Plays turns of a two or three player match through the roll button, token clicks and delivered
 * real-time packets. It checks token positions, blocking, turn passing, timers, and who wins or
 * leaves. Place moves a token by hand, and Roll forces a die value by seeding Random. Deliver
 * fakes a packet from peer 2 whose ints fill keys 1, 2 and so on. The RunFor durations show how
 * long each animation, timer or grace period lasts.
 */
using System.Linq;
using GameSparks.RT;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayTests : EngineTest
{
    static Player Local { get { return AllPlayers.Instance.LocalPlayer; } }
    static Player Rami { get { return AllPlayers.Instance.GetPlayer(2); } }
    static UnityEngine.UI.Button RollButton { get { return GameManager.Instance.playerControl_BTNS.Single(); } }

    /// <summary>
    /// Passes when the Manhattan distance between the two points is at most 0.02.
    /// </summary>
    static void Near(Vector2 expected, Vector2 actual)
    {
        Assert.InRange(System.Math.Abs(expected.x - actual.x) + System.Math.Abs(expected.y - actual.y), 0f, 0.02f);
    }

    /// <summary>
    /// Sets the index and position directly, so no move, capture or corner logic runs. The index
    /// must lie within the token's waypoints, 0 to 56.
    /// </summary>
    static void Place(Token token, int index)
    {
        token.currentWayPointIndex = index;
        token.transform.position = token.wayPoints[index].transform.position;
    }

    /// <summary>Clicks the roll button with the engine's Random set so that it rolls the value.</summary>
    static void Roll(int value)
    {
        // Takes the smallest seed below 1000 whose first Next(1, 7) draw equals value; First
        // throws if no seed does.
        UnityEngine.Random.InitState(Enumerable.Range(0, 1000).First(s => new System.Random(s).Next(1, 7) == value));
        Assert.True(EngineHost.Click(RollButton));
    }

    [Fact]
    public void RollUnblocksOnlyTokensThatCanMove()
    {
        InMatch();
        // Token 0 at 54 can move only on a 1 or 2, since 54 + 2 = 56 is the last waypoint. Token 1
        // at 10 moves on any roll, and tokens 2 and 3 at base need a 6. For a roll of 4, blocked
        // reads true, false, true, true.
        Place(Local.Tokens[0], 54);
        Place(Local.Tokens[1], 10);
        EngineHost.Click(RollButton);
        int roll = RollManager.Instance.CurrentRoll;
        // Dice sprites are zero-based, so a roll of 4 shows Dice 3.
        Assert.Equal("Dice " + (roll - 1), RollManager.Instance.dice_IMG.sprite.name);
        Assert.Equal(roll, Sent(GameOpCodes.CURRENT_ROLL).Single().GetInt(1));
        Assert.False(RollButton.interactable);
        Assert.Equal(new[] { roll > 2, false, roll != 6, roll != 6 }, Local.Tokens.Select(t => t.Blocked));
    }

    [Fact]
    public void NoMovableTokenPassesTheTurn()
    {
        InMatch();
        // With all tokens at base, a 5 leaves nothing to move, so one turn change is sent and
        // every token stays blocked.
        Roll(5);
        Assert.Single(Sent(GameOpCodes.PLAYER_TURN_CHANGE));
        Assert.False(GameManager.Instance.IsLocalPlayerTurn);
        Assert.All(Local.Tokens, t => Assert.True(t.Blocked));
    }

    [Fact]
    public void SixBringsATokenOutAndRollsAgain()
    {
        InMatch();
        Roll(6);
        // Clicking a token blocks every token while it moves. After 0.3 s it stands on waypoint 0,
        // and SEND_TOKEN_DATA carries token 2 and roll 6.
        EngineHost.MouseDown(Local.Tokens[2].gameObject);
        Assert.All(Local.Tokens, t => Assert.True(t.Blocked));
        EngineHost.RunFor(0.3f);
        Assert.Equal(0, Local.Tokens[2].currentWayPointIndex);
        Assert.Equal(Local.Tokens[2].wayPoints[0].transform.position, Local.Tokens[2].transform.position);
        Assert.Equal(new[] { 2, 6 }, new[] { Sent(GameOpCodes.SEND_TOKEN_DATA).Single().GetInt(1).Value, Sent(GameOpCodes.SEND_TOKEN_DATA).Single().GetInt(2).Value });
        Assert.Single(Sent(GameOpCodes.BONUS_ROLL));
        Assert.True(RollButton.interactable && GameManager.Instance.IsLocalPlayerTurn);
    }

    [Fact]
    public void LandingOnTheOpponentSendsItHomeAndRollsAgain()
    {
        InMatch();
        // The local index 1 + 3 = 4 and Rami's index 43 are the same square. The move sends Rami's
        // token back to index -1 and its start position, spawns one Token Eleminated object and
        // earns a bonus roll.
        Place(Local.Tokens[1], 1);
        Place(Rami.Tokens[0], 43);
        var ramiStart = Rami.Tokens[0].StartPosition;
        EngineHost.RunFor(0.5f);
        Roll(3);
        EngineHost.MouseDown(Local.Tokens[1].gameObject);
        EngineHost.RunFor(0.7f);

        Assert.Equal(4, Local.Tokens[1].currentWayPointIndex);
        Assert.Equal(-1, Rami.Tokens[0].currentWayPointIndex);
        Assert.Equal(ramiStart, (Vector2)Rami.Tokens[0].transform.position);
        Assert.Single(EngineHost.Find<Transform>(), t => t.name == "Token Eleminated");
        Assert.Single(Sent(GameOpCodes.BONUS_ROLL));
        Assert.True(RollButton.interactable);
    }

    [Fact]
    public void OpponentPacketsPlayOnItsSeatAndTheBoard()
    {
        InMatch(false);
        // Rami's missed turn count resets to 0 as soon as his roll arrives, and that roll of 2
        // shows Dice 1 on his seat.
        Rami.NumberOfTurnsNotPlayed = 3;
        Place(Rami.Tokens[1], 2);
        Place(Local.Tokens[0], 43);
        EngineHost.RunFor(0.5f);
        Deliver(GameOpCodes.CURRENT_ROLL, 2);
        Assert.Equal(("Dice 1", 0), (Rami.PlayerControl.dice.sprite.name, Rami.NumberOfTurnsNotPlayed));
        // Token data 1, 2 moves Rami's token 1 from 2 to 4, which captures the local token placed
        // at 43.
        Deliver(GameOpCodes.SEND_TOKEN_DATA, 1, 2);
        EngineHost.RunFor(0.5f);
        Assert.Equal((4, -1), (Rami.Tokens[1].currentWayPointIndex, Local.Tokens[0].currentWayPointIndex));
        Assert.Equal(Local.Tokens[0].StartPosition, (Vector2)Local.Tokens[0].transform.position);

        EngineHost.RunFor(5);
        // A bonus roll after five seconds restarts Rami's countdown, so his slider is back near
        // full.
        Deliver(GameOpCodes.BONUS_ROLL);
        EngineHost.Step();
        Assert.InRange(Rami.CountDownTimerComponent.slider.value, 0.99f, 1f);

        // The emoji key oops shows as the text Oops! on Rami's seat.
        Rt.Deliver(GameOpCodes.SEND_EMOJI, 2, RTData.Get().SetString(1, "oops"));
        Assert.Equal("Oops!", Rami.PlayerControl.GetComponentsInChildren<UnityEngine.UI.Text>().Single(t => t.name == "Text").text);
        Deliver(GameOpCodes.PLAYER_TURN_CHANGE);
        Assert.True(GameManager.Instance.IsLocalPlayerTurn && RollButton.interactable);
    }

    [Fact]
    public void TokensSharingASquareStandInItsCorners()
    {
        InMatch();
        var square = EngineHost.Find<GlobalWayPoint>().Single(w => w.name == "Square 20");
        // After 1.3 s, two tokens on square 20 stand on the square's two TokenCorner children and
        // switch to the IdleSmall trigger.
        Place(Local.Tokens[0], 20);
        Place(Local.Tokens[1], 20);
        EngineHost.RunFor(1.3f);
        var corners = square.GetComponentsInChildren<TokenCorner>();
        Near(corners[0].transform.position, Local.Tokens[0].transform.position);
        Near(corners[1].transform.position, Local.Tokens[1].transform.position);
        Assert.Equal("IdleSmall", Local.Tokens[0].animator.lastTrigger);

        Place(Local.Tokens[2], 20);
        EngineHost.RunFor(0.6f);
        // A third token that joins the square and then leaves it ends on its own waypoint 40.
        Place(Local.Tokens[2], 40);
        EngineHost.RunFor(1.2f);
        Near(Local.Tokens[2].wayPoints[40].transform.position, Local.Tokens[2].transform.position);

        // When token 1 leaves, token 0 returns to the square's centre and triggers Idle.
        Place(Local.Tokens[1], 30);
        EngineHost.RunFor(1.9f);
        Near(square.transform.position, Local.Tokens[0].transform.position);
        Assert.Equal("Idle", Local.Tokens[0].animator.lastTrigger);
    }

    [Fact]
    public void OnlyThePlayerOnTurnCountsDownAndATimeoutPassesTheTurn()
    {
        InMatch();
        // Only the player on turn counts down. After 1 s Rami's slider is 0 and his seat uses the
        // disabled colour, while the local seat stays white.
        EngineHost.RunFor(1);
        var disabled = Field<Color>(Rami.PlayerControl, "disabledColor");
        Assert.Equal(0f, Rami.CountDownTimerComponent.slider.value);
        Assert.Equal(disabled, Field<UnityEngine.UI.Image[]>(Rami.PlayerControl, "targetGraphics")[0].color);
        Assert.Equal(Color.white, Field<UnityEngine.UI.Image[]>(Local.PlayerControl, "targetGraphics")[0].color);

        // At 15 s in all, the local turn times out: one missed turn and one turn change, and a
        // second later the local seat shows the disabled colour.
        EngineHost.RunFor(14);
        Assert.Equal(1, Local.NumberOfTurnsNotPlayed);
        Assert.Single(Sent(GameOpCodes.PLAYER_TURN_CHANGE));
        Assert.False(GameManager.Instance.IsLocalPlayerTurn);
        EngineHost.RunFor(1);
        Assert.Equal(disabled, Field<UnityEngine.UI.Image[]>(Local.PlayerControl, "targetGraphics")[0].color);
    }

    [Fact]
    public void FifthMissedTurnMakesTheLocalPlayerLeave()
    {
        InMatch();
        // Four missed turns plus this timeout make five, so the local player leaves and the home
        // scene loads.
        Local.NumberOfTurnsNotPlayed = 4;
        EngineHost.RunFor(15.1f);
        Assert.Single(Sent(GameOpCodes.PLAYER_LEAVE_MATCH));
        Assert.Equal("1 - Home", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FourTokensHomeWinTheTopPrize()
    {
        InMatch();
        // Three tokens are placed on the last waypoint, 56, and reported home by hand. The fourth,
        // at 52, rolls 4 to reach 52 + 4 = 56.
        for (int i = 0; i < 3; i++)
        {
            Place(Local.Tokens[i], 56);
            Local.LocalPlayerComponent.OnTokenReachedDestination(Local.Tokens[i]);
        }
        Place(Local.Tokens[3], 52);
        Roll(4);
        EngineHost.MouseDown(Local.Tokens[3].gameObject);
        EngineHost.RunFor(2.2f);
        Assert.True(GameManager.Instance.GameEnded);
        Assert.Single(Sent(GameOpCodes.ALL_TOKENS_REACHED_DESTINATION));
        Assert.Single(EngineHost.Find<Transform>(), t => t.name == "Win");
        Assert.Contains(UnityEngine.Analytics.Analytics.Events, e => e.Name == "PlayerWin");

        EngineHost.RunUntil(() => Popups().Any());
        Assert.Equal("You Win!", TextOf(Popups().Single()));
        EngineHost.Click(Popups().Single().ok_BTN);
        Host.RunUntilHome();
        // Winning pays the top prize: 0 coins after the bet plus 1000, with one match played and
        // one won.
        Assert.Equal(("1000", "1", "1"), (Host.Shown("Coins"), Host.Shown("Matches Played"), Host.Shown("Matches Won")));
    }

    [Fact]
    public void OpponentsWinEndsTheMatchEvenJustBeforeTheLocalWin()
    {
        InMatch();
        // Every local token is reported home by hand, yet Rami's delivered all-home packet still
        // ends the match as his win. That leaves 0 coins and no win counted.
        foreach (var token in Local.Tokens)
        {
            Local.LocalPlayerComponent.OnTokenReachedDestination(token);
        }
        Deliver(GameOpCodes.ALL_TOKENS_REACHED_DESTINATION);
        Assert.Equal("Rami Wins", TextOf(Popups().Single()));
        EngineHost.Click(Popups().Single().ok_BTN);
        Host.RunUntilHome();
        EngineHost.RunFor(1.2f);
        Assert.Equal(("0", "1", "0"), (Host.Shown("Coins"), Host.Shown("Matches Played"), Host.Shown("Matches Won")));
    }

    [Fact]
    public void PlayerWhoComesBackStaysAndOneWhoLeavesIsRemoved()
    {
        InMatch(false);
        // Rami drops for 2 s, reconnects and reports a pause. Five seconds later his connected and
        // request packets arrive; the local side answers him alone, and he is kept for the next 25
        // s.
        Rt.DropPeer(2);
        EngineHost.RunFor(2);
        Rt.ConnectPeer(2);
        EngineHost.Step();
        Deliver(GameOpCodes.APPLICATION_PAUSED, 1);
        EngineHost.RunFor(5);
        Deliver(GameOpCodes.SEND_IM_CONNECTED);
        Deliver(GameOpCodes.SEND_REQUEST_TO_CONNECTED_PLAYERS);
        Assert.Equal(new[] { 2 }, Rt.Sent.Single(s => s.OpCode == GameOpCodes.SEND_IM_CONNECTED).Targets);
        EngineHost.RunFor(25);
        Assert.Equal(2, AllPlayers.Instance.Players.Count);

        // Rami's leave packet removes him within 3.1 s. His player object is destroyed, no server
        // players remain, and the match ends with the turn on the local player.
        Deliver(GameOpCodes.PLAYER_LEAVE_MATCH);
        EngineHost.RunFor(3.1f);
        Assert.Equal("Rami Left", TextOf(Popups().Single()));
        Assert.False(Rami);
        Assert.Empty(AllPlayers.Instance.ServerPlayers);
        Assert.True(GameManager.Instance.IsLocalPlayerTurn && GameManager.Instance.GameEnded);
    }

    [Fact]
    public void PauseIsToldAndOnReturnOnlyThoseWhoAnswerStay()
    {
        AtHome();
        // With three players, pausing and resuming send 1 then 0. Every sent packet with an opcode
        // from SEND_REQUEST_TO_CONNECTED_PLAYERS upward goes to peers 2 and 3.
        Host.StartFriendsMatch(500, true, 3);
        Host.RunUntilReady();
        EngineHost.Pause(true);
        EngineHost.Pause(false);
        Assert.Equal(new[] { 1, 0 }, Sent(GameOpCodes.APPLICATION_PAUSED).Select(d => d.GetInt(1).Value));
        Assert.All(Rt.Sent.Where(s => s.OpCode >= GameOpCodes.SEND_REQUEST_TO_CONNECTED_PLAYERS), s => Assert.Equal(new[] { 2, 3 }, s.Targets));
        Assert.Single(Sent(GameOpCodes.SEND_REQUEST_TO_CONNECTED_PLAYERS));

        // Only peer 2 answers, so 6.1 s later peer 3, Nadia, is removed and peers 1 and 2 stay.
        Deliver(GameOpCodes.SEND_IM_CONNECTED);
        EngineHost.RunFor(6.1f);
        Assert.Equal("Nadia Left", TextOf(Popups().Single()));
        Assert.Equal(new[] { 1, 2 }, AllPlayers.Instance.Players.Select(p => p.PeerID));
    }

    [Fact]
    public void RemotePlayersFifthMissedTurnDropsIt()
    {
        InMatch(false);
        var rami = Rami;
        // After a remote player's fifth missed turn, it is still present at 15 s and gone by 20.1
        // s, which ends the game.
        rami.NumberOfTurnsNotPlayed = 4;
        EngineHost.RunFor(15);
        Assert.Equal(2, AllPlayers.Instance.Players.Count);
        EngineHost.RunFor(5.1f);
        Assert.DoesNotContain(rami, AllPlayers.Instance.Players);
        Assert.True(GameManager.Instance.GameEnded);
    }

    [Fact]
    public void EmojisShowOnTheSendersSeatAndDiceGetsOneButton()
    {
        InMatch();
        // Choosing laugh shows it on the local seat, sends it as SEND_EMOJI and closes the emoji
        // panel within 0.3 s.
        Press("Open Emoji");
        Press("laugh");
        var bubble = Local.PlayerControl.GetComponentsInChildren<UnityEngine.UI.Image>().Single(i => i.name == "Image");
        Assert.Equal("laugh", bubble.sprite.name);
        Assert.Equal("laugh", Sent(GameOpCodes.SEND_EMOJI).Single().GetString(1));
        EngineHost.RunFor(0.3f);
        Assert.DoesNotContain(EngineHost.Find<Transform>(), t => t.name == "Emoji Panel" && t.gameObject.activeSelf);

        // Calling SetDice again still leaves one button on the dice and one roll button overall.
        Local.PlayerControl.SetDice(true);
        Assert.Single(Local.PlayerControl.dice.transform.parent.GetComponents<UnityEngine.UI.Button>());
        Assert.Single(GameManager.Instance.playerControl_BTNS);
    }
}
