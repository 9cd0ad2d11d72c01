// Stand-in for NGUI's widgets: UIWidget, UILabel, UISprite, UITexture, UIAtlas with UISpriteData.
// They draw nothing and keep what scripts set.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;

	public Color color { get { return mColor; } set { mColor = value; } }
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	const float fontSize = 16f;

	[SerializeField] string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }

	/// <summary>Estimate: half the font size per character, one font size per line.</summary>
	public Vector2 printedSize
	{
		get
		{
			if (mText.Length == 0) return Vector2.zero;
			string[] lines = mText.Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
			return new Vector2(longest * fontSize * 0.5f, lines.Length * fontSize);
		}
	}
}

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[SerializeField] float mFillAmount = 1f;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	/// <summary>The atlas's sprite of that name, or null when it has none.</summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData s in spriteList)
			if (s != null && s.name == name) return s;
		return null;
	}
}
