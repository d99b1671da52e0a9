// Stand-in for the Unity engine's immediate-mode GUI. No pixels are drawn: each call adds a line
// saying what would be drawn to GUI.Drawn, which whoever runs the frames clears and prints.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum TextAnchor { UpperCenter = 1, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5 }
    public enum FontStyle { Normal, Bold }

    public sealed class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; } = new GUIStyleState();
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
    }

    public static class GUI
    {
        public static readonly List<string> Drawn = new List<string>();
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void Label(Rect position, string text, GUIStyle style)
        {
            if (style.normal.background != null) Image(position, style.normal.background);
            // This stub records no text colour, alignment or wrap, and does not apply GUI.matrix
            // to text, while Unity applies all of them to every label.
            if (!string.IsNullOrEmpty(text)) Drawn.Add("text \"" + text + "\" size " + style.fontSize + " " + position);
        }

        // The white texture tinted by GUI.color is how a filled rect is drawn.
        public static void DrawTexture(Rect position, Texture image)
        {
            // Unity tints any texture with GUI.color; this stub records the colour only for the
            // white texture.
            if (image == Texture2D.whiteTexture) Drawn.Add("fill " + position + " " + color);
            else Image(position, image);
        }

        static void Image(Rect position, Texture image)
        {
            float angle = Mathf.Repeat(Mathf.Atan2(matrix.m10, matrix.m00) * Mathf.Rad2Deg, 360f);
            Drawn.Add("image " + image.width + "x" + image.height + " " + position + " rotated " + angle.ToString("F0", CultureInfo.InvariantCulture));
        }
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivot)
        {
            float c = Mathf.Cos(angle * Mathf.Deg2Rad), s = Mathf.Sin(angle * Mathf.Deg2Rad);
            var turn = new Matrix4x4 { m00 = c, m01 = -s, m10 = s, m11 = c, m03 = pivot.x - c * pivot.x + s * pivot.y, m13 = pivot.y - s * pivot.x - c * pivot.y };
            GUI.matrix = turn * GUI.matrix;
        }
    }
}
