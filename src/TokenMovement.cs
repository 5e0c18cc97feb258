/*
 * A local move is announced to the other players with the token's index and the roll. It is then
 * animated by the same Move coroutine that ReceiveTokenData runs for a received move, so every
 * client walks the token the same number of steps. currentWayPointIndex is the shared state: -1
 * means in base, otherwise it indexes the token's path. After the walk, opponents' tokens on that
 * square go back to base.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameSparks.RT;
using UnityEngine;

/// <summary>
/// Moves the tokens along their colour's path, the local player's and the others' alike, and
/// sends captured tokens back to their base.
/// </summary>
public class TokenMovement : MonoBehaviour
{
    public static TokenMovement Instance;
    public float stepTime = 0.2f;

    public Token[] LocalPlayerTokens
    {
        get { return AllPlayers.Instance.LocalPlayer.Tokens; }
    }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Each token gets its colour's path; all start blocked.
    /// </summary>
    public void SetTokens()
    {
        foreach (Player player in AllPlayers.Instance.Players)
        {
            // All tokens of a colour share this array in hierarchy order, so the child order under
            // each path parent is the walking order.
            WayPoint[] path = PathParent(player.PlayerColor).GetComponentsInChildren<WayPoint>();
            foreach (Token token in player.Tokens)
            {
                token.wayPoints = path;
            }
            BlockTokens(player.Tokens);
        }
    }

    private Transform PathParent(PlayerColors color)
    {
        switch (color)
        {
            case PlayerColors.Blue:
                return GameManager.Instance.blueWayPointsParent;
            case PlayerColors.Green:
                return GameManager.Instance.greenWayPointsParent;
            case PlayerColors.Yellow:
                return GameManager.Instance.yellowWayPointsParent;
            // Red and any other value use the red path.
            default:
                return GameManager.Instance.redWayPointsParent;
        }
    }

    public void BlockTokens(IEnumerable<Token> tokens)
    {
        foreach (Token token in tokens)
        {
            token.Blocked = true;
        }
    }

    /// <summary>
    /// A token leaves its base only on a 6 and never moves past home.
    /// </summary>
    public bool CanMove(Token token, int roll)
    {
        // Example: on a 57-point path (last index 56), a token at 52 can move with rolls up to 4,
        // but a 5 would pass home.
        if (token.currentWayPointIndex == -1)
        {
            return roll == 6;
        }
        return token.currentWayPointIndex + roll <= token.wayPoints.Length - 1;
    }

    public void MakeMove(Token token)
    {
        int roll = RollManager.Instance.CurrentRoll;
        using (RTData data = RTData.Get())
        {
            // Receivers look the token up by this index in the sender's Tokens, so token order
            // must match on every client.
            data.SetInt(1, token.myIndexInPlayerTokens);
            data.SetInt(2, roll);
            GamesparksManager.Instance.GameSparksRtUnity.SendData(GameOpCodes.SEND_TOKEN_DATA, GameSparksRT.DeliveryIntent.RELIABLE, data, AllPlayers.Instance.PlayersInMatchPeerIDs);
        }
        StartCoroutine(Move(token, roll, true));
    }

    public void ReceiveTokenData(RTPacket packet)
    {
        Player sender = AllPlayers.Instance.GetPlayer(packet.Sender);
        StartCoroutine(Move(sender.Tokens[packet.Data.GetInt(1).Value], packet.Data.GetInt(2).Value, false));
    }

    /// <summary>
    /// Walks the token step by step; only a local move ends in the token's OnMoveEnded.
    /// </summary>
    private IEnumerator Move(Token token, int roll, bool isLocalMove)
    {
        // From base the roll is ignored and the token lands on the first point. At index 3 with a
        // 4, the target is 7, reached in four steps of stepTime, 0.8 seconds at the default.
        int targetIndex = token.currentWayPointIndex == -1 ? 0 : token.currentWayPointIndex + roll;
        while (token.currentWayPointIndex < targetIndex)
        {
            token.currentWayPointIndex++;
            token.transform.position = token.wayPoints[token.currentWayPointIndex].transform.position;
            yield return new WaitForSeconds(stepTime);
        }

        if (!token.OnUnRemovableIndex)
        {
            CaptureTokensOnSquare(token, isLocalMove);
        }

        if (isLocalMove)
        {
            token.OnMoveEnded();
        }
    }

    private void CaptureTokensOnSquare(Token token, bool isLocalMove)
    {
        // Squares are compared by world position, not index, because each colour walks its own
        // path; Unity's Vector3 == allows a tiny tolerance. Tokens in base are skipped.
        Vector3 square = token.wayPoints[token.currentWayPointIndex].transform.position;
        foreach (Player player in AllPlayers.Instance.Players.Where(p => p != token.Owner))
        {
            foreach (Token other in player.Tokens.Where(t => t.currentWayPointIndex >= 0 && t.wayPoints[t.currentWayPointIndex].transform.position == square))
            {
                other.currentWayPointIndex = -1;
                other.transform.position = other.StartPosition;
                ParticleManager.Instance.PlayParticle(ParticleTypes.TokenEleminated, other.transform.position);
                if (isLocalMove)
                {
                    // Only a local capture grants the bonus roll; several captures still leave
                    // just the one flag set.
                    RollManager.Instance.BonusRoll = true;
                }
            }
        }
    }
}
