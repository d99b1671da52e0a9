/*
 * Paints small cartoon textures onto a PixelCanvas and converts them with ToTexture. Each public
 * property builds its texture on first read and keeps it in a static field, so later reads return
 * the same Texture2D. Guy caches its open-mouth and closed-mouth variants separately. Face builds
 * a new texture on every call from a seeded System.Random, so an equal seed gives an equal face.
 * Several pictures are built from shapes drawn in a fixed sequence, and the fan head is composed
 * from two canvases.
 */
using System;
using UnityEngine;

namespace TheInternetMod
{
    // Procedurally drawn textures; most are built on first use and cached.
    static class ProceduralArt
    {
        static Texture2D _fanBody, _fanBlades;
        /// <summary>
        /// Both fan parts are built separately on first read, so the body and the blades can be
        /// placed and rotated independently.
        /// </summary>
        public static Texture2D FanBody => _fanBody ?? (_fanBody = MakeFanBody());
        public static Texture2D FanBlades => _fanBlades ?? (_fanBlades = MakeBlades());

        static Texture2D MakeFanBody()
        {
            // The fan body is 128 by 160 and centred on x 64: the base spans 34 to 94 and the neck
            // 58 to 70, each written as 128 minus its left edge so both sides sit the same
            // distance from the centre.
            var p = new PixelCanvas(128, 160, Color.clear);
            var plastic = new Color(0.82f, 0.84f, 0.86f);
            var hub = new Color(0.35f, 0.37f, 0.4f);
            // Bracket base.
            p.Rect(34, 4, 128 - 34, 16, hub);
            // Neck and single pivot.
            p.Rect(58, 14, 128 - 58, 52, plastic);
            // Head archway: faint grille fill, outlined pieces.
            p.Ellipse(64, 96, 60, 60, new Color(0.25f, 0.27f, 0.3f, 0.35f));
            // Ring radii are 60, 42 and 24. Each ring is a plastic ellipse followed by a
            // transparent one 3 pixels smaller, a pairing that leaves a 3-pixel ring only where
            // later shapes replace earlier pixels.
            for (int i = 0; i < 3; i++)
            {
                float r = 60 - i * 18;
                p.Ellipse(64, 96, r, r, plastic);
                p.Ellipse(64, 96, r - 3, r - 3, new Color(0, 0, 0, 0));
            }
            // Front grille: concentric ring frame + straight cross bars, completely hollow
            // inside (the spinning blades sit in front). Built without line primitives:
            // a pixel is plastic when it lies on a frame line, stays hollow inside the frame,
            // and keeps the narrow pivot neck drawn behind the grille.
            var o = new PixelCanvas(128, 160, Color.clear);
            for (int y = 0; y < 160; y++)
                for (int x = 0; x < 128; x++)
                {
                    // Pixels are indexed row-major as y * 128 + x, and dx and dy are measured from
                    // the grille centre at (64, 96).
                    float dx = x - 64, dy = y - 96;
                    float d = Mathf.Sqrt(dx * dx + dy * dy);
                    // The frame tolerances match the ring radii used on the first canvas: 2.5
                    // pixels around radius 60 and 1.5 pixels around 42 and 24.
                    bool frame =
                        Mathf.Abs(d - 60) < 2.5f ||
                        Mathf.Abs(d - 42) < 1.5f ||
                        Mathf.Abs(d - 24) < 1.5f;
                    // Four bars run through the centre: vertical, horizontal and the two
                    // diagonals, all limited to inside radius 60. The diagonal distance is |dx -
                    // dy| divided by the square root of 2, so 1.6 gives about 1.13 pixels, close
                    // to the 1.2 pixels of the straight bars.
                    bool bar = d < 60 && (Mathf.Abs(dx) < 1.2f || Mathf.Abs(dy) < 1.2f
                        || Mathf.Abs(dx - dy) < 1.6f || Mathf.Abs(dx + dy) < 1.6f);
                    // Example: (64, 30) is 66 from the centre and on no bar, so with y below 52 it
                    // copies the neck from the first canvas. (64, 60) has dx 0, so it lies on the
                    // vertical bar and becomes plastic.
                    if (frame || bar)
                        o.Pixels[y * 128 + x] = plastic;
                    else if (y < 52)
                        o.Pixels[y * 128 + x] = p.Pixels[y * 128 + x];
                }
            // The dark hub disc, radius 9, covers the point where all four bars cross.
            o.Ellipse(64, 96, 9, 9, hub);
            return o.ToTexture();
        }

