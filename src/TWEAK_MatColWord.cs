/*
 * At start, sets the assigned material's color to LANROREX_StaticUtils.colWorld if it is not
 * already that color.
 */
using UnityEngine;

public class TWEAK_MatColWord : MonoBehaviour
{
    public Material mat;

    void Start()
    {
        if (mat.color != LANROREX_StaticUtils.colWorld)
        {
            mat.color = LANROREX_StaticUtils.colWorld;
        }
    }
}
