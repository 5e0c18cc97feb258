/*
 * Prompts the player to rate the game once twelve minutes have passed since the stored install
 * time, and stops prompting once they answer. Start records the install time on the first run and
 * starts a coroutine that rechecks every ten seconds. Either popup callback sets the persisted
 * reviewed flag, which ends that loop and makes later Start calls destroy this object.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameReview : MonoBehaviour
{
    // REFERENCES
    private Popup activePopup;

    void Start()
    {
        // DISABLE REVIEW GAME CHECK IF USER REVIEWED GAME
        if (PlayerPrefsController.UserReviewedGame)
        {
            Destroy(gameObject);
            return;
        }
        //IF NEW PLAYER, SAVE FIRST INSTALL DATE
        if (!PlayerPrefsController.HasKey("InstallDate"))
        {
            PlayerPrefsController.InstallDate = DateTime.Now;
        }
        StartCoroutine(CheckTime());
    }

    IEnumerator CheckTime()
    {
        while (!PlayerPrefsController.UserReviewedGame)
        {
            TimeSpan timeDifference = DateTime.Now.Subtract(PlayerPrefsController.InstallDate); 
            // The activePopup check stops a new popup from opening every ten seconds while one is
            // still held.
            if (timeDifference.TotalMinutes >= 12 && activePopup == null)
            {
                // Rate and CancelRate are passed as the popup's two callbacks, and both mark the
                // game as reviewed.
                activePopup = PopupSystem.Instance.ShowPopup(PopupTypes.OkCancel, "", "LikeLudoStars", false, "star", "Sure", false, Rate, CancelRate);
            }
            yield return new WaitForSeconds(10);
        }
    }

    void CancelRate()
    {
        PlayerPrefsController.UserReviewedGame = true;
    }

    void Rate()
    {
        PlayerPrefsController.UserReviewedGame = true;
        // GAME IS PUBLISHED ON GOOGLE PLAYSTORE
       Application.OpenURL("https://play.google.com/store/apps/details?id=com.ixlalor.ludostars");
    }
}
