/*
 * Stand-in for Unity's rendering, animation and audio: there is no screen and no speaker, so
 * these keep their state (materials, particle and animator states, what plays) for the host's
 * screen and for tests. Art is a blank placeholder with a name. Audio plays are logged.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public int renderQueue = 2000;
        public Material() { }
        public Material(Material source) { name = source.name + " (Instance)"; color = source.color; renderQueue = source.renderQueue; }
    }
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class AnimationClip : Object { public float length = 1; }
    public class Texture : Object { }
    public class RenderTexture : Texture
    {
        public RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { name = "RenderTexture"; }
    }

    public static class Graphics
    {
        /// <summary>
        /// Draws nothing in this stub, whereas Unity copies source into dest.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        internal Material[] m_Materials = new Material[0];
        internal bool m_Owned;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Materials = new[] { value }; m_Owned = false; }
        }
        /// <summary>Like Unity, the first read makes this renderer its own copy of the material.</summary>
        public Material material
        {
            get { return materials.FirstOrDefault(); }
            set { m_Materials = new[] { value }; m_Owned = true; }
        }
        public Material[] materials
        {
            get
            {
                if (!m_Owned) { m_Materials = m_Materials.Select(m => m == null ? null : new Material(m)).ToArray(); m_Owned = true; }
                return m_Materials;
            }
            set { m_Materials = value; m_Owned = true; }
        }
        public Material[] sharedMaterials { get { return m_Materials; } set { m_Materials = value; m_Owned = false; } }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class ParticleSystemRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        internal RenderTexture m_Target = new RenderTexture(0, 0, 0);

        float Aspect { get { return (float)Screen.width / Screen.height; } }
        /// <summary>
        /// Both conversions use the orthographic formula whatever orthographic holds and ignore the
        /// camera's rotation, whereas Unity projects through the camera's full view and projection.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3((d.x / (2 * orthographicSize * Aspect) + 0.5f) * Screen.width, (d.y / (2 * orthographicSize) + 0.5f) * Screen.height, d.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return transform.position + new Vector3((s.x / Screen.width - 0.5f) * 2 * orthographicSize * Aspect, (s.y / Screen.height - 0.5f) * 2 * orthographicSize, s.z);
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        public bool loop;
        internal bool m_Playing, m_Paused;
        internal float m_StartTime;
        internal int m_PlayCount;

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
        public bool isPlaying { get { return m_Playing && !m_Paused && (loop || Time.time - m_StartTime < duration); } }
        public void Play(bool withChildren = true)
        {
            foreach (var p in Systems(withChildren))
            {
                if (!p.isPlaying) p.m_StartTime = Time.time;
                p.m_PlayCount++;
                p.m_Playing = true; p.m_Paused = false;
            }
        }
        public void Stop(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.m_Playing = false; }
        public void Pause(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.m_Paused = p.m_Playing; }
        /// <summary>
        /// Leaves every field as it is, whereas Unity removes the live particles.
        /// </summary>
        public void Clear(bool withChildren = true) { }
        public bool IsAlive(bool withChildren = true) { return Systems(withChildren).Any(p => p.m_Playing && (p.loop || p.m_Paused || Time.time - p.m_StartTime < p.duration)); }
    }

    public class Animator : Behaviour
    {
        internal string m_State;
        /// <summary>
        /// Layer and normalizedTime are ignored here; Unity uses them to pick the layer and the
        /// start point within the state.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { m_State = stateName; }
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        internal bool m_Playing;
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        public AnimationState this[string name]
        {
            get { AnimationState s; if (!m_States.TryGetValue(name, out s)) m_States[name] = s = new AnimationState(); return s; }
        }
        public bool isPlaying { get { return m_Playing; } }
        public bool Play() { m_Playing = clip != null; return m_Playing; }
        public void Stop() { m_Playing = false; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public int length { get { return keys.Length; } }
        /// <summary>
        /// Interpolates in straight lines between keys and ignores tangents, whereas Unity
        /// evaluates a curve shaped by each key's tangents. With keys (0,0) and (2,10), time 1
        /// gives 5 here.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    var a = keys[i - 1]; var b = keys[i];
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            return keys[keys.Length - 1].value;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        bool m_Playing;
        public bool isPlaying { get { return m_Playing; } }
        public void Play() { m_Playing = true; Debug.Log("[Audio] play " + (clip == null ? "none" : clip.name)); }
        public void Stop() { m_Playing = false; Debug.Log("[Audio] stop " + (clip == null ? "none" : clip.name)); }
        public void PlayOneShot(AudioClip oneShot) { Debug.Log("[Audio] one-shot " + oneShot.name); }
    }
}
