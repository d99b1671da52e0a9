/*
 * Mouse input for IMGUI controls. Capture reads the mouse once a frame; Click then lets one
 * control take that frame's click, so a click hits one control even when the engine calls OnGUI
 * more than once a frame.
 */
using UnityEngine;

namespace S2_NET.ZenroLix
{
    internal static class Ui
    {
        static Vector2 _mouse;
        static bool _click;

        // The mouse in GUI coordinates (origin top left) and whether the left button went down.
        public static void Capture()
        {
            Vector3 m = Input.mousePosition;
            _mouse = new Vector2(m.x, Screen.height - m.y);
            _click = Input.GetMouseButtonDown(0);
        }

        public static bool Hover(Rect r) { return r.Contains(_mouse); }

        public static bool Click(Rect r)
        {
            if (!_click || !r.Contains(_mouse)) return false;
            _click = false;
            return true;
        }
    }
}
