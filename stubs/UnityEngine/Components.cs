// Stand-in for Unity's Animator, Animation, audio, renderers, materials, text and particle components: state only, nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Keeps parameters (read back by the game) and fires host-declared animation events through SendMessage.
    public sealed class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        List<AnimEvent> events = new List<AnimEvent>();
        public float speed = 1f;

        sealed class AnimEvent { public string param, state, method; public object value; public float delay; }

        // ---- host side: the clips' animation events
        public void OnParameter(string param, object value, string method, float delay = 0f)
        {
            events.Add(new AnimEvent { param = param, value = value, method = method, delay = delay });
        }
        public void OnState(string state, string method, float delay = 0f)
        {
            events.Add(new AnimEvent { state = state, method = method, delay = delay });
        }

        // ---- game side
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) ? Convert.ToInt32(v) : 0; }
        public void SetBool(string name, bool value) { Set(name, value); }
        public void SetInteger(string name, int value) { Set(name, value); }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        /// <summary>
        /// Layer and normalizedTime are ignored in this stub, unlike Unity, which uses them to pick
        /// the layer and the start point in the state; here only the host's events for that state
        /// fire.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            foreach (AnimEvent e in events.ToArray()) if (e.state == stateName) Fire(e, false);
        }

        // Parameters back to their defaults (false / 0).
        public void Rebind()
        {
            parameters.Clear();
        }

        // An event fires when its parameter changes to the declared value.
        void Set(string name, object value)
        {
            object old = parameters.TryGetValue(name, out object o) ? o : (value is bool ? (object)false : 0);
            parameters[name] = value;
            if (Same(old, value)) return;
            foreach (AnimEvent e in events.ToArray()) if (e.param == name && Same(e.value, value)) Fire(e, false);
        }

        static bool Same(object a, object b)
        {
            if (a is bool || b is bool) return a is bool x && b is bool y && x == y;
            return Convert.ToDouble(a) == Convert.ToDouble(b);
        }

        // Events fire only while the animator runs (enabled, on an active scene object); "Entry" with no delay fires at once.
        void Fire(AnimEvent e, bool now)
        {
            if (!live) return;
            if (now && e.delay <= 0f) gameObject.SendMessage(e.method);
            else Engine.Schedule(e.delay, gameObject, e.method);
        }

        internal override void EngineStart()
        {
            foreach (AnimEvent e in events.ToArray()) if (e.state == "Entry") Fire(e, true);
        }
        internal override void AfterCopy() { parameters = new Dictionary<string, object>(parameters); }
    }

    // Legacy Animation: Play and Stop are accepted, nothing is kept.
    public sealed class Animation : Behaviour
    {
        /// <summary>
        /// Always true in this stub, unlike Unity, which returns false when there is no default
        /// clip to play.
        /// </summary>
        public bool Play() { return true; }
        public void Stop() { }
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        // Everything played, in order: the clip name, or "stop:NAME" on Stop.
        public static List<string> Played = new List<string>();

        public AudioClip clip;
        public bool loop;
        float vol = 1f;

        public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip == null) return;
            isPlaying = true;
            Played.Add(clip.name);
        }
        public void Stop()
        {
            if (clip != null && isPlaying) Played.Add("stop:" + clip.name);
            isPlaying = false;
        }
        public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }
        /// <summary>
        /// volumeScale is ignored in this stub, unlike Unity, which scales the one-shot's loudness
        /// by it.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { if (oneShot != null) Played.Add(oneShot.name); }
        internal override void AfterCopy() { isPlaying = false; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause;
    }

    public class Texture : Object { }
    public sealed class Texture2D : Texture { }
    public sealed class Sprite : Object { }

    public sealed class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
        public Color color = Color.white;
        public Texture mainTexture;

        public Material(Material source)
        {
            name = source.name; color = source.color; mainTexture = source.mainTexture;
            offsets = new Dictionary<string, Vector2>(source.offsets); scales = new Dictionary<string, Vector2>(source.scales);
        }
        internal Material() { }

        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
        public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        // Like Unity, the first use gives this renderer its own copy of the shared material.
        bool ownMaterial;
        public Material material
        {
            get
            {
                if (!ownMaterial) { sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial); ownMaterial = true; }
                return sharedMaterial;
            }
        }
        internal override void AfterCopy() { ownMaterial = false; }
    }
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public sealed class MeshRenderer : Renderer { }

    public sealed class TextMesh : Component
    {
        public string text = "";
    }

    public sealed class Light : Behaviour { }

    public sealed class Canvas : Behaviour { }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    // Alive from Play (or from its object's Awake when playOnAwake) until Stop, or for `duration` seconds unless it loops.
    public sealed class ParticleSystem : Component
    {
        public bool loop = true, playOnAwake = true;
        public float duration = 5f;
        bool playing;
        double startTime;

        public bool isPlaying { get { return playing && (loop || Engine.Now - startTime < duration); } }
        /// <summary>
        /// Same as isPlaying in this stub, so it turns false at Stop; in Unity IsAlive stays true
        /// while particles already emitted live on.
        /// </summary>
        public bool IsAlive() { return isPlaying; }
        public void Play() { playing = true; startTime = Engine.Now; }
        public void Stop() { playing = false; }
        internal override void EngineAwake() { if (playOnAwake) Play(); }
    }
}
