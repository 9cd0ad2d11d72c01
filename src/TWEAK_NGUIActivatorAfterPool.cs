/*
 * After one yield, finds an active object tagged SpawnManager and subscribes to its
 * onPoolingFinish event. When that event fires, the handler unsubscribes and activates this object
 * through Utility.NGUISetActive.
 */
using UnityEngine;
using System.Collections;

public class TWEAK_NGUIActivatorAfterPool : MonoBehaviour
{
    private SpawnManager scrptSpawnManager;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(0);
        GameObject[] tSpawnManagers = GameObject.FindGameObjectsWithTag("SpawnManager");
        // If several tagged objects are active, the last one found is used, and at least one must
        // be active for the subscription below.
        foreach (GameObject go in tSpawnManagers)
        {
            if(go.activeInHierarchy)
              scrptSpawnManager = go.GetComponent<SpawnManager>();
        }

        scrptSpawnManager.onPoolingFinish += ActivateNgui;
    }

    void ActivateNgui()
    {
        // Removing the handler first means this object is activated only once per subscription.
        scrptSpawnManager.onPoolingFinish -= ActivateNgui;
        Utility.NGUISetActive(gameObject, true);
    }
}
