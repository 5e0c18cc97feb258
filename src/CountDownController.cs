/*
 * Runs the turn timers. Each CountDownTimer sits on a Player's object and is given the slider of
 * that player's seat. Each StartTimer then starts only the timer of the player on turn, with
 * turnTime, and stops the rest; the seat's interactable state follows the same test. The list of
 * timers and each player's seat must be set before SetPlayersSliders is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The turn timers: only the player on turn counts down, its seat lit and the others dimmed.
/// </summary>
public class CountDownController : MonoBehaviour
{
    public static CountDownController Instance;
    public List<CountDownTimer> countDownTimers = new List<CountDownTimer>();
    /// <summary>
    /// The length of each turn in seconds, passed to the timer of the player on turn.
    /// </summary>
    public float turnTime = 15f;

    /// <summary>
    /// One slider per seat.
    /// </summary>
    [SerializeField] private Slider[] sliders;

    private void Awake()
    {
        Instance = this;
    }

    public void SetPlayersSliders()
    {
        foreach (CountDownTimer timer in countDownTimers)
        {
            // The seat index picks the slider; an index past the sliders array throws.
            timer.slider = sliders[PlayerColorManager.Instance.SeatIndex(timer.GetComponent<Player>())];
        }
    }

    public void StartTimer()
    {
        foreach (CountDownTimer timer in countDownTimers)
        {
            Player player = timer.GetComponent<Player>();
            bool onTurn = player.PeerID == GameManager.Instance.PlayerOnTurnPeerID;
            player.PlayerControl.SetInteractable(onTurn);
            if (onTurn)
            {
                timer.StartCountDown(turnTime);
            }
            else
            {
                timer.StopCountDown();
            }
        }
    }

    public void StopAllTimers()
    {
        foreach (CountDownTimer timer in countDownTimers)
        {
            timer.StopCountDown();
        }
    }
}
