// Stand-in for the Unity engine: animation, renderers, particles, the camera and the screen. Nothing is
// drawn; each keeps the state that the scripts set, and an animator's clips call their events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    /// <summary>A clip that plays under the animator state of the same name.</summary>
    public class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public float length = 1f;

        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        AnimationClip clip;
        float clipTime;

        /// <summary>The clips the scene gives this animator, by state name.</summary>
        public List<AnimationClip> clips = new List<AnimationClip>();

        public string state { get; private set; } = "";

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (stateName == state && float.IsNegativeInfinity(normalizedTime))
                return;
            state = stateName;
            clip = clips.FirstOrDefault(c => c.name == stateName);
            clipTime = clip == null || float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * clip.length;
        }

        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }

        /// <summary>The parameters as the host shows them, such as "Caminando=True".</summary>
        public string Parameters { get { return string.Join(" ", parameters.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value)); } }

        /// <summary>Moves the playing clip on and calls the events it passes on this object's scripts.</summary>
        internal void Advance(float deltaTime)
        {
            if (clip == null)
                return;
            float from = clipTime;
            clipTime = Math.Min(clipTime + deltaTime, clip.length);
            AnimationClip playing = clip;
            bool ended = clipTime >= clip.length;
            foreach (AnimationEvent e in playing.events.ToArray())
                if (e.time >= from && (e.time < clipTime || ended && e.time <= clipTime))
                    foreach (MonoBehaviour mb in gameObject.components.OfType<MonoBehaviour>().ToArray())
                        Engine.Message(mb.GetType(), e.functionName)?.Invoke(mb, null);
            if (ended && clip == playing)
                clip = null;
        }
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        internal bool emitting = true;

        public void Play() { isPlaying = true; }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
        }
    }

    public static class Screen
    {
        public static int width = 1600;
        public static int height = 1000;
        public static float dpi = 254f;
    }

    /// <summary>An orthographic camera: a screen point maps to the world by a plain scale about the centre.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main { get { return FindObjectOfType<Camera>(); } }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x - Screen.width / 2f) * unitsPerPixel, p.y + (screen.y - Screen.height / 2f) * unitsPerPixel, p.z + screen.z);
        }
    }
}
