/*
 * Tracks the tokens overlapping one board square through 2D trigger events and arranges them. When
 * two or more share the square, each is shrunk and slid to a child TokenCorner; when one is left
 * it is slid back to the square's centre at normal size. Entry rearranges after 0.4 seconds and
 * exit after 1 second, and both delayed callbacks read the token count when they fire, not when
 * scheduled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GlobalWayPoint : MonoBehaviour
{
    public bool StarWayPoint;
    List<TokenCorner> tokenCorners = new List<TokenCorner>();

    Rigidbody rigidbody;
    Collider collider;

    List<Token> collidedTokens = new List<Token>();



    private void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
        collider = GetComponent<Collider>();

        // SetTokensHere indexes corners 0 to 3 directly, so the square needs four TokenCorner
        // children once four tokens meet.
        tokenCorners = GetComponentsInChildren<TokenCorner>().ToList();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Token token = other.GetComponent<Token>();
        bool wayBlocked = false;
        // The duplicate check keeps a token that re-triggers from being counted twice; a new token
        // is added even when the way turns out blocked.
        if (!token || collidedTokens.Contains(token)) return;
        collidedTokens.Add(token);
        if (StarWayPoint == false)
        {
            List<Token> tokenOwners = new List<Token>();
            // On a non-star square the loop flags any mix of owners: with A (owner 1) then B
            // (owner 2), the second pass finds A, whose owner differs, and stops; a blocked entry
            // schedules no rearranging.
            foreach (var item in collidedTokens)
            {
                tokenOwners.Add(item);
                if (tokenOwners.Find(o => o.Owner != item.Owner) != null)
                {
                    wayBlocked = true;
                    break;
                }
            }
        }
        if (wayBlocked == false)
            CoroutineHandler.Instance.PlayCoroutineWithTime(() =>
            {
                if (collidedTokens.Count > 1)
                    SetTokensHere();
            }, 0.4f);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        Token token = other.GetComponent<Token>();
        if (!token) return;
        if (collidedTokens.Contains(token))
        {
            SetTokenOut(token);
            CoroutineHandler.Instance.PlayCoroutineWithTime(() =>
            {
                if (collidedTokens.Count > 1)
                    SetTokensHere();
                else if (collidedTokens.Count == 1)
                    RecenterToken(collidedTokens[0]);
            }, 1);
        }
    }
    void SetTokensHere()
    {
        for (int i = 0; i < collidedTokens.Count; i++)
        {
            collidedTokens[i]._TokenState = Token.TokenState.Small;
            // A fifth or later token shares the first corner.
            if (i <= 3)
                StartCoroutine(LerpTokenPosition(collidedTokens[i], tokenCorners[i].transform.position));
            else
                StartCoroutine(LerpTokenPosition(collidedTokens[i], tokenCorners[0].transform.position));
        }
    }
    IEnumerator LerpTokenPosition(Token token, Vector2 targetPosition)
    {
        float duration = 0.75f;
        float startTime = Time.time;
        Vector2 startPosition = token.transform.position;
        int wayPointIndex = token.currentWayPointIndex;

        // Stops once the token has moved on from this square; else it ends on the target.
        while (Time.time <= startTime + duration && token.currentWayPointIndex == wayPointIndex)
        {
            // t runs from 0 toward 1 over 0.75 seconds; the snap after the loop sets the exact
            // target because the last frame may stop short of it.
            float t = (Time.time - startTime) / duration;
            token.transform.position = Vector2.Lerp(startPosition, targetPosition, t);
            yield return null;
        }
        if (token.currentWayPointIndex == wayPointIndex)
            token.transform.position = targetPosition;
    }
    void SetTokenOut(Token token)
    {
        collidedTokens.Remove(token);
        token._TokenState = Token.TokenState.Normal;
    }
    void RecenterToken(Token token)
    {
        StartCoroutine(LerpTokenPosition(token, transform.position));
        token._TokenState = Token.TokenState.Normal;
    }
}
