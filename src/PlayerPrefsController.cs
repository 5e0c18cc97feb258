/*
 * Wraps PlayerPrefs in static properties so the game reads and writes saved settings, login
 * details, flags and dates under fixed key names. Each property reads and writes exactly one key.
 * For a missing key, the string and int getters return the PlayerPrefs default (empty or zero),
 * the volumes default to 1, and Language falls back to the device language. Bools and dates are
 * converted to ints and strings because PlayerPrefs stores only strings, ints and floats.
 */
using UnityEngine;
using System;

public class PlayerPrefsController : MonoBehaviour
{
    public static string UserName
    {
        get
        {
            return PlayerPrefs.GetString("UserName");
        }
        set
        {
            PlayerPrefs.SetString("UserName", value);
        }
    }

    public static string UserDisplayName
    {
        get
        {
            return PlayerPrefs.GetString("UserDisplayName");
        }
        set
        {
            PlayerPrefs.SetString("UserDisplayName", value);
        }
    }

    public static string Password
    {
        get
        {
            return PlayerPrefs.GetString("Password");
        }
        set
        {
            PlayerPrefs.SetString("Password", value);
        }
    }

    public static string FBAccessToken
    {
        get
        {
            return PlayerPrefs.GetString("FBAccessToken");
        }
        set
        {
            PlayerPrefs.SetString("FBAccessToken", value);
        }
    }
    public static string SavedLoginType
    {
        get
        {
            return PlayerPrefs.GetString("SavedLoginType");
        }
        set
        {
            PlayerPrefs.SetString("SavedLoginType", value);
        }
    }

    public static string Language
    {
        get
        {
            string lang = "";
            // Only an explicitly saved choice is read. Without one, the language is derived from
            // the device on every call and is never saved.
            if (HasKey("Language"))
            {
                lang = PlayerPrefs.GetString("Language");
            }
            else
            {
                SystemLanguage systemLanguage = Application.systemLanguage;
                // Arabic maps to "ar", and every other system language, including Unknown, maps to
                // "en".
                switch (systemLanguage)
                {
                    case SystemLanguage.Arabic:
                        lang = "ar";
                        break;
                    default:
                        lang = "en";
                        break;
                }
            }

            return lang;
        }
        set
        {
            PlayerPrefs.SetString("Language", value);
        }
    }

    public static float MusicVolume
    {
        get
        {
            return PlayerPrefs.GetFloat("MusicVolume", 1f);
        }
        set
        {
            PlayerPrefs.SetFloat("MusicVolume", value);
        }
    }

    public static float SfxVolume
    {
        get
        {
            return PlayerPrefs.GetFloat("SfxVolume", 1f);
        }
        set
        {
            PlayerPrefs.SetFloat("SfxVolume", value);
        }
    }

    public static bool UserReviewedGame
    {
        get
        {
            // A missing key reads as 0, so a new player counts as not having reviewed.
            return Convert.ToBoolean(PlayerPrefs.GetInt("UserReviewedGame", 0));
        }

        set
        {
            // Convert.ToInt16 stores true as 1 and false as 0.
            PlayerPrefs.SetInt("UserReviewedGame", Convert.ToInt16(value));
        }
    }    

    public static DateTime InstallDate
    {
        get
        {
            // The getter parses the text that the setter wrote with ToString, so both use the
            // current culture's date format.
            return DateTime.Parse(PlayerPrefs.GetString("InstallDate"));
        }
        set
        {
            PlayerPrefs.SetString("InstallDate", value.ToString());
        }
    }

    public static DateTime LastShareOnFacebookDate
    {
        get
        {
            return DateTime.Parse(PlayerPrefs.GetString("LastShareOnFacebookDate"));
        }
        set
        {
            PlayerPrefs.SetString("LastShareOnFacebookDate", value.ToString());
        }
    }

    public static int LastSpecialGiftID
    {
        get
        {
            return PlayerPrefs.GetInt("LastSpecialGiftID");
        }
        set
        {
            PlayerPrefs.SetInt("LastSpecialGiftID", value);
        }
    }

    /// <summary>
    /// GameReview uses this to detect a first run before InstallDate has been written.
    /// </summary>
    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void DeleteKey(string key)
    {
        // --- CHECK IF KEY EXISTS BEFORE DELETING IT
        if (PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.DeleteKey(key);
        }
        else
        {            
            // A missing key is not treated as an error; the call only logs and leaves the store
            // unchanged.
            Debug.LogWarning("<-- Key not found -->");
        }
    }

    public static void ClearAllData()
    {
        // This removes every saved key, not just the ones named here, so the review flag, install
        // date and login details are all reset.
        PlayerPrefs.DeleteAll();
    }
}
