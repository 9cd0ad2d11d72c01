/*
 * Gives callers a way to activate or deactivate one assigned object.
 */
using UnityEngine;

public class TWEAK_GameObjectEnablerer : MonoBehaviour 
{
	public GameObject go;

	public void EnableObject()
	{
		go.SetActive(true);
	}

	public void DisableObject()
	{
		go.SetActive(false);
	}
}