        static Texture2D MakeBlades()
        {
            var p = new PixelCanvas(128, 128, Color.clear);
            var blade = new Color(0.36f, 0.66f, 0.92f);
            // The three blades start 120 degrees apart, at 0, 120 and 240 degrees, and each spans
            // 70 degrees from there, with 8 and 56 passed as the inner and outer bounds.
            for (int i = 0; i < 3; i++)
                p.Blade(64, 64, 8, 56, i * 120f, i * 120f + 70f, blade);
            // A darker hub of radius 10 is drawn last, over the roots of all three blades.
            p.Ellipse(64, 64, 10, 10, new Color(0.2f, 0.42f, 0.66f));
            return p.ToTexture();
        }

        public static Texture2D Stalk => _stalk ?? (_stalk = MakeStalk(false));
        public static Texture2D StalkCob => _stalkCob ?? (_stalkCob = MakeStalk(true));
        static Texture2D _stalk, _stalkCob;

        static Texture2D MakeStalk(bool cob)
        {
            var p = new PixelCanvas(96, 192, Color.clear);
            var leaf = new Color(0.32f, 0.62f, 0.22f);
            var leaf2 = new Color(0.24f, 0.5f, 0.17f);
            // Stalk body.
            p.Rect(44, 0, 52, 180, leaf);
            for (int i = 0; i < 4; i++)
            {
                // Leaves alternate sides: even i runs from the stalk out to x 8 in leaf, odd i out
                // to x 88 in leaf2. They start at y 30, 66, 102 and 138 and each rises 26.
                // Example: i = 1 draws from (48, 66) to (88, 92).
                float y = 30 + i * 36, s = i % 2 == 0 ? -1 : 1;
                p.Line(48, y, s < 0 ? 8 : 88, y + 26, 6, i % 2 == 0 ? leaf : leaf2);
            }
            // Two thin lines fan out 8 pixels to each side from the stalk at y 178.
            p.Line(48, 178, 40, 192, 3, new Color(0.8f, 0.7f, 0.35f));
            p.Line(48, 178, 56, 192, 3, new Color(0.8f, 0.7f, 0.35f));
            if (cob)
            {
                // A MAIZE COB with kernel rows, between two husk leaves.
                p.Ellipse(62, 104, 11, 26, new Color(0.98f, 0.82f, 0.22f));
                var gold = new Color(0.88f, 0.66f, 0.1f);
                // The kernel grid has rows at y 84 to 120 in steps of 6 (7 rows) and columns at x
                // 55, 60 and 65, giving 21 dots. All lie inside the cob ellipse, which spans x 51
                // to 73 and y 78 to 130.
                for (int r = 84; r < 126; r += 6)
                    for (int c = 55; c < 70; c += 5)
                        p.Ellipse(c, r, 1.6f, 1.6f, gold);
                // Husk lines start at x 52 and 72 and narrow to 60 and 66 at y 128, framing the
                // cob on both sides.
                p.Line(52, 82, 60, 128, 4, leaf2);
                p.Line(72, 82, 66, 128, 4, leaf2);
            }
            return p.ToTexture();
        }

        public static Texture2D Bag => _bag ?? (_bag = MakeBag());
        static Texture2D _bag;

        static Texture2D MakeBag()
        {
            var p = new PixelCanvas(128, 128, new Color(0.96f, 0.95f, 0.93f));
            // Mesh panel + red rim seam.
            p.Rect(28, 18, 100, 104, new Color(0.86f, 0.9f, 0.94f, 0.9f));
            // The red band covers rows 96 to 104, the panel's last 8 rows, and is drawn over the
            // panel.
            p.Rect(28, 96, 100, 104, new Color(0.85f, 0.2f, 0.25f));
            for (int i = 0; i < 7; i++)
            {
                // The modulo steps give fixed, scattered-looking positions. x is 46, 83, 80, 77,
                // 74, 71, 68 and y is 34, 57, 40, 63, 46, 69, 52, so every build places the items
                // identically.
                float x = 46 + (i * 37) % 40, y = 34 + (i * 23) % 40;
                // The red channel cycles through 0.30, 0.35 and 0.40 with i % 3. A small orange
                // spot is then placed 3 and 2 pixels off each item's centre.
                p.Ellipse(x, y, 13, 10, new Color(0.3f + (i % 3) * 0.05f, 0.55f, 0.22f));
                p.Ellipse(x + 3, y + 2, 3, 2, new Color(0.85f, 0.55f, 0.25f));
            }
            return p.ToTexture();
        }

