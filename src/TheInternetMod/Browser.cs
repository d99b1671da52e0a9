/*
 * Runs a fullscreen IMGUI browser overlay with a homepage and six joke pages. Update handles input
 * and animation each frame, and Draw paints the window and picks one page method from _site. Show
 * and Close flip Open and register or unregister the menu. Page click handlers change the shared
 * static counters and arrays directly. The end button closes the browser and starts a timed
 * sequence: EndTick deals damage after 1.6 seconds, DrawEnd fades a white screen, and DeadMouse
 * keeps the cursor free while the player is dead.
 */
using System;
using MelonLoader;
using UnityEngine;
using Il2CppScheduleOne.PlayerScripts;
using S2_NET.ZenroLix;
using Ui = S2_NET.FybCommon.FortifyApi;
using S2_NET.FybCommon;
using S2_NET.FybCommon.Bridges;

namespace TheInternetMod
{
    /// Six famously terrible sites. Open any of them, leave any of them.
    internal static class Browser
    {
        /// <summary>
        /// Update and Draw check this before any browser input or painting; only Show and Close
        /// change it.
        /// </summary>
        public static bool Open;
        /// <summary>
        /// Escape presses in the first 0.2 seconds after Show are ignored.
        /// </summary>
        static float _openedAt;

        /// <summary>
        /// Values 0 to 5 index Sites and choose the page drawn.
        /// </summary>
        static int _site = -1; // -1 = homepage

        // Trackable state for the pointless stuff.
        public static int Corn, Grams, Rated;
        /// <summary>
        /// Running total of the stars given, divided by Rated for the header average; ratings of 2,
        /// 4 and 5 give 11 / 3, shown as 3.7.
        /// </summary>
        static float _starSum;

        /// <summary>
        /// One site's header name, address-bar text, tagline and header colours.
        /// </summary>
        struct Site { public string Name, Url, Tag; public Color Bg, Fg; }
        /// <summary>
        /// The order matters: Go, Draw and the page methods refer to entries by the fixed indices 0
        /// to 5.
        /// </summary>
        static readonly Site[] Sites =
        {
            new Site{ Name="OnlyFans",  Url="www.onlyfans.lol",  Tag="Exclusive fan content. Six fans. All of them spin.",            Bg=new Color(.16f,.62f,.90f), Fg=Color.white },
            new Site{ Name="Corn Hub",  Url="www.cornhub.farm",  Tag="The internet's biggest corn field. Pluck responsibly.",         Bg=new Color(.98f,.76f,.12f), Fg=new Color(.10f,.25f,.08f) },
            new Site{ Name="Instagrams",Url="www.instagrams.weed",Tag="Tap a gram. Watch the number go up. #blessed",               Bg=new Color(.82f,.25f,.55f), Fg=Color.white },
            new Site{ Name="YouTune",   Url="www.youtune.tv",    Tag="One guy. One song. Millions of views. Probably.",               Bg=new Color(.86f,.12f,.12f), Fg=Color.white },
            new Site{ Name="FaceFuck",  Url="www.facefuck.com",  Tag="Rate faces only a mother could love.",                          Bg=new Color(.24f,.36f,.66f), Fg=Color.white },
            new Site{ Name="NEWS",      Url="www.news.hp",       Tag="BREAKING: The world can now be ended with one button.",         Bg=new Color(.12f,.12f,.14f), Fg=new Color(1f,.30f,.25f) },
        };

        // OnlyFans state: 6 fans that can each be on or off.
        static readonly bool[]  _fanOn = new bool[6];
        /// <summary>
        /// Spin rate in degrees per second, which Update eases toward the target so the fans spin
        /// up and wind down.
        /// </summary>
        static readonly float[] _fanSpeed = new float[6];
        /// <summary>
        /// Blade rotation in degrees, kept in [0, 360) by the modulo and passed to
        /// PixelCanvas.Draw.
        /// </summary>
        static readonly float[] _fanAngle = new float[6];
        static readonly string[] FanNames = { "@BreezyBetty", "@TurboTina", "@ChillWillie", "@DraftyDan", "@GustyGus", "@OscillatingOlga" };

