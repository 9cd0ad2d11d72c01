/*
 * A map button for one saved level. It shows the level's stars or a lock, and passes the level to
 * the map when clicked.
 */
using UnityEngine;

public class GUI_BtnLevel : MonoBehaviour
{
    public GUI_MAP scrptGUIMap;
    [HideInInspector]public UISprite sprtStars;
    public UISprite sprtLock;
    public Collider col;
    SavedLevel curLevel;

    public void Init(SavedLevel lvl)
    {
        curLevel = lvl;
        // Locked levels get their collider disabled so they receive no clicks. Stars are 54 wide
        // each, so a score of 2 gives a width of 108.
        if (lvl.bIsUnlocked)
        {
            col.enabled = true;
            sprtStars.width = lvl.iScore * 54;
            LANROREX_StaticUtils.NGUIActivate(sprtLock.gameObject, false);
        }
        else
        {
            col.enabled = false;
            sprtStars.width = 0;
            LANROREX_StaticUtils.NGUIActivate(sprtLock.gameObject, true);
        }
    }

    void OnClick()
    {
        scrptGUIMap.ShowLevelInfos(curLevel);
    }
}
