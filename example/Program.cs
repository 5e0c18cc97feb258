// The start: the host plays the server and the other player through the stand-ins and runs the
// main path from the splash to the end of a friends match, printing what the game does.
using System;
using System.Linq;
using GameSparks.RT;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    const int Opponent = 2;
    /// <summary>
    /// The opponent's dice get their own generator, seeded in Main from seed + 1 and kept apart
    /// from the engine's random state, so one seed replays the same opponent rolls.
    /// </summary>
    static System.Random opponentDice;

    public static void Main(string[] args)
    {
        // The first argument sets the seed, 5 by default, and int.Parse throws on a non-number.
        // With "3" the engine is seeded 3 and the opponent's dice 4.
        int seed = args.Length > 0 ? int.Parse(args[0]) : 5;
        opponentDice = new System.Random(seed + 1);
        UnityEngine.Random.InitState(seed);
        Scenes.Register();
        Host.PresetServer();
        Host.SaveLogin();

        EngineHost.LoadScene("0 - Login");
        Print("Splash playing");
        // Scenes.Login builds the login controller disabled, so waiting for it to be enabled marks
        // the end of the splash.
        EngineHost.RunUntil(() => LoginController.Instance && LoginController.Instance.enabled);
        Print("Splash ended, sign-in enabled, music: " + AudioManager.Instance.musicAudioSource.clip.name);
        Host.RunUntilHome();
        var manager = GamesparksManager.Instance;
        Print("Signed in as " + manager.userDisplayName_TXT.text + " (" + manager.userName_TXT.text + "), coins " + manager.coins_TXT.text + ", gems " + manager.gems_TXT.text
            + ", matches " + manager.matchesPlayed_TXT.text + ", won " + manager.matchesWon_TXT.text + ", " + manager.winPercentage_TXT.text);

        // The bet must be one of Scenes.Bets, since the bet is picked by the button named "Bet
        // 500". A value with no button makes First throw.
        Host.StartFriendsMatch(500);
        Print("Match found with Rami for a bet of " + manager.Bet + "; coins now " + manager.CoinsNumber);
        Host.RunUntilReady();
        Print("Game ready: top prize " + BetController.Instance.TopPrize + ", " + AllPlayers.Instance.GetPlayer(GameManager.Instance.PlayerOnTurnPeerID).DisplayName + " plays first");

        int turn = 0;
        // The post-increment lets at most 2000 turns run (turn 0 to 1999), so a match that never
        // ends still stops.
        while (!GameManager.Instance.GameEnded && turn++ < 2000)
        {
            if (GameManager.Instance.IsLocalPlayerTurn)
            {
                LocalTurn();
            }
            else
            {
                OpponentTurn();
            }
        }

        foreach (var player in AllPlayers.Instance.Players)
        {
            // A waypoint index of -1 is a token at its base, the same test OpponentTurn uses to
            // spot captures.
            Print(player.DisplayName + "'s tokens at " + string.Join(", ", player.Tokens.Select(t => t.currentWayPointIndex)));
        }
        EngineHost.RunUntil(() => Host.LastPopup());
        Print("Match over: \"" + Host.LastPopup().GetComponentsInChildren<UnityEngine.UI.Text>()[1].text + "\"; OK leaves the match");
        EngineHost.Click(Host.LastPopup().ok_BTN);
        EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "1 - Home");
        EngineHost.RunFor(1);
        Print("Home again: coins " + Host.Shown("Coins") + ", gems " + Host.Shown("Gems") + ", matches " + Host.Shown("Matches Played") + ", won " + Host.Shown("Matches Won") + ", " + Host.Shown("Win Percentage"));
        Print(EngineHost.Exceptions.Count == 0 ? "Done" : EngineHost.Exceptions.Count + " script errors");
    }

    static void Print(string line)
    {
        // Game time is right-aligned in seven characters with two decimals, so at 3.1 seconds the
        // prefix reads "[   3.10s]".
        Console.WriteLine(string.Format("[{0,7:0.00}s] {1}", Time.time, line));
    }

    /// <summary>Rolls with the roll button and moves the token furthest along that can move.</summary>
    static void LocalTurn()
    {
        var roll = GameManager.Instance.playerControl_BTNS[0];
        EngineHost.RunUntil(() => roll.interactable || GameManager.Instance.GameEnded);
        if (!EngineHost.Click(roll))
        {
            return;
        }
        // Among the local tokens that are not blocked, the one furthest along is picked. It is
        // null when none can move, which the print and the check below both test.
        var movable = TokenMovement.Instance.LocalPlayerTokens.Where(t => !t.Blocked).OrderByDescending(t => t.currentWayPointIndex).FirstOrDefault();
        Print("Sami rolls " + RollManager.Instance.CurrentRoll + (movable ? ", moves token " + movable.myIndexInPlayerTokens : ", cannot move"));
        if (movable)
        {
            EngineHost.MouseDown(movable.gameObject);
        }
        // Waiting for the roll button again covers a bonus roll; the other two exits cover a
        // passed turn and the match's end.
        EngineHost.RunUntil(() => roll.interactable || !GameManager.Instance.IsLocalPlayerTurn || GameManager.Instance.GameEnded);
    }

    /// <summary>The scripted opponent: rolls, moves its token furthest along, and passes or rolls again.</summary>
    static void OpponentTurn()
    {
        var rt = GameSparksRTUnity.Current;
        var opponent = AllPlayers.Instance.GetPlayer(Opponent);
        // Next excludes its upper bound, so values run from 1 to 6.
        int value = opponentDice.Next(1, 7);
        rt.Deliver(GameOpCodes.CURRENT_ROLL, Opponent, RTData.Get().SetInt(1, value));
        var token = opponent.Tokens.Where(t => TokenMovement.Instance.CanMove(t, value)).OrderByDescending(t => t.currentWayPointIndex).FirstOrDefault();
        bool bonus = value == 6;
        if (token)
        {
            // Counts the local tokens at base before the move. If more are at base after it, the
            // move captured one, e.g. 1 before and 2 after.
            int localAtHome = TokenMovement.Instance.LocalPlayerTokens.Count(t => t.currentWayPointIndex == -1);
            rt.Deliver(GameOpCodes.SEND_TOKEN_DATA, Opponent, RTData.Get().SetInt(1, token.myIndexInPlayerTokens).SetInt(2, value));
            // Gives the token time to walk: stepTime per square plus a 0.1 s margin, so with
            // stepTime 0.2 a roll of 4 waits 0.9 s.
            EngineHost.RunFor(TokenMovement.Instance.stepTime * value + 0.1f);
            bool captured = TokenMovement.Instance.LocalPlayerTokens.Count(t => t.currentWayPointIndex == -1) > localAtHome;
            // A six, a capture or reaching the destination each earn another roll.
            bonus |= captured || token.ReachedDestination;
            Print("Rami rolls " + value + ", moves token " + token.myIndexInPlayerTokens + (captured ? " and captures" : ""));
        }
        else
        {
            Print("Rami rolls " + value + ", cannot move");
        }

        if (opponent.Tokens.All(t => t.ReachedDestination))
        {
            rt.Deliver(GameOpCodes.ALL_TOKENS_REACHED_DESTINATION, Opponent, RTData.Get());
        }
        else
        {
            rt.Deliver(bonus ? GameOpCodes.BONUS_ROLL : GameOpCodes.PLAYER_TURN_CHANGE, Opponent, RTData.Get());
        }
        // One more step lets the client handle the delivered messages before Main's loop tests the
        // turn again.
        EngineHost.Step();
    }
}