        // Corn cobs regrow.
        static readonly float[] _cornBack = new float[18];
        /// <summary>
        /// Time each bag was last tapped; its heart shows while less than 0.6 seconds have passed
        /// since then.
        /// </summary>
        static readonly float[] _heartAt = new float[9];

        // FaceFuck state.
        static int _face = 1;
        /// <summary>
        /// Display line that NextFace builds from the same seed it passes to the face generator.
        /// </summary>
        static string _faceName = "";
        /// <summary>
        /// NextFace destroys the previous texture before making a new one, and Go creates the first
        /// one when page 4 opens.
        /// </summary>
        static Texture2D _faceTex;

        // END THE WORLD state.
        static float _endAt = -1f;
        /// <summary>
        /// Makes sure EndTick applies the damage once per end sequence; it is cleared when the
        /// sequence finishes.
        /// </summary>
        static bool _killed;

        // --------------------------------------------------------------
        public static void Show()
        {
            // Repeat calls while open do nothing, so the current site and the open time are not
            // reset.
            if (Open) return;
            Open = true;
            _site = -1;
            _openedAt = Time.unscaledTime;
            // Uses the same menu id that Close passes to CloseMenu.
            Ui.OpenMenu("net_desk");
        }

        /// <summary>
        /// Does nothing unless open, so News, DevEnd and Reset can call it without checking first.
        /// </summary>
        public static void Close()
        {
            if (!Open) return;
            Open = false;
            Tune.Play(false);
            Ui.CloseMenu("net_desk");
        }

        /// <summary>
        /// Must run once per frame. The end sequence and the dead-cursor watch run before the Open
        /// check, so they keep going after the browser has closed.
        /// </summary>
        public static void Update()
        {
            if (_endAt > 0f) { EndTick(); }
            if (_deadWatch) { DeadMouse(); }
            if (!Open) return;
            // Escape first backs out of a site to the homepage, and closes the browser only from
            // the homepage.
            if (Time.unscaledTime - _openedAt > .20f && Ui.KeyDown(KeyCode.Escape))
            {
                if (_site >= 0) Go(-1); else Close();
                // Returning here skips the fan and music update for this frame.
                return;
            }

            // fans spin up and wind down
            for (int i = 0; i < 6; i++)
            {
                // When on, the target is 900 deg/s for fan 0, rising to 1350 for fan 5, and zero
                // when off; at 600 deg/s of change per second, fan 0 needs 1.5 seconds to reach
                // speed.
                _fanSpeed[i] = Mathf.MoveTowards(_fanSpeed[i], _fanOn[i] ? 900f + i * 90f : 0f, Time.unscaledDeltaTime * 600f);
                // Unscaled time keeps the fans turning whatever Time.timeScale is.
                _fanAngle[i] = (_fanAngle[i] + _fanSpeed[i] * Time.unscaledDeltaTime) % 360f;
            }

            // Called every frame with whether page 3 is showing; Close also passes false.
            Tune.Play(_site == 3); // music as you're watching YouTune.
        }

        static void Go(int site)
        {
            _site = site;
            // Builds the first face lazily, so the portrait and name exist before FaceFuck draws
            // them.
            if (site == 4 && _faceTex == null) NextFace();
        }

