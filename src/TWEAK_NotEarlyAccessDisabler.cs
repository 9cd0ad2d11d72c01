/*
 * On each enable, hides this object through NGUITools unless LANROREX_Datas.Instance reports early
 * access.
 */
using UnityEngine;

public class TWEAK_NotEarlyAccessDisabler : MonoBehaviour
{
    void OnEnable()
    {
        if (!LANROREX_Datas.Instance.bEarlyAccess)
        {
            NGUITools.SetActive(gameObject, false);
        }
    }
}
