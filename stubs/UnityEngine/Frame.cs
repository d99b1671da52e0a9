// Stand-in for the Unity engine's per-frame state: the clock, the screen, the input devices and
// the cursor. Whoever runs the frames (the example) sets the clock and what is held.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, E = 101, Mouse0 = 323, Mouse1 = 324 }
    public enum CursorLockMode { None, Locked }

    public static class Time
    {
        public static float unscaledTime { get; set; }
        public static float unscaledDeltaTime { get; set; }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Input
    {
        // The keys and mouse buttons held this frame; the ones held the frame before tell a press.
        public static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> HeldBefore = new HashSet<KeyCode>();
        // Screen pixels with the origin at the bottom left.
        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) => Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Held.Contains(key) && !HeldBefore.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static void EndFrame() { HeldBefore.Clear(); HeldBefore.UnionWith(Held); }
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Random
    {
        static readonly System.Random Rng = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => Rng.Next(minInclusive, maxExclusive);
    }
}