        // --------------------------------------------------------------
        public static void Draw()
        {
            // While an end sequence runs, only the white fade is drawn, even if the browser is
            // open.
            if (_endAt > 0f) { DrawEnd(); return; }
            if (!Open) return;

            // The window takes 86% of the screen, capped at 1400 by 860; on 1920 by 1080 it is
            // 1400 by 860 with its corner at (260, 110).
            float w = Mathf.Min(Screen.width * .86f, 1400f);
            float h = Mathf.Min(Screen.height * .86f, 860f);
            var win = new Rect((Screen.width - w) / 2f, (Screen.height - h) / 2f, w, h);
            // Dims the whole screen behind the window.
            Ui.UiFill(new Rect(0, 0, Screen.width, Screen.height), new Color(0, 0, 0, .45f));
            Ui.UiFill(win, new Color(.93f, .93f, .95f));

            // browser chrome: a URL bar you can actually read
            var bar = new Rect(win.x, win.y, w, 48f);
            Ui.UiFill(bar, new Color(.20f, .21f, .24f));
            // Back and Home both return to the homepage; the back button's first flag is true only
            // while a site is open.
            if (Ui.UiButton(new Rect(bar.x + 10, bar.y + 8, 40, 32), "<", _site >= 0, false, 17)) Go(-1);
            if (Ui.UiButton(new Rect(bar.x + 56, bar.y + 8, 72, 32), "Home", true, false, 17)) Go(-1);
            // Leaves 140 pixels on the left for the two buttons and 120 on the right for Close.
            var addr = new Rect(bar.x + 140, bar.y + 9, w - 260f, 30f);
            Ui.UiFill(addr, new Color(.97f, .97f, .98f));
            Ui.UiText(new Rect(addr.x + 12, addr.y, addr.width - 20, addr.height),
                      _site < 0 ? "home.theinternet" : Sites[_site].Url, 15, new Color(.25f, .25f, .30f), TextAnchor.MiddleLeft, false);
            // Returning right after Close stops any page being drawn in the same frame.
            if (Ui.UiButton(new Rect(bar.xMax - 108, bar.y + 8, 98, 32), "Close (Esc)", true, false, 17)) { Close(); return; }

            // The page area sits under the 48 pixel bar, and every page method lays out inside it.
            var page = new Rect(win.x, win.y + 48f, w, h - 48f);

            // Any index above 4 falls through to News.
            if (_site < 0) Home(page);
            else if (_site == 0) OnlyFans(page);
            else if (_site == 1) CornHub(page);
            else if (_site == 2) Instagrams(page);
            else if (_site == 3) YouTune(page);
            else if (_site == 4) FaceFuck(page);
            else News(page);
        }

        // --------------------------------------------------------------
        static void Header(Rect page, Site s, string right = null)
        {
            // Every site page keeps the top 64 pixels for this band and lays out its content below
            // page.y + 64.
            var head = new Rect(page.x, page.y, page.width, 64f);
            Ui.UiFill(head, s.Bg);
            Ui.UiText(new Rect(head.x + 24, head.y, 420, head.height), s.Name, 34, s.Fg, TextAnchor.MiddleLeft, true);
            // Optional right-aligned status text, used for the counters.
            if (right != null) Ui.UiText(new Rect(head.xMax - 520, head.y, 496, head.height), right, 17, s.Fg, TextAnchor.MiddleRight, true);
        }

        static void Home(Rect page)
        {
            Ui.UiText(new Rect(page.x, page.y + 18, page.width, 50), "The Internet", 38, new Color(.18f, .20f, .25f), TextAnchor.MiddleCenter, true);
            Ui.UiText(new Rect(page.x, page.y + 62, page.width, 26), "Everything worth seeing. Six things, to be exact.", 16,
                      new Color(.40f, .42f, .48f), TextAnchor.MiddleCenter, false);

            // Three columns by two rows, at most 1100 wide, with 20 pixel gaps. An 812 pixel high
            // page gives cards 353.3 wide and 326 high.
            float pw = Mathf.Min(page.width - 80, 1100f);
            float tw = (pw - 40f) / 3f, th = (page.height - 160f) / 2f;
            float ox = page.x + (page.width - pw) / 2f, oy = page.y + 110f;
            for (int i = 0; i < 6; i++)
            {
                var s = Sites[i];
                // i % 3 picks the column and i / 3 the row, so card 4 is the middle column of the
                // second row.
                var card = new Rect(ox + (i % 3) * (tw + 20f), oy + (i / 3) * (th + 20f), tw, th);
                bool hot = S2_NET.ZenroLix.Ui.Hover(card);
                // On hover the card mixes 12% white into the site colour.
                Ui.UiFill(card, hot ? Color.Lerp(s.Bg, Color.white, .12f) : s.Bg);
                Ui.UiText(new Rect(card.x, card.y + card.height * .18f, card.width, card.height * .40f), s.Name, 40, s.Fg, TextAnchor.MiddleCenter, true);
                Ui.UiText(new Rect(card.x + 16, card.y + card.height * .60f, card.width - 32, card.height * .30f), s.Tag, 15, s.Fg, TextAnchor.UpperCenter, false);
                // Go only sets _site; the rest of this loop still draws the homepage, and the new
                // page appears on the next Draw.
                if (S2_NET.ZenroLix.Ui.Click(card)) Go(i);
            }
        }

