// Stand-in for the Unity engine's components that keep state for scripts: camera, animation,
// audio, renderers and materials, particles, legacy GUI. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public int cullingMask { get; set; } = -1;
        /// <summary>
        /// Read-only here and worked out from the screen size and the viewport rect, whereas Unity
        /// lets scripts set the camera's aspect as well.
        /// </summary>
        public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault(g => g.camera != null && g.camera.enabled);
                return go != null ? go.camera : null;
            }
        }

        float HalfHeight(float z) { return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeight(l.z), hw = hh * aspect;
            float nx = hh == 0 ? 0 : l.x / hw, ny = hh == 0 ? 0 : l.y / hh;
            return new Vector3((rect.x + (nx + 1) / 2 * rect.width) * Screen.width, (rect.y + (ny + 1) / 2 * rect.height) * Screen.height, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float nx = (position.x / Screen.width - rect.x) / rect.width * 2 - 1, ny = (position.y / Screen.height - rect.y) / rect.height * 2 - 1;
            float hh = HalfHeight(position.z);
            return transform.position + transform.rotation * new Vector3(nx * hh * aspect, ny * hh, position.z);
        }
        internal bool Sees(Vector3 p)
        {
            Vector3 s = WorldToScreenPoint(p);
            return s.z >= nearClipPlane && s.z <= farClipPlane && s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                Vector3 o = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
                return new Ray(o, transform.forward);
            }
            Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, 1));
            return new Ray(transform.position, p - transform.position);
        }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers, BasedOnClipBounds, BasedOnUserBounds }

    [Serializable]
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent e) { events.Add(e); }
    }

    public sealed class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float time { get; set; }
        public float speed { get; set; } = 1;
        public bool enabled { get; set; }
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip.length; } }
        public float normalizedTime { get { return clip.length > 0 ? time / clip.length : 0; } set { time = value * clip.length; } }
    }

    /// <summary>Plays its clips for their length and sends the events a clip carries to the object.</summary>
    public sealed class Animation : Behaviour
    {
        public AnimationClip clip;
        public List<AnimationClip> clips = new List<AnimationClip>();
        public bool playAutomatically = true;
        public WrapMode wrapMode { get; set; }
        public AnimationCullingType cullingType { get; set; }
        [NonSerialized] Dictionary<string, AnimationState> states;
        [NonSerialized] readonly Queue<string> queued = new Queue<string>();
        [NonSerialized] bool autoPlayed;

        Dictionary<string, AnimationState> States
        {
            get
            {
                if (states == null)
                {
                    states = new Dictionary<string, AnimationState>();
                    foreach (AnimationClip c in clips.Concat(clip != null ? new[] { clip } : new AnimationClip[0]))
                        if (!states.ContainsKey(c.name)) states[c.name] = new AnimationState { name = c.name, clip = c, wrapMode = c.wrapMode };
                }
                return states;
            }
        }
        public AnimationState this[string name] { get { AnimationState s; return States.TryGetValue(name, out s) ? s : null; } }
        public void AddClip(AnimationClip c, string newName) { c.name = newName; clips.Add(c); States[newName] = new AnimationState { name = newName, clip = c, wrapMode = c.wrapMode }; }

        public bool isPlaying { get { return States.Values.Any(s => s.enabled); } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            foreach (AnimationState o in States.Values) if (o != s) o.enabled = false;
            queued.Clear();
            if (!s.enabled) s.time = s.speed < 0 ? s.length : 0;
            s.enabled = true; s.weight = 1;
            return true;
        }
        /// <summary>
        /// Switches at once through Play, with no blend over a fade length as Unity's CrossFade
        /// does.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public AnimationState CrossFadeQueued(string animation)
        {
            if (!isPlaying) Play(animation); else queued.Enqueue(animation);
            return this[animation];
        }

        internal override void EngineUpdate(float dt, float unscaledDt)
        {
            if (!enabled) return;
            if (!autoPlayed) { autoPlayed = true; if (playAutomatically && clip != null && !isPlaying) Play(); }
            foreach (AnimationState s in States.Values.Where(x => x.enabled).ToList())
            {
                float prev = s.time;
                s.time += dt * s.speed;
                foreach (AnimationEvent e in s.clip.events)
                    if (s.speed >= 0 ? prev < e.time && e.time <= s.time || prev == 0 && e.time == 0 && dt > 0 : s.time <= e.time && e.time < prev)
                        gameObject.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
                WrapMode wm = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                if (wm == WrapMode.Loop && s.length > 0) { s.time = Mathf.Repeat(s.time, s.length); continue; }
                if (wm == WrapMode.ClampForever) { s.time = Math.Min(s.time, s.length); continue; }
                if (s.time >= s.length || s.time < 0)
                {
                    s.enabled = false; s.time = 0;
                    if (queued.Count > 0) { string next = queued.Dequeue(); AnimationState n = this[next]; if (n != null) { n.time = 0; n.enabled = true; } }
                }
            }
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    /// <summary>Keeps the state scripts set; a clip with a length stops playing once it has run through.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>How many times Play was called and the last clip played as a one-shot (nothing is heard).</summary>
        public int playCount { get; private set; }
        public AudioClip lastOneShot { get; private set; }

        public void Play() { isPlaying = true; time = 0; playCount++; }
        public void Stop() { isPlaying = false; time = 0; }
        /// <summary>
        /// Only records the clip; unlike Unity, no sound starts, and isPlaying and playCount stay
        /// as they were.
        /// </summary>
        public void PlayOneShot(AudioClip c) { lastOneShot = c; }
        internal override void EngineUpdate(float dt, float unscaledDt)
        {
            if (!isPlaying) return;
            time += dt;
            if (!loop && clip != null && clip.length > 0 && time >= clip.length) Stop();
        }
    }

    public class Texture : Object { }
    public sealed class Texture2D : Texture
    {
        public Texture2D() { }
    }

    public class Material : Object
    {
        [NonSerialized] Dictionary<string, object> props = new Dictionary<string, object>();
        public int renderQueue { get; set; } = 2000;
        public Material(Material source)
        {
            name = source.name; renderQueue = source.renderQueue;
            props = new Dictionary<string, object>(source.props);
        }
        /// <summary>
        /// Unity has no parameterless Material constructor, since it needs a shader or another
        /// material; here it makes an empty property set.
        /// </summary>
        public Material() { }
        T Get<T>(string key, T def) { object v; return props.TryGetValue(key, out v) ? (T)v : def; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color GetColor(string n) { return Get(n, Color.white); }
        public void SetColor(string n, Color c) { props[n] = c; }
        public Texture GetTexture(string n) { return Get<Texture>(n, null); }
        public void SetTexture(string n, Texture t) { props[n] = t; }
        public Vector4 GetVector(string n) { return Get(n, new Vector4()); }
        public void SetVector(string n, Vector4 v) { props[n] = v; }
        public Vector2 GetTextureOffset(string n) { return Get(n + "_ST_Offset", Vector2.zero); }
        public void SetTextureOffset(string n, Vector2 v) { props[n + "_ST_Offset"] = v; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public bool useLightProbes { get; set; }
        public Material sharedMaterial { get; set; }
        [NonSerialized] Material instance;
        /// <summary>Like Unity: the first read makes this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (instance == null && sharedMaterial != null) { instance = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }; sharedMaterial = instance; }
                return instance ?? (instance = sharedMaterial = new Material());
            }
            set { instance = value; sharedMaterial = value; }
        }
        /// <summary>
        /// A box at the transform's position, sized by its world scale whatever the mesh is;
        /// Unity's bounds enclose the rendered geometry.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        /// <summary>In the view of an enabled camera that renders its layer.</summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy && Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Any(c => c.enabled && (c.cullingMask & 1 << gameObject.layer) != 0 && c.Sees(bounds.center)); } }
        [NonSerialized] bool seen; [NonSerialized] int seenFrame;
        /// <summary>Sends OnBecameVisible / OnBecameInvisible when that changes (a renderer that was off counts as unseen).</summary>
        internal override void EngineUpdate(float dt, float unscaledDt)
        {
            bool was = seen && seenFrame == Time.frameCount - 1;
            seen = isVisible; seenFrame = Time.frameCount;
            if (seen != was) gameObject.SendMessage(seen ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
    }
    public sealed class TrailRenderer : Renderer { public float time { get; set; } = 5; }
    public sealed class LineRenderer : Renderer { }

    /// <summary>Keeps its playing state and a particle count; nothing is simulated.</summary>
    public sealed class ParticleSystem : Component
    {
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5;
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        public int particleCount { get; private set; }
        public int playCount { get; private set; }
        public void Play() { isPlaying = true; playCount++; if (!loop) time = 0; }
        public void Stop() { isPlaying = false; }
        public void Clear() { particleCount = 0; }
        /// <summary>
        /// Only raises the count; particles never age or die in this stub, so only Clear lowers it.
        /// </summary>
        public void Emit(int count) { particleCount += count; }
        internal override void EngineUpdate(float dt, float unscaledDt)
        {
            if (!isPlaying) return;
            time += dt;
            if (!loop && time >= duration) { isPlaying = false; time = 0; }
        }
    }

    public sealed class Projector : Behaviour { }
    public sealed class LensFlare : Behaviour { }
    public sealed class GUIText : Behaviour
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; }
        public Color color { get; set; } = Color.white;
    }
    public sealed class GUIStyle { }
    public sealed class GUISkin : Object { public GUIStyle textArea { get; set; } = new GUIStyle(); }
    public static class GUI
    {
        /// <summary>
        /// Returns the text unchanged because no input is read, whereas Unity's TextArea returns
        /// what the user typed.
        /// </summary>
        public static string TextArea(Rect position, string text, GUIStyle style) { return text; }
    }
    public static class Gizmos
    {
        /// <summary>
        /// Draws nothing, where Unity draws the sphere in the editor's scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
