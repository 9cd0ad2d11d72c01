/*
 * Turns a tower placed in the scene into a built tower, unless a saved state is to be loaded, in
 * which case Awake destroys the object. Start then initialises the UnitTower with
 * BuildManager.PrePlaceTower's result and enables its unitName through LANROREX_SavedVariables.
 */
using UnityEngine;

public class TWEAK_PreplaceTower : MonoBehaviour
{
    private UnitTower scrptTower;

    private bool bGonnaBeDestroy;

    void Awake()
    {
        if (LANROREX_GameStateRecorder.HasToLoadSavedState())
        {
            Destroy(gameObject);
            // Destroy is deferred, so this flag stops Start from initialising a tower that is
            // about to be removed.
            bGonnaBeDestroy = true;
        }
        else
        {
            bGonnaBeDestroy = false;
        }
    }

	void Start ()
    {
        if (!bGonnaBeDestroy)
        {
            scrptTower = GetComponent<UnitTower>();
            scrptTower.InitTower(BuildManager.PrePlaceTower(scrptTower), false);

            LANROREX_SavedVariables.EnableTowerCurPlayer(scrptTower.unitName);
        }
	}
}
