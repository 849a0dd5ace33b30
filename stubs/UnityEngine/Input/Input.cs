// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode (engine not present): input driven by stand-in setters from the start or a test.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Keys, mouse buttons and touches; a press made with the stand-in setters shows in the next frame only.</summary>
    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> s_keyDownFrames = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<int, int> s_mouseDownFrames = new Dictionary<int, int>();
        private static readonly Dictionary<int, int> s_mouseUpFrames = new Dictionary<int, int>();
        private static Touch[] s_touches = new Touch[0];

        /// <summary>Whether several touches are tracked at once.</summary>
        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>Pointer position in pixels (settable by the start or a test).</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>The touches of this frame.</summary>
        public static Touch[] touches
        {
            get { return (Touch[])s_touches.Clone(); }
        }

        /// <summary>Number of touches this frame.</summary>
        public static int touchCount
        {
            get { return s_touches.Length; }
        }

        /// <summary>The touch at index.</summary>
        public static Touch GetTouch(int index)
        {
            return s_touches[index];
        }

        /// <summary>True during the frame after the key was pressed.</summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return IsThisFrame(s_keyDownFrames, key);
        }

        /// <summary>True during the frame after the button was pressed.</summary>
        public static bool GetMouseButtonDown(int button)
        {
            return IsThisFrame(s_mouseDownFrames, button);
        }

        /// <summary>True during the frame after the button was released.</summary>
        public static bool GetMouseButtonUp(int button)
        {
            return IsThisFrame(s_mouseUpFrames, button);
        }

        /// <summary>Stand-in only: presses a key; GetKeyDown sees it during the next frame (KeyCode.Escape is the Android back button).</summary>
        public static void PressKey(KeyCode key)
        {
            s_keyDownFrames[key] = Engine.FrameCount + 1;
        }

        /// <summary>Stand-in only: presses a mouse button at mousePosition; GetMouseButtonDown sees it during the next frame.</summary>
        public static void PressMouseButton(int button)
        {
            s_mouseDownFrames[button] = Engine.FrameCount + 1;
        }

        /// <summary>Stand-in only: releases a mouse button; GetMouseButtonUp sees it during the next frame.</summary>
        public static void ReleaseMouseButton(int button)
        {
            s_mouseUpFrames[button] = Engine.FrameCount + 1;
        }

        /// <summary>Stand-in only: the touches seen from now on (none clears them).</summary>
        public static void SetTouches(params Touch[] touches)
        {
            s_touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        /// <summary>Stand-in only: forgets every press and touch.</summary>
        internal static void Reset()
        {
            s_keyDownFrames.Clear();
            s_mouseDownFrames.Clear();
            s_mouseUpFrames.Clear();
            s_touches = new Touch[0];
            mousePosition = Vector3.zero;
        }

        private static bool IsThisFrame<TKey>(Dictionary<TKey, int> frames, TKey key)
        {
            int frame;
            return frames.TryGetValue(key, out frame) && frame == Engine.FrameCount;
        }
    }

    /// <summary>One finger on the screen.</summary>
    public struct Touch
    {
        /// <summary>Where, in pixels.</summary>
        public Vector2 position { get; set; }

        /// <summary>What the finger did this frame.</summary>
        public TouchPhase phase { get; set; }
    }

    /// <summary>What a finger did this frame.</summary>
    public enum TouchPhase
    {
        /// <summary>Touched down.</summary>
        Began = 0,

        /// <summary>Moved.</summary>
        Moved = 1,

        /// <summary>Held still.</summary>
        Stationary = 2,

        /// <summary>Lifted.</summary>
        Ended = 3,

        /// <summary>Tracking cancelled.</summary>
        Canceled = 4,
    }

    /// <summary>Keyboard keys (Unity's numbering).</summary>
    public enum KeyCode
    {
        /// <summary>No key.</summary>
        None = 0,

        /// <summary>Escape; the Android back button.</summary>
        Escape = 27,

        /// <summary>A.</summary>
        A = 97,

        /// <summary>B.</summary>
        B = 98,

        /// <summary>D.</summary>
        D = 100,

        /// <summary>H.</summary>
        H = 104,

        /// <summary>L.</summary>
        L = 108,

        /// <summary>R.</summary>
        R = 114,

        /// <summary>S.</summary>
        S = 115,

        /// <summary>W.</summary>
        W = 119,
    }
}
