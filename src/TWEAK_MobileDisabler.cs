/*
 * Deactivates its own GameObject whenever it is enabled, through NGUITools.SetActive when bIsGui
 * is set and through SetActive otherwise.
 */
using UnityEngine;

public class TWEAK_MobileDisabler : MonoBehaviour
{
    public bool bIsGui;

    void OnEnable()
    {
        if (bIsGui)
        {
            NGUITools.SetActive(gameObject, false);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

}
