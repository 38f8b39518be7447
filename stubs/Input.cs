// Stand-in for the Unity engine: input, fed by the host for the next frame. A finger or the mouse button
// stays down from frame to frame until it is lifted; keys, buttons and the lifts last one frame; an axis
// keeps its value until it is set again.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly SortedDictionary<int, Touch> fingers = new SortedDictionary<int, Touch>();
        static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        static readonly HashSet<string> buttonsNext = new HashSet<string>(), buttons = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static bool mouseHeldNext, mouseHeld, mouseDown, mouseUp;
        static Vector3 mouseNext;

        public static bool simulateMouseWithTouches = true;

        public static Touch[] touches { get; private set; } = new Touch[0];
        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetButtonDown(string buttonName) { return buttons.Contains(buttonName); }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }

        /// <summary>The host puts a finger down, moves it or lifts it, for the next frame.</summary>
        public static void Feed(int fingerId, TouchPhase phase, Vector2 position)
        {
            fingers[fingerId] = new Touch { fingerId = fingerId, phase = phase, position = position };
        }

        /// <summary>The host moves the mouse, with its left button pressed, held or released.</summary>
        public static void FeedMouse(Vector2 position, bool held)
        {
            mouseNext = position;
            mouseHeldNext = held;
        }

        public static void FeedKey(KeyCode key) { keysNext.Add(key); }
        public static void FeedButton(string buttonName) { buttonsNext.Add(buttonName); }
        public static void FeedAxis(string axisName, float value) { axes[axisName] = value; }

        internal static void BeginFrame()
        {
            touches = fingers.Values.ToArray();
            mouseDown = mouseHeldNext && !mouseHeld;
            mouseUp = !mouseHeldNext && mouseHeld;
            mouseHeld = mouseHeldNext;
            mousePosition = mouseNext;
            keys.Clear();
            keys.UnionWith(keysNext);
            keysNext.Clear();
            buttons.Clear();
            buttons.UnionWith(buttonsNext);
            buttonsNext.Clear();
        }

        internal static void EndFrame()
        {
            foreach (Touch t in touches)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                    fingers.Remove(t.fingerId);
                else
                    Feed(t.fingerId, TouchPhase.Stationary, t.position);
            }
            mouseDown = mouseUp = false;
            keys.Clear();
            buttons.Clear();
        }

        internal static void Reset()
        {
            fingers.Clear();
            axes.Clear();
            keysNext.Clear();
            buttonsNext.Clear();
            mouseHeldNext = false;
            BeginFrame();
            EndFrame();
        }
    }
}