        static void OnlyFans(Rect page)
        {
            // Counts the subscribed fans each frame for the header.
            int on = 0; foreach (var v in _fanOn) if (v) on++;
            Header(page, Sites[0], on + " of 6 fans spinning for you");

            // Three columns by two rows under the 64 pixel header, with 20 pixel margins and gaps.
            float tw = (page.width - 80f) / 3f, th = (page.height - 64f - 60f) / 2f;
            for (int i = 0; i < 6; i++)
            {
                var card = new Rect(page.x + 20 + (i % 3) * (tw + 20f), page.y + 84 + (i / 3) * (th + 20f), tw, th);
                Ui.UiFill(card, Color.white);

                // the fan itself
                float s = Mathf.Min(card.width * .5f, card.height - 70f);
                // The body is 0.8s wide and s tall, centred in the card; the blades are a 0.66s
                // square centred near its top, so they turn about their own centre.
                var fan = new Rect(card.center.x - s * .4f, card.y + 12, s * .8f, s);
                // The rotation comes from _fanAngle, which Update advances.
                PixelCanvas.Draw(new Rect(fan.x + fan.width * .5f - s * .33f, fan.y + s * .025f, s * .66f, s * .66f), ProceduralArt.FanBlades, _fanAngle[i]);
                PixelCanvas.Draw(fan, ProceduralArt.FanBody);

                Ui.UiText(new Rect(card.x + 14, card.yMax - 54, card.width * .55f, 40), FanNames[i], 16, new Color(.2f, .22f, .28f), TextAnchor.MiddleLeft, true);
                // The label and highlight follow the fan's state; a click toggles it, and Update
                // then eases the speed.
                if (Ui.UiButton(new Rect(card.xMax - 150, card.yMax - 52, 136, 38), _fanOn[i] ? "Unsubscribe" : "Subscribe", true, _fanOn[i], 15))
                    _fanOn[i] = !_fanOn[i];
            }
        }

        static void CornHub(Rect page)
        {
            Header(page, Sites[1], "Corn plucked: " + Corn);
            Ui.UiFill(new Rect(page.x, page.y + 64, page.width, page.height - 64), new Color(.55f, .75f, .95f)); // sky

            Ui.UiFill(new Rect(page.x, page.yMax - 120f, page.width, 120f), new Color(.45f, .32f, .18f)); // soil

            // Dividing by 9.75 leaves room for nine stalks per row, a half-stalk shift for the
            // second row and small margins; sh is half the height above the soil.
            float sw = page.width / 9.75f, sh = (page.height - 120f) / 2f;
            for (int i = 0; i < 18; i++)
            {
                // Indices 0 to 8 form the first row and 9 to 17 the second, shifted right by half
                // a stalk and down by 0.6 of sh.
                var p = new Rect(page.x + sw * .10f + (i % 9) * sw + (i / 9) * sw * .5f,
                                 page.y + 70f + (i / 9) * sh * .6f, sw, sh * 1.15f);
                // A cob is ready once the clock passes its regrow time; every entry starts at
                // zero, so all cobs are ready at first.
                bool ready = Time.unscaledTime >= _cornBack[i];
                PixelCanvas.Draw(p, ready ? ProceduralArt.StalkCob : ProceduralArt.Stalk);
                // Plucking sets the regrow time 20 seconds ahead and counts the cob.
                if (ready && S2_NET.ZenroLix.Ui.Click(p)) { _cornBack[i] = Time.unscaledTime + 20f; Corn++; }
            }
            Ui.UiText(new Rect(page.x, page.yMax - 40, page.width, 30), "Click a cob to pluck it. They grow back in 20 seconds. Categories: Sweet  Popcorn  Candy  On the cob",
                      15, Color.white, TextAnchor.MiddleCenter, false);
        }

