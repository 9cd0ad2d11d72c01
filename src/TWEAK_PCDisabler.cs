/*
 * Declares a MonoBehaviour whose only member is a public bIsGui flag.
 */
using UnityEngine;

public class TWEAK_PCDisabler : MonoBehaviour
{
    public bool bIsGui;
}
