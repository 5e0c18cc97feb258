/*
 * Steps the login scene one frame at a time, capped at 500 frames, until LoginController is
 * enabled, recording each change of the splash image's sprite. It then checks that the four frames
 * played in order and that the handover hid the image and started the home music.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SplashTests : EngineTest
{
    [Fact]
    public void SplashPlaysItsFramesThenHandsOverToLogin()
    {
        EngineHost.LoadScene("0 - Login");
        var image = SplashScreen.Instance.GetComponentInChildren<Image>();
        var shown = new List<string>();
        while (!LoginController.Instance.enabled && EngineHost.Frame < 500)
        {
            EngineHost.Step();
            if (image.sprite && (shown.Count == 0 || shown[shown.Count - 1] != image.sprite.name))
            {
                shown.Add(image.sprite.name);
            }
        }

        Assert.Equal(new[] { "0", "1", "2", "3" }, shown);
        Assert.True(LoginController.Instance.enabled);
        Assert.False(image.gameObject.activeSelf);
        Assert.Equal("Home BGM", AudioManager.Instance.musicAudioSource.clip.name);
        Assert.True(AudioManager.Instance.musicAudioSource.isPlaying);
    }
}
