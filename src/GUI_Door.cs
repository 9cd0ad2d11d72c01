/*
 * Door animation with sounds.
 */
using UnityEngine;
using System.Collections;

public class GUI_Door : MonoBehaviour
{
    public AudioSource asOpen;
    public AudioSource asClothe;
    public Animation aniSolver;
    public AnimationClip acOpen;
    public AnimationClip acOpenOnce;

    /// <summary>
    /// The clip time is reset to 0 so the door replays from the start even if the clip is already
    /// playing. A second sound follows 0.8 seconds later.
    /// </summary>
    public void OpenDoor()
    {
        asOpen.Play();
        aniSolver[acOpen.name].time = 0;
        aniSolver.Play(acOpen.name);
        StartCoroutine(DelayPlaySoundClothe(0.8f));
    }

    IEnumerator DelayPlaySoundClothe(float _fDelay)
    {
        yield return new WaitForSeconds(_fDelay);
        asClothe.Play();
    }

    /// <summary>
    /// Plays the one-time clip from its start with the open sound only.
    /// </summary>
    public void OpenOnce()
    {
        asOpen.Play();
        aniSolver[acOpenOnce.name].time = 0;
        aniSolver.Play(acOpenOnce.name);
    }
}
