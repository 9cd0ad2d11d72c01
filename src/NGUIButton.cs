using UnityEngine;

/// <summary>
/// Wrapper for an NGUI button that can be cloned: the root's UIButton, the child sprites named
/// "Icon", "Icon2" and "Background" and the child label named "Label" (inactive children
/// included), all filled by Init.
/// </summary>
[System.Serializable]
public class NGUIButton : NGUIItem
{
	[HideInInspector]
	public UISprite spriteIcon = null;
	[HideInInspector]
	public UISprite spriteIcon2 = null;
	[HideInInspector]
	public UISprite spriteBG = null;
	[HideInInspector]
	public UILabel label = null;
	[HideInInspector]
	public UIButton uiButton = null;

	public NGUIButton()
	{
	}

	public NGUIButton(GameObject obj)
	{
		Utility.NGUISetActive(obj, true);
		rootObj = obj;
		Init();
	}

	public void Init()
	{
		rootT = rootObj.transform;
		uiButton = rootObj.GetComponent<UIButton>();
		foreach (UISprite sprite in rootObj.GetComponentsInChildren<UISprite>(true))
		{
			if (sprite.gameObject.name == "Icon")
				spriteIcon = sprite;
			else if (sprite.gameObject.name == "Icon2")
				spriteIcon2 = sprite;
			else if (sprite.gameObject.name == "Background")
				spriteBG = sprite;
		}
		foreach (UILabel lbl in rootObj.GetComponentsInChildren<UILabel>(true))
		{
			if (lbl.gameObject.name == "Label")
				label = lbl;
		}
	}

	public NGUIButton CloneItem(string name, Vector3 posOffset)
	{
		GameObject clone = (GameObject)GameObject.Instantiate(this.rootObj);
		clone.name = name;

		NGUIButton cloneItem = new NGUIButton(clone) { rootT = { parent = this.rootT.parent, localPosition = this.rootT.localPosition + posOffset, localScale = this.rootT.localScale } };

		return cloneItem;
	}

	public void Show(bool show)
	{
		Utility.NGUISetActive(rootObj, show);
	}
}
