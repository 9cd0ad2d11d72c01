/*
 * The fast-build button. Press and release are passed to UINGUI.OnFastBuild. The tutorial reads
 * bIsClicked, and SetIsClicked keeps the vignette, the add-point marker and the background colour
 * in step with it.
 */
using UnityEngine;

public class GUI_FastBuildButton : MonoBehaviour
{
    public UINGUI scrptNGUI;
    public GameObject goAddPoint;
    public UISprite sprtBg;
    public UIButton btn;
    public Color colBg;
    public Color colBaril;
    public bool bIsClicked;
    public GameObject goCameraVignet;

    public void OnBtnPress()
    {
        scrptNGUI.OnFastBuild(true);
    }

    public void OnBtnRelease()
    {
        scrptNGUI.OnFastBuild(true);
    }

    /// <summary>
    /// Visuals change only when goAddPoint's active state differs from the request. Repeated calls
    /// with the same value only set the flag.
    /// </summary>
    public void SetIsClicked(bool _b)
    {
        bIsClicked = _b;

        if (_b)
        {
            if (!goAddPoint.activeInHierarchy)
            {
                NGUITools.SetActive(goCameraVignet, true);
                NGUITools.SetActive(goAddPoint, true);
                sprtBg.color = colBg;
            }
        }
        else
        {
            if (goAddPoint.activeInHierarchy)
            {
                NGUITools.SetActive(goCameraVignet, false);
                NGUITools.SetActive(goAddPoint, false);
                sprtBg.color = Color.white;
            }
        }
    }
}