        public static Texture2D Heart => _heart ?? (_heart = MakeHeart());
        static Texture2D _heart;

        static Texture2D MakeHeart()
        {
            var p = new PixelCanvas(64, 64, Color.clear);
            var r = new Color(0.95f, 0.25f, 0.35f);
            // The two radius-14 discs at x 22 and 42 sit symmetrically about the centre column 32.
            p.Ellipse(22, 40, 14, 14, r);
            p.Ellipse(42, 40, 14, 14, r);
            for (int y = 8; y < 40; y++)
            {
                // Each row's half-width grows 0.9 per row from y 8. Row 8 is a point, and row 39
                // spans 32 ± 27.9, roughly from 4 to 60, meeting the outer edges of the discs.
                float half = (y - 8) * 0.9f;
                p.Rect(32 - half, y, 32 + half, y + 1, r);
            }
            return p.ToTexture();
        }

        public static Texture2D Guy(bool open)
        {
            // A closed variant is returned when one is cached; otherwise it is built and stored.
            // The open variant is built once and reused through ??.
            if (!open && _guyShut is not null) return _guyShut;
            return open ? _guyOpen ?? (_guyOpen = MakeGuy(true)) : _guyShut = MakeGuy(false);
        }

        static Texture2D _guyOpen, _guyShut;

        // A cartoon guy at night in a red shirt. MOUTH CLOSED vs OPEN.
        static Texture2D MakeGuy(bool open)
        {
            var p = new PixelCanvas(256, 256, new Color(0.14f, 0.12f, 0.2f));   // night
            // Firefly x positions run from 20 in steps of 30, and y cycles through 230, 218 and
            // 206 with i % 3.
            for (int i = 0; i < 9; i++)          // fireflies
                p.Ellipse(20 + i * 30, 230 - (i % 3) * 12, 7, 7, new Color(1f, 0.85f, 0.3f, 0.8f));
            p.Rect(96, 0, 160, 70, new Color(0.85f, 0.25f, 0.3f));        // red shirt
            p.Rect(120, 60, 136, 84, new Color(0.95f, 0.78f, 0.6f));      // neck
            p.Ellipse(128, 130, 50, 58, new Color(0.95f, 0.78f, 0.6f));   // head
            p.Ellipse(128, 180, 54, 22, new Color(0.35f, 0.2f, 0.1f));    // hair
            p.Ellipse(108, 140, 9, 11, Color.white);                      // eyes
            p.Ellipse(148, 140, 9, 11, Color.white);
            p.Ellipse(110, 138, 4, 5, Color.black);
            p.Ellipse(146, 138, 4, 5, Color.black);
            p.Line(98, 156, 116, 152, 3, new Color(0.3f, 0.18f, 0.1f));   // brows
            p.Line(140, 152, 158, 156, 3, new Color(0.3f, 0.18f, 0.1f));
            // Only the mouth differs between the two variants; every other shape is identical.
            if (open)
            {
                p.Ellipse(128, 100, 16, 20, new Color(0.35f, 0.05f, 0.08f));  // wide open:
                p.Ellipse(128, 92, 9, 6, new Color(0.9f, 0.4f, 0.45f));       // tongue up
            }
            else
                p.Line(112, 104, 144, 104, 4, new Color(0.45f, 0.15f, 0.15f));// closed
            p.Rect(196, 20, 206, 120, new Color(0.25f, 0.25f, 0.28f));    // stand
            // The round top is centred at x 201, the midline of the stand rectangle from 196 to
            // 206.
            p.Ellipse(201, 128, 12, 15, new Color(0.15f, 0.15f, 0.17f));      // its round top
            return p.ToTexture();
        }

