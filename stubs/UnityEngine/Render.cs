// Stand-in for the Unity engine's rendering, animation, audio and UI components: no drawing, they
// hold state (sprites, colours, enabled flags, clips and their events, camera rect, texts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string property, Vector2 offset) { m_Offsets[property] = offset; }
        public Vector2 GetTextureOffset(string property) { return m_Offsets.TryGetValue(property, out Vector2 v) ? v : Vector2.zero; }
    }

    public class Renderer : Behaviour
    {
        Material m_Material;
        /// <summary>
        /// Unlike Unity, which copies the renderer's shared material on first access, this stub
        /// creates a fresh default Material. It then keeps returning that same one until it is
        /// replaced.
        /// </summary>
        public Material material { get { return m_Material ?? (m_Material = new Material()); } set { m_Material = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    /// <summary>
    /// Clips given by the host: a name, a length and events that call methods by name on the
    /// object's scripts. The Animator and the legacy Animation play them alike.
    /// </summary>
    public abstract class ClipPlayer : Behaviour
    {
        [Serializable]
        internal class Clip
        {
            public string name;
            public float length;
            public AnimationEvent[] events;
        }

        [SerializeField] internal List<Clip> m_Clips = new List<Clip>();

        public void AddClip(string name, float length, params AnimationEvent[] events)
        {
            m_Clips.Add(new Clip { name = name, length = length, events = events });
        }

        internal abstract void Advance(float dt);

        internal virtual bool Plays(Clip clip) { return true; }

        /// <summary>Moves time on by dt, wrapped at the clip's end, then calls the events passed.</summary>
        internal void Run(Clip clip, ref float time, float dt)
        {
            float from = time;
            time += dt;
            List<string> due = new List<string>();
            foreach (AnimationEvent e in clip.events)
            {
                if (e.time > from && e.time <= time)
                {
                    due.Add(e.functionName);
                }
            }
            if (clip.length > 0 && time >= clip.length)
            {
                time -= clip.length;
            }
            foreach (string method in due)
            {
                foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
                {
                    Engine.Call(b, method);
                }
                if (!Plays(clip) || m_Destroyed)
                {
                    break;
                }
            }
        }
    }

    public class Animator : ClipPlayer
    {
        public float speed = 1;
        Clip m_Current;
        float m_Time;

        public void Play(string name)
        {
            m_Current = m_Clips.Find(c => c.name == name);
            m_Time = 0;
        }

        internal override void Enabled(bool on) { m_Current = null; }

        internal override bool Plays(Clip clip) { return m_Current == clip; }

        internal override void Advance(float dt)
        {
            if (m_Current == null)
            {
                if (m_Clips.Count == 0)
                {
                    return;
                }
                m_Current = m_Clips[0];
                m_Time = 0;
            }
            Run(m_Current, ref m_Time, dt * speed);
        }
    }

    public class AnimationState
    {
        public float speed = 1;
        internal float m_Time;
    }

    /// <summary>The legacy animation component: plays its first clip, each clip state at its own speed.</summary>
    public class Animation : ClipPlayer
    {
        Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                if (!m_States.TryGetValue(name, out AnimationState s))
                {
                    m_States[name] = s = new AnimationState();
                }
                return s;
            }
        }

        internal override void Advance(float dt)
        {
            if (m_Clips.Count > 0)
            {
                AnimationState state = this[m_Clips[0].name];
                Run(m_Clips[0], ref state.m_Time, dt * state.speed);
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only sets a flag. Unlike Unity, it needs no clip, and isPlaying stays true until
        /// Pause because nothing here ends playback.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
    }

    public class Canvas : Behaviour { }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static List<(Vector3 center, Vector3 size, Color color)> Cubes = new List<(Vector3, Vector3, Color)>();
        /// <summary>
        /// Unlike Unity, nothing is drawn. Each call appends the centre, the size and the current
        /// colour to Cubes, which nothing here clears.
        /// </summary>
        public static void DrawWireCube(Vector3 center, Vector3 size) { Cubes.Add((center, size, color)); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