        static void Instagrams(Rect page)
        {
            // Integer division: 55 grams shows 1 oz and 56 shows 2.
            Header(page, Sites[2], Grams + " gram" + (Grams == 1 ? "" : "s") + "   " + (Grams / 28) + " oz");
            // The tile side is the smaller of the sizes that fit three tiles across and three
            // down.
            float s = Mathf.Min((page.width - 120f) / 3f, (page.height - 64f - 60f) / 3f);     // squares
            // Centres the grid horizontally: three tiles plus two 20 pixel gaps.
            float gx = page.x + (page.width - s * 3f - 40f) / 2f;
            for (int i = 0; i < 9; i++)
            {
                var tile = new Rect(gx + (i % 3) * (s + 20f), page.y + 84 + (i / 3) * (s + 10f), s, s);
                PixelCanvas.Draw(tile, ProceduralArt.Bag);
                var tag = new Rect(tile.x, tile.yMax - 34, tile.width, 30);
                Ui.UiText(tag, "1g  #" + (i == 0 ? "blessed" : i == 4 ? "loud" : i == 8 ? "gassy" : "dank"), 14,
                          new Color(.25f, .25f, .30f), TextAnchor.MiddleCenter, false);

                // heart pop
                float dt = Time.unscaledTime - _heartAt[i];
                // Over its 0.6 seconds the heart grows from 0.35 to 0.59 of the tile and rises 18
                // pixels.
                if (dt < .6f)
                {
                    float sz = s * (.35f + dt * .40f);
                    PixelCanvas.Draw(new Rect(tile.center.x - sz / 2, tile.center.y - sz / 2 - dt * 30f, sz, sz), ProceduralArt.Heart);
                }
                // Each tap adds one gram and restarts that tile's heart.
                if (S2_NET.ZenroLix.Ui.Click(tile)) { Grams++; _heartAt[i] = Time.unscaledTime; }
            }
        }

        static void YouTune(Rect page)
        {
            Header(page, Sites[3]);
            // The player is the widest 16:9 box that fits both the page width and the height minus
            // 200.
            float vw = Mathf.Min(page.width - 80f, (page.height - 200f) * 16f / 9f);
            float vh = vw * 9f / 16f;
            var player = new Rect(page.x + (page.width - vw) / 2f, page.y + 80, vw, vh);
            Ui.UiFill(player, Color.black);

            // One mouth value drives the sprite, open above 0.35, and the "la" text, shown above
            // 0.3 while unmuted.
            float mouth = Tune.Mouth();
            // The singer is a square as tall as the player, centred horizontally in it.
            var guy = new Rect(player.center.x - vh / 2f, player.y, vh, vh);   // square body, video player
            PixelCanvas.Draw(guy, ProceduralArt.Guy(mouth > .35f));
            if (!Tune.Muted && mouth > .3f)
                Ui.UiText(new Rect(guy.xMax - 20, guy.y + vh * .2f, 80, 40), "la", 26 + (int)(mouth * 10),
                          new Color(1f, .9f, .4f), TextAnchor.MiddleCenter, true);

            Ui.UiText(new Rect(player.x, player.yMax + 6, player.width * .7f, 30), "Guy Sings A Song About Nothing (Official Video)",
                      19, new Color(.12f, .12f, .14f), TextAnchor.MiddleLeft, true);
            Ui.UiText(new Rect(player.x, player.yMax + 34, player.width * .6f, 24),
                      "4,206,969 views   uploaded 3 hours ago   12 comments, all \"first\"", 14,
                      new Color(.4f, .4f, .45f), TextAnchor.MiddleLeft, false);
            // Only flips Tune.Muted; Update still starts and stops playback.
            if (Ui.UiButton(new Rect(player.xMax - 150, player.yMax + 10, 150, 40), Tune.Muted ? "Unmute" : "Mute him", true, Tune.Muted, 16))
                Tune.Muted = !Tune.Muted;
        }

