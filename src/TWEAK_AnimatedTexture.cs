/*
 * Cycles the material's main texture through the frames at fps per second. The first frame shows
 * at once, and playback wraps to the start after the last frame.
 */
using UnityEngine;

public class TWEAK_AnimatedTexture : MonoBehaviour 
{
	public float fps;
	public Texture2D[] frames;
	private int frameIndex;
	
	private Projector projector;
	private Material mat;
	
	void Start () 
	{
		mat = renderer.material;
		NextFrame ();
		InvokeRepeating( "NextFrame", 1/fps, 1/fps);
	}
	
	void NextFrame()
	{
		mat.SetTexture("_MainTex", frames[frameIndex]);
		frameIndex = (frameIndex + 1) % frames.Length;
	}
}
