using UnityEngine;

public class LANROREX_TextureTest : MonoBehaviour
{
    public Texture[] txt;
    // Use this for initialization
    void Awake()
    {
        // Keeps this object and its textures across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }
}
