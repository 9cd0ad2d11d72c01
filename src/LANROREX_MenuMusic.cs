/*
 * Plays the menu music at the saved music volume, ignoring the listener volume, and can stop it at
 * once or fade it out. Awake stores the latest instance for static access.
 */
using UnityEngine;
using System.Collections;

public class LANROREX_MenuMusic : MonoBehaviour {

    public static LANROREX_MenuMusic instance;

    public AudioSource acMenuMusic;


    public float fVolume;


    void Awake()
    {
        instance = this;
    }

    public void PlayMusicMenu()
    {
        acMenuMusic.volume = PlayerPrefs.GetFloat("music_volume", 0);
        acMenuMusic.ignoreListenerVolume = true;
        acMenuMusic.Play();
    }

    public void SetVolume(float _fVolume)
    {
        acMenuMusic.volume = _fVolume;
    }

    public void StopMusicMenu()
    {
        acMenuMusic.Stop();
    }

    public void StopMusicMenuFade()
    {
        StartCoroutine(CoRoutineStopMusicFade(acMenuMusic));
    }

    IEnumerator CoRoutineStopMusicFade(AudioSource _ac)
    {
        // Volume falls by one unit per second, so a full-volume track fades in about one second
        // before Stop.
        while(_ac.volume > 0.0f)
        {
            _ac.volume -= Time.deltaTime;
            yield return null;
        }
        _ac.Stop();
    }
}
