/*
 * Shows or hides a group of skinned and plain mesh renderers together by setting their enabled
 * flags, leaving the GameObjects active. The methods keep no state, so they may be called
 * repeatedly and in any order.
 */
using UnityEngine;

public class TWEAK_MeshDisabler : MonoBehaviour
{
    public SkinnedMeshRenderer[] tSkinnedMeshRenderers;
    public MeshRenderer[] tMeshRenderers;

    /// <summary>
    /// Every entry in both arrays must be assigned, since each one is visited.
    /// </summary>
    public void EnableMesh()
    {
        foreach(SkinnedMeshRenderer smr in tSkinnedMeshRenderers)
        {
            smr.enabled = true;
        }
        foreach (MeshRenderer mr in tMeshRenderers)
        {
            mr.enabled = true;
        }
    }

    public void DisableMesh()
    {
        foreach (SkinnedMeshRenderer smr in tSkinnedMeshRenderers)
        {
            smr.enabled = false;
        }
        foreach (MeshRenderer mr in tMeshRenderers)
        {
            mr.enabled = false;
        }
    }
}
