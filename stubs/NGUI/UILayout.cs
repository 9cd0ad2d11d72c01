// Stand-in for NGUI's layout components: UIRoot, UIPanel, UIScrollView, UIAnchor. Nothing is laid out.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
}

public class UIPanel : MonoBehaviour { }

public class UIScrollView : MonoBehaviour { }

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
	public void SetRoot(UIRoot root) { }
	public void ScreenSizeChanged() { }
}
