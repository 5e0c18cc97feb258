/*
 * Signs the player in with a user name and password or with a Facebook access token, both through
 * GameSparks requests whose replies go to OnSignedIn. At Start the saved login type picks an
 * automatic attempt with the stored credentials or token; any other value waits for the buttons. A
 * successful sign-in stores what the next automatic attempt needs and loads the home scene.
 */
using System.Collections.Generic;
using Facebook.Unity;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Disabled until the splash ends; then signs in with the saved account, or waits for its form.
/// A signed-in player goes on to the home scene.
/// </summary>
public class LoginController : MonoBehaviour
{
    public static LoginController Instance;

    [SerializeField] private InputField userName_INPUT;
    [SerializeField] private InputField password_INPUT;
    [SerializeField] private Button login_BTN;
    [SerializeField] private Button facebookLogin_BTN;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        login_BTN.onClick.AddListener(Login);
        facebookLogin_BTN.onClick.AddListener(LoginWithFacebook);

        // "GS" and "FB" are the values OnSignedIn stores, so the automatic attempt repeats the way
        // the last success used.
        switch (PlayerPrefsController.SavedLoginType)
        {
            case "GS":
                Authenticate(PlayerPrefsController.UserName, PlayerPrefsController.Password);
                break;
            case "FB":
                ConnectFacebook(PlayerPrefsController.FBAccessToken);
                break;
        }
    }

    public void Login()
    {
        Authenticate(userName_INPUT.text, password_INPUT.text);
    }

    public void LoginWithFacebook()
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "email" }, (ILoginResult result) =>
        {
            // An error or a cancel only logs, and no GameSparks request is sent.
            if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
            {
                Debug.Log("Facebook login cancelled");
                return;
            }
            ConnectFacebook(result.AccessToken.TokenString);
        });
    }

    private void Authenticate(string userName, string password)
    {
        new AuthenticationRequest().SetUserName(userName).SetPassword(password).Send((response) =>
        {
            // Credentials are saved only after a successful reply, so a wrong password typed into
            // the form never replaces the stored one.
            if (OnSignedIn(response, "GS"))
            {
                PlayerPrefsController.UserName = userName;
                PlayerPrefsController.Password = password;
            }
        });
    }

    private void ConnectFacebook(string accessToken)
    {
        new FacebookConnectRequest().SetAccessToken(accessToken).Send((response) =>
        {
            if (OnSignedIn(response, "FB"))
            {
                // The stored user name is emptied; the stored password is left as it was.
                PlayerPrefsController.FBAccessToken = accessToken;
                PlayerPrefsController.UserName = "";
            }
        });
    }

    /// <summary>
    /// Saves the login type and display name and loads the home scene; a failure shows an error
    /// popup and stays here.
    /// </summary>
    private bool OnSignedIn(AuthenticationResponse response, string loginType)
    {
        if (response.HasErrors)
        {
            Debug.Log("Login failed " + response.Errors.JSON);
            PopupSystem.Instance.ShowPopup(PopupTypes.Error, "LoginFailed");
            return false;
        }

        // Only the display name comes from the reply. The scene load is asynchronous, so the
        // caller still saves its credentials before the scene changes.
        PlayerPrefsController.SavedLoginType = loginType;
        PlayerPrefsController.UserDisplayName = response.DisplayName;
        SceneManager.LoadSceneAsync("1 - Home");
        return true;
    }
}
