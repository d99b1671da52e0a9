/*
 * Holding the right mouse button on the placed item that Placement aims at fills a bar over
 * HoldSeconds; when it is full the item leaves the world. Letting go, looking away or the mod
 * being busy empties it.
 */
using UnityEngine;

namespace S2_NET.ZenroLix
{
    internal static class PickupHold
    {
        const float HoldSeconds = 1f;
        static Placement.Placed _target;
        static float _progress;

        public static void Update()
        {
            var aimed = Placement.Aimed;
            if (aimed == null || Kit.Busy() || !Input.GetMouseButton(1)) { _target = null; _progress = 0f; return; }
            if (aimed != _target) { _target = aimed; _progress = 0f; }
            _progress += Time.unscaledDeltaTime / HoldSeconds;
            if (_progress < 1f) return;
            Placement.Remove(aimed);
            _target = null; _progress = 0f;
        }

        // Shown while the button is held on an item.
        public static void Draw()
        {
            if (_target == null) return;
            var bar = new Rect(Screen.width * 0.5f - 100f, Screen.height * 0.66f, 200f, 12f);
            PrivonorCommon.Ui.Text(new Rect(bar.x, bar.y - 28f, bar.width, 24f), "Pick up", 16, Color.white, TextAnchor.MiddleCenter, true, false);
            PrivonorCommon.Ui.Fill(bar, new Color(0f, 0f, 0f, 0.6f));
            PrivonorCommon.Ui.Fill(new Rect(bar.x, bar.y, bar.width * _progress, bar.height), Color.white);
        }
    }
}