        static void NextFace()
        {
            // Seed in 1 to 999999, used for the texture and for the System.Random that builds the
            // name.
            _face = UnityEngine.Random.Range(1, 1000000);
            // Destroys the old texture before replacing it.
            if (_faceTex != null) UnityEngine.Object.Destroy(_faceTex);
            _faceTex = ProceduralArt.Face(_face);
            var rng = new System.Random(_face);
            // Draws a first name, a last name and an age from 19 to 70, since Next excludes its
            // upper bound.
            _faceName = First[rng.Next(First.Length)] + " " + Last[rng.Next(Last.Length)] + ", " + rng.Next(19, 71) + ", Hyland Point";
        }

        static readonly string[] First = { "Gary", "Brenda", "Dwayne", "Lorna", "Kevin", "Mildred", "Chad", "Doreen", "Todd", "Bev", "Rusty", "Gail", "Wendell", "Pam" };
        static readonly string[] Last  = { "Nubbins", "Crumb", "Wartley", "Snodgrass", "Pickle", "Gristle", "Bunyan", "Moldoon", "Fumble", "Slackjaw" };

        static void FaceFuck(Rect page)
        {
            // The average appears only when Rated is above zero, so it never divides by zero.
            Header(page, Sites[4], Rated > 0 ? "You've rated " + Rated + " face" + (Rated == 1 ? "" : "s") + ", average " + (_starSum / Rated).ToString("0.0") + " stars" : "Be honest. They can't see you.");

            // The portrait side is limited by the page height left after the header and the rating
            // row, and by 45% of the page width.
            float s = Mathf.Min(page.height - 64f - 150f, page.width * .45f);
            var portrait = new Rect(page.center.x - s / 2f - 20f, page.y + 80, s + 40f, s + 120f);
            Ui.UiFill(portrait, Color.white);
            PixelCanvas.Draw(new Rect(portrait.x + 20, portrait.y + 20, s, s), _faceTex);
            Ui.UiText(new Rect(portrait.x, portrait.y + s + 24, portrait.width, 28), _faceName, 17, new Color(.18f, .20f, .28f), TextAnchor.MiddleCenter, true);

            float bw = 64f, gap = 8f;
            // Centres five 64 pixel buttons with 8 pixel gaps, 352 pixels in all, under the
            // portrait.
            float ox = portrait.center.x - (5 * bw + 4 * gap) / 2f;
            for (int i = 1; i <= 5; i++)
            {
                if (Ui.UiButton(new Rect(ox + (i - 1) * (bw + gap), portrait.y + s + 60, bw, 40), i + " star" + (i == 1 ? "" : "s"), true, false, 13))
                {
                    // A rating adds to the count and the sum, then replaces the face at once.
                    Rated++; _starSum += i; NextFace();
                }
            }
        }