        public static Texture2D Face(int seed)
        {
            var r = new System.Random(seed);
            // Next scales NextDouble's [0, 1) into [a, b); for example, Next(52, 92) at 0.5 gives
            // 72. Every feature draws from the same generator in a fixed order, so adding,
            // removing or reordering a draw changes every later feature for a given seed.
            float Next(float a, float b) => a + (float)r.NextDouble() * (b - a);
            var p = new PixelCanvas(256, 256, new Color(0.93f, 0.94f, 0.97f));
            var skin = Color.HSVToRGB(Next(0.02f, 0.13f), Next(0.25f, 0.65f), Next(0.45f, 0.98f));
            // In about one case in six, the skin is recoloured with hue 0.2 to 0.35 instead of
            // 0.02 to 0.13.
            if (r.Next(6) == 0) skin = Color.HSVToRGB(Next(0.2f, 0.35f), Next(0.2f, 0.45f), Next(0.6f, 0.9f));
            float fw = Next(52, 92), fh = Next(70, 108), cx = 128 + Next(-8, 8), cy = 120f;
            p.Ellipse(cx, cy, fw, fh, skin);
            if (r.Next(2) == 0)                         // ears
            {
                // When ears are drawn, they sit at the face's horizontal edges, cx - fw and cx +
                // fw, and only the right ear gets a random vertical offset.
                p.Ellipse(cx - fw, cy, Next(10, 26), Next(16, 30), skin);
                p.Ellipse(cx + fw, cy + Next(-10, 10), Next(10, 26), Next(16, 30), skin);
            }
            var hair = Color.HSVToRGB(Next(0, 0.12f), Next(0.3f, 0.9f), Next(0.1f, 0.6f));
            // Style 0 draws a cap, 1 draws twelve strands spaced fw * 0.11 apart, 2 draws a single
            // tuft, and 3 draws no hair.
            int hairStyle = r.Next(4);                  // some bald, some with hair
            if (hairStyle == 0)
                p.Ellipse(cx, cy + fh * 0.75f, fw * 0.9f, fh * 0.35f, hair);
            if (hairStyle == 1)
                for (int i = 0; i < 12; i++)
                    p.Line(cx - fw * 0.6f + i * fw * 0.11f, cy + fh * 0.8f, cx - fw * 0.6f + i * fw * 0.11f + Next(-14, 14), cy + fh + Next(6, 30), 4, hair);
            if (hairStyle == 2)
                p.Ellipse(cx + Next(-20, 20), cy + fh * 0.9f, Next(14, 30), Next(10, 22), hair);
            // eyes
            float ey = cy + Next(5, 30), ex = Next(16, 40);
            float eyeL = Next(6, 22), eyeR = Next(6, 22);
            p.Ellipse(cx - ex, ey + Next(-6, 6), eyeL, eyeL * Next(0.6f, 1.3f), Color.white);
            p.Ellipse(cx + ex, ey + Next(-8, 8), eyeR, eyeR * Next(0.6f, 1.3f), Color.white);
            p.Ellipse(cx - ex + Next(-4, 4), ey + Next(-3, 3), eyeL * 0.45f, eyeL * 0.45f, Color.black);
            p.Ellipse(cx + ex + Next(-4, 4), ey + Next(-3, 3), eyeR * 0.45f, eyeR * 0.45f, Color.black);
            // In about one case in three, a single 6-pixel line in the hair colour spans both
            // eyes.
            if (r.Next(3) == 0) p.Line(cx - ex - eyeL, ey + eyeL + 6, cx + ex + eyeR, ey + eyeR + 6, 6, hair);
            // nose + mouth
            var shade = new Color(skin.r * 0.85f, skin.g * 0.7f, skin.b * 0.7f);
            p.Ellipse(cx + Next(-6, 6), ey - Next(18, 34), Next(7, 22), Next(9, 24), shade);
            // The mouth sits from cy by 35% to 60% of the face height and is equally likely to be
            // an ellipse or a slanted line.
            float my = cy - fh * Next(0.35f, 0.6f), mw = Next(14, 42);
            if (r.Next(2) == 0) p.Ellipse(cx, my, mw, Next(4, 14), new Color(0.45f, 0.12f, 0.15f));
            else p.Line(cx - mw, my + Next(-8, 8), cx + mw, my + Next(-8, 8), 5, new Color(0.45f, 0.12f, 0.15f));
            // The teeth are a fixed 8 by 8 white block just left of the centre line, drawn about
            // half the time.
            if (r.Next(2) == 0) p.Rect(cx - 6, my - 2, cx + 2, my + 6, Color.white);   // teeth
            // Draws 0 to 3 brown marks within the face's inner area.
            for (int i = r.Next(4); i > 0; i--)          // freckles / moles
                p.Ellipse(cx + Next(-fw * 0.7f, fw * 0.7f), cy + Next(-fh * 0.6f, fh * 0.3f), Next(3, 6), Next(3, 6), new Color(0.45f, 0.3f, 0.2f));
            return p.ToTexture();
        }
    }
}
