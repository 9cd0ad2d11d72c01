/*
 * Plays shootAudio at trsfCur through AudioManager on every enable except the first one. An object
 * is silent when first enabled and plays on each later enable.
 */
using UnityEngine;
using System.Collections;

public class TWEAK_PlayPooledSound : MonoBehaviour
{
    public AudioClip shootAudio;
    public Transform trsfCur;
    public float fMinDistance;
    private bool bFirstPlay = true;

    void OnEnable()
    {
        if(!bFirstPlay && shootAudio != null)
        {
            StartCoroutine(DelayPlaySound());
        }
        // This is cleared even when no clip is set, so the first enable never plays sound.
        bFirstPlay = false;
    }

    IEnumerator DelayPlaySound()
    {
        // The zero-second wait moves the call out of OnEnable to a later point in the frame loop.
        yield return new WaitForSeconds(0f);
        AudioManager.PlaySound(shootAudio, trsfCur.position, fMinDistance);
    }
}
