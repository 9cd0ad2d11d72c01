/*
 * Inspector-set texture array for the menu map's level thumbnails.
 */
using UnityEngine;

public class LANROREX_MenuMapLevelThumbnails : MonoBehaviour
{
    public Texture[] tTextures;

}
