using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player's turn timer, shown on its seat's slider.
/// </summary>
public class CountDownTimer : MonoBehaviour
{
    public Slider slider;

    private float duration;
    private float timeLeft;
    private bool running;

    public void StartCountDown(float seconds)
    {
        duration = seconds;
        timeLeft = seconds;
        running = true;
    }

    public void StopCountDown()
    {
        running = false;
        slider.value = 0;
    }

    private void Update()
    {
        if (!running)
        {
            return;
        }

        timeLeft -= Time.deltaTime;
        slider.value = timeLeft / duration;
        if (timeLeft <= 0)
        {
            running = false;
            OnTimeOut();
        }
    }

    /// <summary>
    /// Counts a turn not played; the local player's tokens are blocked and its turn passes.
    /// </summary>
    private void OnTimeOut()
    {
        Player player = GetComponent<Player>();
        player.NumberOfTurnsNotPlayed++;
        if (player.IsLocalPlayer)
        {
            TokenMovement.Instance.BlockTokens(TokenMovement.Instance.LocalPlayerTokens);
            GameManager.Instance.ChangeTurn(true);
        }
    }
}
