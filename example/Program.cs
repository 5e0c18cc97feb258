using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameSparks.Core;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        GameSparksServer.AddAccount("sami", "secret", "Sami");
        GameSparksServer.Presets["VERSION"] = new System.Collections.Generic.Dictionary<string, object> { { "version", "1.0" }, { "minimumVersion", "1.0" }, { "user_message_en", "" } };
        PlayerPrefsController.SavedLoginType = "GS";
        PlayerPrefsController.UserName = "sami";
        PlayerPrefsController.Password = "secret";
        EngineHost.LoadScene("0 - Login");
        EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "1 - Home" && GamesparksManager.Instance && GamesparksManager.Instance.CoinsSet, 10);
        EngineHost.RunFor(1);
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name + " coins " + GamesparksManager.Instance.coins_TXT.text + " gems " + GamesparksManager.Instance.gems_TXT.text + " win% " + GamesparksManager.Instance.winPercentage_TXT.text);
        Console.WriteLine("exceptions " + EngineHost.Exceptions.Count);
    }
}