        static void News(Rect page)
        {
            // The header shows the local weekday name.
            Header(page, Sites[5], System.DateTime.Now.ToString("dddd") + " edition");
            Ui.UiText(new Rect(page.x + 40, page.y + 90, page.width - 80, 70), "SCIENTISTS: THE WORLD CAN NOW BE ENDED WITH ONE BUTTON", 34,
                      new Color(.10f, .10f, .12f), TextAnchor.MiddleCenter, true);
            Ui.UiText(new Rect(page.x + 80, page.y + 170, page.width - 160, 80),
                      "Officials confirmed Tuesday that a large red button labeled END THE WORLD has been placed on this website \"for transparency.\" Experts urge residents not to press it. Residents have been pressing it.",
                      17, new Color(.3f, .3f, .34f), TextAnchor.UpperCenter, false);

            // Drawn by hand as a filled rect with a darker 6 pixel border, with clicks read from
            // the rect.
            var btn = new Rect(page.center.x - 180f, page.y + 290f, 360f, 110f);
            bool hot = S2_NET.ZenroLix.Ui.Hover(btn);
            Ui.UiFill(new Rect(btn.x - 6, btn.y - 6, btn.width + 12, btn.height + 12), new Color(.35f, .02f, .02f));
            Ui.UiFill(btn, hot ? new Color(1f, .15f, .10f) : new Color(.85f, .05f, .05f));
            Ui.UiText(btn, "END THE WORLD", 34, Color.white, TextAnchor.MiddleCenter, true);
            Ui.UiText(new Rect(page.x, btn.yMax + 20, page.width, 26), "(You will die and have to load your last save.)", 14,
                      new Color(.45f, .45f, .50f), TextAnchor.MiddleCenter, false);

            // Close stops the song and hides the browser; setting _endAt then lets EndTick and
            // DrawEnd run from the next Update and Draw.
            if (S2_NET.ZenroLix.Ui.Click(btn)) { Close(); _endAt = Time.unscaledTime; TheInternetCore.Log?.Msg("The Internet: someone pressed END THE WORLD."); }
        }

        // --------------------------------------------------------------
        static void EndTick()
        {
            float t = Time.unscaledTime - _endAt;
            // At 1.6 seconds, while the fade is fully white, the damage is applied once.
            if (!_killed && t > 1.6f)
            {
                _killed = true;
                _deadWatch = true; // keep the mouse loose after the fade
                try
                {
                    var p = Player.Local;
                    // Any exception is logged, so the sequence still runs to its end.
                    if (p != null) p.Health.TakeDamage(99999f, false, false);
                }
                catch (Exception e) { TheInternetCore.Log?.Warning("END THE WORLD: " + e.Message); }
            }
            // After 3.2 seconds the sequence ends and can start again; _deadWatch stays set, so
            // DeadMouse keeps running.
            if (t > 3.2f) { _endAt = -1f; _killed = false; }
        }

        // Dying in this game does not free the mouse. So poll: while the
        // local player is down, keep the pointer loose.
        static bool _deadWatch;
        /// <summary>
        /// Stops watching only when the player is alive and no end sequence is running.
        /// </summary>
        static void DeadMouse()
        {
            bool dead = false;
            // Any failure reading the player counts as alive.
            try { var p = Player.Local; dead = p != null && !p.Health.IsAlive; } catch { }
            if (!dead) { if (_endAt < 0f) { _deadWatch = false; } return; }
            // They are watching the world not end. Let go of the pointer so
            // they can reload, for as long as they are dead.
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        static void DrawEnd()
        {
            float t = Time.unscaledTime - _endAt;
            // Alpha rises from 0 to 1 over the first 0.25 seconds, holds at 1, then falls back to
            // 0 between 2.6 and 3.2 seconds; at 2.9 seconds it is 0.5.
            float a = t < .25f ? t / .25f : t > 2.6f ? Mathf.Clamp01((3.2f - t) / .6f) : 1f;
            Ui.UiFill(new Rect(0, 0, Screen.width, Screen.height), new Color(1, 1, 1, a));
            Ui.UiText(new Rect(0, Screen.height * .42f, Screen.width, 80),
                      "THE WORLD HAS ENDED", 48, new Color(.10f, .10f, .10f, a), TextAnchor.MiddleCenter, true);
        }

        /// <summary>
        /// Starts the same end sequence as the button, without opening the page, and returns a
        /// status string.
        /// </summary>
        internal static string DevEnd() { Close(); _endAt = Time.unscaledTime; return "ending"; }

        /// <summary>
        /// Returns the browser, the end sequence, the cursor watch and the music to idle; the
        /// counters and the current face are kept.
        /// </summary>
        public static void Reset() { if (Open) Close(); _endAt = -1f; _killed = false; _deadWatch = false; Tune.Reset(); }
    }
}
