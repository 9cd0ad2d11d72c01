/*
 * Shows a boss announcement: it sets the localized boss name and spawns a copy of the creep's
 * animation body in front of its own camera, placed by the mesh bounds. Hide destroys the copy
 * made by the latest Show.
 */
using UnityEngine;


public class GUI_BossMessage : MonoBehaviour
{
    public Camera cam;
    public UILabel lblTowerName;
    GameObject goCreep;

    public void Show (UnitCreep _creep)
    {
        // A depth of 101 makes this camera render after every camera with a lower depth.
        cam.depth = 101;
        Utility.NGUISetActive(gameObject, true);
        lblTowerName.text = Language.Get(_creep.unitName);
        goCreep = Instantiate(_creep.animationBody) as GameObject;
        goCreep.layer = 5;
        goCreep.transform.parent = cam.transform;

        var scrptSkinnedMshRef = goCreep.GetComponent<TWEAK_SkinnedMshRef>();

        // Bounds come from the mesh held by TWEAK_SkinnedMshRef when that component exists.
        // Otherwise they come from the first SkinnedMeshRenderer on the copy or its children. The
        // mesh object gets layer 5 as well, because the root's layer does not pass down to
        // children.
        Bounds curBounds;
        if (scrptSkinnedMshRef != null)
        {
            curBounds = scrptSkinnedMshRef.sk.bounds;
            scrptSkinnedMshRef.sk.useLightProbes = false;
            scrptSkinnedMshRef.sk.gameObject.layer = 5;
        }
        else
        {
            var skin = goCreep.GetComponentInChildren<SkinnedMeshRenderer>();
            skin.useLightProbes = false;
            skin.gameObject.layer = 5;
            curBounds = skin.bounds;
        }

        // Distance grows with mesh height. With extents.y of 1, the copy sits 2 units along the
        // camera's forward and 0.5 units below that point.
        goCreep.transform.position = cam.transform.position + cam.transform.forward * curBounds.extents.y * 2 - Vector3.up*curBounds.extents.y/2;
        goCreep.transform.Rotate(0, 180, 0);
    }

    public void Hide()
    {
        Destroy(goCreep);
        Utility.NGUISetActive(gameObject, false);
    }
	
}
