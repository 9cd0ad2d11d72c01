/*
 * A toggle for the volume stored in PlayerPrefs under sType.
 */
using UnityEngine;

public class GUI_BtnSound : MonoBehaviour
{
    public GameObject goCross;
    public string sType;

    public void OnClick()
    {
        // A missing key reads as 0, so the first click turns the sound on. Music goes back to 1
        // and any other key goes back to 0.45. Turning it off stores 0 and shows the cross.
        if (PlayerPrefs.GetFloat(sType, 0) > 0)
        {
            NGUITools.SetActive(goCross, true);
            PlayerPrefs.SetFloat(sType, 0);
        }
        else
        {
            NGUITools.SetActive(goCross, false);

            if (sType == "music_volume")
            {
                PlayerPrefs.SetFloat(sType, 1);
            }
            else
            {
                PlayerPrefs.SetFloat(sType, 0.45f);
            }
        }

        // Music volume goes to the menu music player, while any other key sets the global
        // AudioListener volume.
        if (sType == "music_volume")
        {
            LANROREX_MenuMusic.instance.SetVolume(PlayerPrefs.GetFloat(sType, 0));
        }
        else
        {
            AudioListener.volume = PlayerPrefs.GetFloat(sType, 0);
        }
        
    }

    /// <summary>
    /// On enable, only "sound_volume" is applied to the listener. Both kinds show the cross
    /// whenever the stored value is 0 or missing.
    /// </summary>
    void OnEnable()
    {
        if (sType == "sound_volume")
        {
            AudioListener.volume = PlayerPrefs.GetFloat(sType, 0);
        }
        
        if (PlayerPrefs.GetFloat(sType, 0) > 0)
        {
            NGUITools.SetActive(goCross, false);
        }
        else
        {
            NGUITools.SetActive(goCross, true);
        }
    }
}
