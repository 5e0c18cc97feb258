/*
 * Shares a fixed invitation text and store link through the Android share sheet. ShareGame always
 * takes the Android path, which starts a coroutine that builds an ACTION_SEND plain-text intent,
 * wraps it in a chooser, and launches it from Unity's current activity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SocialSharing : MonoBehaviour
{
    private string subject = "Come and play this online Ludo game";
    private string body = "https://play.google.com/store/apps/details?id=com.ixlalor.ludostars";

    public void ShareGame()
    {
        ShareAndroid();
    }

    public void ShareAndroid()
    {
        StartCoroutine(ShareAndroidTextCoroutine());
    }

    public void ShareIOS()
    {

    }

    IEnumerator ShareAndroidTextCoroutine()
    {
        // The intent is built and launched only after the current frame has finished.
        yield return new WaitForEndOfFrame();

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        // The text extra carries the subject, a blank line, then the link, so a target that shows
        // only the text still gets both.
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), subject + "\n\n" + body);

        //Get Current activity of app
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        // Invoke activity
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Ludo Stars With Friends!");
        // The chooser lets the user pick the receiving app, and its title is the string passed to
        // createChooser.
        currentActivity.Call("startActivity", chooser);
    }
}
