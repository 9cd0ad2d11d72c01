//customized version of Unity's CursorControl
using UnityEngine;

//Attach this script as a parent to the default camera(scene init camera)

[AddComponentMenu("TDTK/UI/CursorManager")]
public class CursorManager : MonoBehaviour {
	
	/// <summary>
	/// Holds the pointer, hostile and friendly cursor textures set in the inspector.
	/// </summary>
	public Texture pointer;
	public Texture hostile;
	public Texture friendly;
	
	private Texture currentTexture;
}
