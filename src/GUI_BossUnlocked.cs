/*
 * An empty MonoBehaviour: Start and Update have no bodies.
 */
using UnityEngine;

public class GUI_BossUnlocked : MonoBehaviour 
{
	void Start () {
	}

	void Update () {
	
	}
}
