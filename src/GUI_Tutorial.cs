/*
 * Holds an inspector reference to a LANROREX_Tutorial component and has no behaviour of its own.
 */
using UnityEngine;

public class GUI_Tutorial : MonoBehaviour
{

    public LANROREX_Tutorial scrptTutorial;
}
