/*
 * Holds an RGBA pixel buffer that the drawing primitives paint into, then turns it into a
 * Texture2D and draws textures with IMGUI. Pixels is row-major, indexed y * Width + x. Every
 * primitive writes through Dot, which clips to the canvas and blends by alpha. Draw caches one
 * GUIStyle per native texture pointer and rotates through the GUI matrix.
 */
using System;
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using UnityEngine;

namespace TheInternetMod
{
    /// A small pixel canvas. Everything in this mod is painted on one of these
    /// and turned into a texture.
    internal sealed class PixelCanvas
    {
        public readonly int Width, Height;
        public readonly Color32[] Pixels;

        public PixelCanvas(int w, int h, Color bg)
        {
            Width = w; Height = h; Pixels = new Color32[w * h];
            var c = (Color32)bg;
            for (int i = 0; i < Pixels.Length; i++) Pixels[i] = c;
        }

        public void Dot(int x, int y, Color c)
        {
            if (x < 0 || y < 0 || x >= Width || y >= Height) return;
            // Near-opaque colours overwrite the pixel; others blend toward the colour by its
            // alpha, keeping the higher of the two alphas.
            if (c.a >= .99f) { Pixels[y * Width + x] = c; return; }
            var b = (Color)Pixels[y * Width + x];
            Pixels[y * Width + x] = Color.Lerp(b, new Color(c.r, c.g, c.b, Mathf.Max(b.a, c.a)), c.a);
        }

        public void Ellipse(float cx, float cy, float rx, float ry, Color c)
        {
            // Scans the bounding box plus one pixel, clipped to the canvas.
            for (int y = Mathf.Max(0, (int)(cy - ry - 1)); y <= Mathf.Min(Height - 1, (int)(cy + ry + 1)); y++)
                for (int x = Mathf.Max(0, (int)(cx - rx - 1)); x <= Mathf.Min(Width - 1, (int)(cx + rx + 1)); x++)
                {
                    // Tests each pixel centre against the normalised ellipse equation.
                    float dx = (x + .5f - cx) / rx, dy = (y + .5f - cy) / ry;
                    float d = dx * dx + dy * dy;
                    // Where d is above 0.9, alpha fades to zero at the edge for a soft rim; d =
                    // 0.95 gives half alpha.
                    if (d <= 1f) Dot(x, y, d > .9f ? new Color(c.r, c.g, c.b, c.a * Mathf.Clamp01((1f - d) * 10f)) : c);
                }
        }

        public void Rect(float x0, float y0, float x1, float y1, Color c)
        {
            // Fills the half-open span from x0 to x1 and y0 to y1 after truncating to integers,
            // clipped to the canvas.
            for (int y = Mathf.Max(0, (int)y0); y < Mathf.Min(Height, (int)y1); y++)
                for (int x = Mathf.Max(0, (int)x0); x < Mathf.Min(Width, (int)x1); x++)
                    Dot(x, y, c);
        }

        public void Line(float x0, float y0, float x1, float y1, float th, Color c)
        {
            // Stamps a disc th wide every half pixel along the segment; n is at least 1, so a
            // zero-length line still draws its dot.
            float n = Mathf.Max(1f, Vector2.Distance(new Vector2(x0, y0), new Vector2(x1, y1)));
            for (float t = 0; t <= n; t += .5f)
            {
                float u = t / n;
                Ellipse(Mathf.Lerp(x0, x1, u), Mathf.Lerp(y0, y1, u), th / 2f, th / 2f, c);
            }
        }

        /// A blade: a ring sector that widens towards its outer edge.
        public void Blade(float cx, float cy, float r0, float r1, float a0, float a1, Color c)
        {
            // Angles are degrees in [0, 360), measured from +x toward +y. The sector grows from
            // 55% of a1 - a0 at r0 to the full width at r1, so a 30 degree blade is 16.5 degrees
            // wide at the hub. A sector that wraps past zero (a0 > a1) is measured through 360.
            if (a1 < a0) a1 += 360f;
            for (int y = Mathf.Max(0, (int)(cy - r1)); y <= Mathf.Min(Height - 1, (int)(cy + r1)); y++)
                for (int x = Mathf.Max(0, (int)(cx - r1)); x <= Mathf.Min(Width - 1, (int)(cx + r1)); x++)
                {
                    float dx = x + .5f - cx, dy = y + .5f - cy;
                    float d = Mathf.Sqrt(dx * dx + dy * dy);
                    if (d < r0 || d > r1) continue;
                    float ang = Mathf.Atan2(dy, dx) * Mathf.Rad2Deg; if (ang < 0) ang += 360;
                    float fan = (a1 - a0) * (0.55f + 0.45f * ((d - r0) / (r1 - r0)));
                    float mid = (a0 + a1) * .5f;
                    // DeltaAngle takes the shortest difference, so sectors that cross 0 degrees
                    // still work.
                    if (Mathf.Abs(Mathf.DeltaAngle(ang, mid)) <= fan / 2f) Dot(x, y, c);
                }
        }

        public Texture2D ToTexture()
        {
            var t = new Texture2D(Width, Height, TextureFormat.RGBA32, false);
            // The managed array is wrapped into an Il2Cpp array before it is passed to
            // SetPixels32.
            t.SetPixels32(new Il2CppStructArray<Color32>(Pixels));
            // Apply uploads the pixels to the GPU.
            t.Apply();
            // Clamp stops the opposite edges bleeding in when the texture is stretched.
            t.hideFlags = HideFlags.DontUnloadUnusedAsset; t.filterMode = FilterMode.Bilinear; t.wrapMode = TextureWrapMode.Clamp;
            return t;
        }

        static readonly System.Collections.Generic.Dictionary<IntPtr, GUIStyle> Styles = new System.Collections.Generic.Dictionary<IntPtr, GUIStyle>();
        /// Draws a texture stretched over the rect, optionally rotated about
        /// the rect's center. One cached style per texture.
        public static void Draw(Rect r, Texture2D t, float angle = 0f)
        {
            if (t == null) return;
            // A missing or null cached style is rebuilt with this texture as its background.
            if (!Styles.TryGetValue(t.Pointer, out var s) || s == null) { s = new GUIStyle(); s.normal.background = t; Styles[t.Pointer] = s; }
            if (angle != 0f)
            {
                var m = GUI.matrix;
                // RotateAroundPivot changes GUI.matrix, so the saved matrix is put back after
                // drawing.
                GUIUtility.RotateAroundPivot(angle, r.center);
                GUI.Label(r, "", s);
                GUI.matrix = m;
            }
            else GUI.Label(r, "", s);
        }
    }
}
