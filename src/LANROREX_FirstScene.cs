/*
 * Boot step: on Android, iOS and macOS players sets a 60 fps target with vsync, elsewhere turns
 * vsync off, seeds the menu music volume to 0.5 when unset, then asks the loading screen to open
 * Menu.
 */
using UnityEngine;

public class LANROREX_FirstScene : MonoBehaviour
{
    private void Start()
    {
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Application.targetFrameRate = 60;
            QualitySettings.vSyncCount = 1;
        }
        else
        {
            QualitySettings.vSyncCount = 0;
        }
        string sStart = Language.Get("START");

        if(PlayerPrefs.GetFloat("MusicMenuVolume", -1) == -1)
        {
            PlayerPrefs.SetFloat("MusicMenuVolume", 0.5f);
        }

        LANROREX_Loading.GetInstance().LoadFirstLevel("Menu");

    }
}
