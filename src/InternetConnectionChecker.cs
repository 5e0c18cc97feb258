using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Polls reachability every 3 real seconds; after 10 seconds offline the player leaves any running
/// match.
/// </summary>
public class InternetConnectionChecker : MonoBehaviour
{
    public static InternetConnectionChecker Instance;

    private bool noConnection = false;

    private Popup activePopup = null;

    private Coroutine leaveMatchTimer;

    public bool ConnectionAvailabe
    {
        get { return !noConnection; }
    }

    /// <summary>
    /// The first instance survives scene loads and subscribes to them; later copies destroy
    /// themselves.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;

            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    /// <summary>
    /// Popups live on PopupSystem's canvas, which survives scene loads, so the old popup is
    /// destroyed here with its timer; the state resets and a still-missing connection shows a new
    /// popup.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode loadMode)
    {
        if (activePopup)
        {
            Destroy(activePopup.gameObject);
            StopCoroutine(leaveMatchTimer);
        }
        activePopup = null;
        noConnection = false;
    }

    void Start()
    {
        StartCoroutine(CheckInternetConnection());
    }

    IEnumerator CheckInternetConnection()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(3f);

            // The noConnection flag keeps one popup and one timer per outage.
            if (Application.internetReachability == NetworkReachability.NotReachable && !noConnection)
            {
                activePopup = PopupSystem.Instance.ShowPopup(PopupTypes.NoBtns, "", "InternetDisconnect");
                leaveMatchTimer = StartCoroutine(StartLeaveMatchTimer(Time.time));
                noConnection = true;
            }
            else if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                // The flag only clears when a popup exists to close; the outage's timer stops with it.
                if (activePopup)
                {
                    Destroy(activePopup.gameObject);
                    StopCoroutine(leaveMatchTimer);
                    noConnection = false;
                }
            }
        }
    }

    /// <summary>
    /// Scaled time is used, so a paused time scale holds the timer back.
    /// </summary>
    IEnumerator StartLeaveMatchTimer(float startTime)
    {
        while (Time.time < startTime + 10)
        {
            yield return null;
        }

        // The match is left only if still offline and a match is running.
        if (MatchController.Instance && noConnection)
        {
            MatchController.Instance.LeaveMatchOnInternetDisconnected();
        }
    }
}
