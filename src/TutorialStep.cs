using UnityEngine;

/// <summary>
/// One tutorial step: what to switch on or off, which towers to sell, and whether to play a sound.
/// </summary>
[System.Serializable]
public class TutorialStep
{
    public float fDelayBeforeStart;

    public int iStep;

    public MonoBehaviour[] tscriptToActivate;
    public MonoBehaviour[] tscriptToDeActivate;
    public GameObject[] tgoToActivate;
    public GameObject[] tgoToDeactivate;
    /// <summary>
    /// NGUI objects are listed apart from plain GameObjects, to be toggled through NGUI activation.
    /// </summary>
    public GameObject[] tgoNGUIToActivate;
    public GameObject[] tgoNGUIToDeactivate;
    public UnitTower[] tTowerToSell;
    public bool bPlaySound;
}
