using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.RT;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset engine with the example's scenes registered, and fails if a
/// script threw on the way.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        EngineHost.Reset();
        Scenes.Register();
    }

    public void Dispose()
    {
        Assert.Empty(EngineHost.Exceptions);
    }

    protected static void AtHome()
    {
        Host.PresetServer();
        SignIn();
    }

    /// <summary>Signs in with the saved account "sami" and runs until the home screen has its data.</summary>
    protected static void SignIn()
    {
        Host.SaveLogin();
        EngineHost.LoadScene("0 - Login");
        Host.RunUntilHome();
    }

    /// <summary>A friends match against Rami (peer 2) for 500 coins, ready for its first turn.</summary>
    protected static void InMatch(bool localFirst = true)
    {
        AtHome();
        Host.StartFriendsMatch(500, localFirst);
        Host.RunUntilReady();
    }

    /// <summary>The server offers a special gift of 200 coins on each visit home.</summary>
    protected static void OfferGift(bool alreadyTaken = false)
    {
        GameSparks.Core.GameSparksServer.Presets["SPECIAL_GIFT"] = new Dictionary<string, object> { { "gift_id", 3 }, { "giftType", "Coins" }, { "amount", 200 }, { "already_taken", alreadyTaken }, { "available_now", true } };
    }

    /// <summary>Clicks the newest shown button of that name; it must take the click.</summary>
    protected static void Press(string button)
    {
        Assert.True(EngineHost.Click(EngineHost.Find<Button>().Last(b => b.name == button && b.gameObject.activeInHierarchy)));
    }

    protected static T Field<T>(object target, string name)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (field != null) return (T)field.GetValue(target);
        }
        throw new MissingFieldException(name);
    }

    protected static string TextOf(Component popup, string child = "Text")
    {
        return popup.GetComponentsInChildren<Text>().First(t => t.name == child).text;
    }

    protected static Popup[] Popups()
    {
        return PopupSystem.Instance.mainUICanvas.GetComponentsInChildren<Popup>();
    }

    protected static GameSparksRTUnity Rt { get { return GameSparksRTUnity.Current; } }

    protected static IEnumerable<RTData> Sent(int opCode)
    {
        return Rt.Sent.Where(s => s.OpCode == opCode).Select(s => s.Data);
    }

    protected static void Deliver(int opCode, params int[] values)
    {
        var data = RTData.Get();
        for (int i = 0; i < values.Length; i++)
        {
            data.SetInt((uint)i + 1, values[i]);
        }
        Rt.Deliver(opCode, 2, data);
    }

    protected static List<(string Key, Dictionary<string, object> Attributes)> Events(string key)
    {
        return GameSparks.Core.GameSparksServer.Events.Where(e => e.Key == key).ToList();
    }
}
