using System;
using UnityEngine;

// The start: plays the engine's part at launch. The first scene with LANROREX_FirstScene, the
// loading screen, the "Loading" scene, then the "Menu" scene, printing each scene reached and what
// the main menu shows. It ends with the main menu's Quit; Unity saves the preferences as the
// program quits.
public static class Program
{
    public static int Main()
    {
        Debug.Quiet = true;
        Scenes.RegisterLaunch();
        Console.WriteLine("Preferences: music_volume " + Describe("music_volume") + ", sound_volume " + Describe("sound_volume") + " (from the last run)");
        Application.LoadLevel("First");
        string level = null;
        for (int frame = 0; frame < 30 * 10; frame++)
        {
            Host.Step(Host.FrameTime);
            if (Application.loadedLevelName != level)
            {
                level = Application.loadedLevelName;
                Console.WriteLine("Scene: " + level);
            }
        }
        var menu = UnityEngine.Object.FindObjectOfType<GUI_MainMenu>();
        if (menu == null) { Console.WriteLine("The main menu was not reached."); return 1; }
        Console.WriteLine("Main menu: start window " + (menu.scrptGUIStart.gameObject.activeInHierarchy ? "shown" : "hidden")
            + ", slot window " + (menu.scrptGUISlot.gameObject.activeInHierarchy ? "shown" : "hidden")
            + ", menu music " + (LANROREX_MenuMusic.instance.acMenuMusic.isPlaying ? "playing at volume " + LANROREX_MenuMusic.instance.acMenuMusic.volume : "silent")
            + ", loading screen " + (LANROREX_Loading.instance.goPanel.activeInHierarchy ? "shown" : "hidden"));
        menu.Quit();
        return 0;
    }

    static string Describe(string key)
    {
        float v = PlayerPrefs.GetFloat(key, -1);
        return v == -1 ? "unset" : v.ToString();
    }
}
