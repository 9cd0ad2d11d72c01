/*
 * A purchase prompt that either hides itself or opens the full-version address from LANROREX_Datas
 * and then hides.
 */
using UnityEngine;

public class GUI_BuyFullversion : MonoBehaviour
{
	
	public void Skip ()
	{
		NGUITools.SetActive (gameObject, false);
	}

	public void Buy ()
	{
		Application.OpenURL (LANROREX_Datas.Instance.GetFullVersionUrl ());
		NGUITools.SetActive (gameObject, false);
	}
}
