/*
 * Sends three custom analytics events through Unity Analytics: match details with the player count
 * and bet, a win with the winner's name and the top prize, and a switch to Arabic with the user
 * name. The first instance to wake is kept across scenes. The values are read from the match
 * objects when each event is sent, so those objects must exist at that moment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Persistent sender of the game's custom analytics events.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // A later copy, such as one built when its scene loads again, removes its own object
            // so that Instance stays the first one.
            Destroy(gameObject);
        }
    }

    public void SendMatchDetails()
    {
        Analytics.CustomEvent("MatchDetails", new Dictionary<string, object>
        {
            { "players", AllPlayers.Instance.Players.Count },
            { "bet", GamesparksManager.Instance.Bet }
        });
    }

    public void SendPlayerWin(string displayName)
    {
        Analytics.CustomEvent("PlayerWin", new Dictionary<string, object>
        {
            { "displayName", displayName },
            { "prize", BetController.Instance.TopPrize }
        });
    }

    public void SendUserSwitchedLanguageToArabic()
    {
        Analytics.CustomEvent("UserSwitchedLanguageToArabic", new Dictionary<string, object>
        {
            { "userName", PlayerPrefsController.UserName }
        });
    }
}
