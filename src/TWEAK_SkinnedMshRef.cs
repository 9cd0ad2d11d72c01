/*
 * Holds an inspector reference to a SkinnedMeshRenderer and has no behaviour.
 */
using UnityEngine;

public class TWEAK_SkinnedMshRef : MonoBehaviour
{
    public SkinnedMeshRenderer sk;


}
