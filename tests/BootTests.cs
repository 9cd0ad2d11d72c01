/*
 * Registers the launch scenes, loads "First" and steps 180 frames, recording each change of loaded
 * level, then checks the game reaches the main menu with its start panel shown, the loading panel
 * hidden, menu music playing and default volume preferences saved.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void LaunchGoesThroughTheLoadingScreenToTheMainMenu()
    {
        Scenes.RegisterLaunch();
        Application.LoadLevel("First");
        var scenes = new List<string>();
        for (int frame = 0; frame < 30 * 6; frame++)
        {
            Host.Step(Host.FrameTime);
            // Adds a name only when it differs from the last one, so each scene appears once per
            // visit however many frames it lasts.
            if (scenes.Count == 0 || scenes[scenes.Count - 1] != Application.loadedLevelName) scenes.Add(Application.loadedLevelName);
        }

        Assert.Equal(new[] { "First", "Loading", "Menu" }, scenes);
        var menu = Object.FindObjectOfType<GUI_MainMenu>();
        Assert.True(menu.scrptGUIStart.gameObject.activeInHierarchy);
        Assert.False(menu.scrptGUISlot.gameObject.activeInHierarchy);
        Assert.False(LANROREX_Loading.instance.goPanel.activeInHierarchy);
        Assert.True(LANROREX_MenuMusic.instance.acMenuMusic.isPlaying);
        Assert.Equal(1f, PlayerPrefs.GetFloat("music_volume", -1));
        Assert.Equal(0.45f, PlayerPrefs.GetFloat("sound_volume", -1));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicMenuVolume", -1));
        Assert.Empty(Host.Errors);
    }
}
