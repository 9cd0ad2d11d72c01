/*
 * Plays the assigned clip through NGUITools each time NGUI sends this object a click.
 */
using UnityEngine;

public class AI_ButtonSound : MonoBehaviour {

	// VARIABLES
	public AudioClip	acSound;

	/* ##################################################################################################### */
	// UNITY METHODS

	void OnClick()
	{
		NGUITools.PlaySound(acSound);
	}
}
