/*
 * Plain IMGUI drawing: filled rects, frames and text, all with one reused style.
 */
using UnityEngine;

namespace S2_NET.PrivonorCommon
{
    internal static class Ui
    {
        static GUIStyle _style;

        public static void Fill(Rect r, Color c)
        {
            var old = GUI.color;
            GUI.color = c;
            GUI.DrawTexture(r, Texture2D.whiteTexture);
            GUI.color = old;
        }

        // Four edges of the given thickness, inside the rect.
        public static void Frame(Rect r, Color c, float thickness)
        {
            Fill(new Rect(r.x, r.y, r.width, thickness), c);
            Fill(new Rect(r.x, r.yMax - thickness, r.width, thickness), c);
            Fill(new Rect(r.x, r.y + thickness, thickness, r.height - 2f * thickness), c);
            Fill(new Rect(r.xMax - thickness, r.y + thickness, thickness, r.height - 2f * thickness), c);
        }

        public static void Text(Rect r, string text, int size, Color c, TextAnchor anchor, bool bold, bool wrap)
        {
            var s = _style ?? (_style = new GUIStyle());
            s.fontSize = size; s.normal.textColor = c; s.alignment = anchor;
            s.fontStyle = bold ? FontStyle.Bold : FontStyle.Normal; s.wordWrap = wrap;
            GUI.Label(r, text, s);
        }

        // ZenroLix.Ui holds the per-frame capture.
        public static void Capture() { ZenroLix.Ui.Capture(); }
    }
}
