/*
 * Static helpers shared across scenes. They hold a loading screen created on demand, the world
 * colour and a data reference set elsewhere, and two helpers that toggle NGUI objects and their
 * buttons.
 */
using UnityEngine;

public class LANROREX_StaticUtils : MonoBehaviour
{
    private static LANROREX_Loading scrptLoading;

    public static LANROREX_Datas scrptDatas;

    public static Color colWorld;

    public static bool bFullVersion = true;


    public static LANROREX_Loading GetLoading()
    {
        if (scrptLoading == null)
        {
            // The first call instantiates the prefab from Resources and caches its component, and
            // later calls reuse it. If the object was destroyed, Unity's null comparison makes the
            // next call create a new one.
            scrptLoading = (GameObject.Instantiate(Resources.Load("LANROREX/LANROREX_Loading")) as GameObject).GetComponent<LANROREX_Loading>();
        }

        return scrptLoading;
    }

    public static void SetLoading(LANROREX_Loading _scrptLoading)
    {
        // Lets a loading object that already exists become the cached one, so GetLoading will not
        // instantiate a second.
        scrptLoading = _scrptLoading;
    }

    /// <summary>
    /// Calls NGUI only when the object's own flag or its state in the hierarchy differs from _b.
    /// </summary>
    public static void NGUIActivate(GameObject _go, bool _b)
    {
        if (_go.activeInHierarchy != _b || _go.activeSelf != _b)
        {
            NGUITools.SetActive(_go, _b);
        }
    }

    public static void DeactivateButton(GameObject go)
    {
        // Without includeInactive this only finds buttons on active objects, including go itself.
        // Only the components are disabled, so the buttons stay visible.
        UIButton[] tButtons = go.GetComponentsInChildren<UIButton>();

        foreach (UIButton btn in tButtons)
        {
            btn.enabled = false;
        }
    }

}
