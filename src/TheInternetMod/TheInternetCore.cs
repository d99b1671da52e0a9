/*
 * Registers a computer desk in the item catalog at startup and wires its price, use handler and
 * busy state into the shared Kit and Host helpers. OnInitializeMelon does all the setup and only
 * then sets Host.Ok, so OnGUI draws nothing if any earlier step threw. Each frame, OnUpdate runs
 * the UI captures, Browser.Update and Desk.Update once Host.Update allows it. OnGUI draws the key
 * prompts while the browser is closed, and always draws the browser. The Dev methods share
 * _devDesk, the last desk they placed, which DevPlaceUp and DevShot then move or photograph.
 */
using System;
using System.Collections.Generic;
using MelonLoader;
using S2_NET.FybCommon;
using S2_NET.PrivonorCommon;
using S2_NET.ZenroLix;
using UnityEngine;

namespace TheInternetMod
{
    public sealed class TheInternetCore : MelonMod
    {
        internal const string DeskId = "net_desk";
        /// <summary>
        /// Set from LoggerInstance at startup so static helpers such as Tune can log; it stays null
        /// until then.
        /// </summary>
        internal static MelonLogger.Instance Log;
        static MelonPreferences_Entry<float> _price;
        /// <summary>
        /// The last desk placed by DevPlace or DevPlaceFace; DevPlaceUp and DevShot act on it.
        /// </summary>
        static GameObject _devDesk;

        public override void OnInitializeMelon()
        {
            Log = LoggerInstance;
            try
            {
                Host.Init(this, "TheInternet", "The Internet", "net_", null, Loaded, Unloaded);
                var category = MelonPreferences.GetCategory("TheInternet")
                         ?? MelonPreferences.CreateCategory("TheInternet", "The Internet");
                _price = category.CreateEntry("PriceMultiplier", 1f, "Price multiplier",
                    "Multiplies the computer desk's price (1 = $5,000, 0 = free).");
                // The delegate reads the preference each time Kit calls it, so a changed
                // multiplier takes effect without a restart; 0.5 gives $2,500, and a missing entry
                // counts as 1.
                Kit.PriceMultiplier = () => _price?.Value ?? 1f;
                FortifyApi.SetNotifyIcon(DeskId);

                Catalog.Add(new ItemSpec
                {
                    Id = DeskId, Name = "Computer Desk", Kind = PlaceKind.Ground,
                    Price = 5000f, RotateStep = 90f, StackLimit = 1,
                    IconColor = new Color(0.20f, 0.45f, 0.75f),
                    BuildModel = Desk.Build, FitLift = 0f,
                    Description = "A desk with a computer on it, connected to The Internet: OnlyFans, Corn Hub, Instagrams, YouTune, FaceFuck and NEWS. Walk up and press E to browse.",
                });
                // Kit looks up the use handler by item id.
                Kit.Use[DeskId] = Use;
                Kit.Busy = () => Browser.Open;
                // Set last, so a throw in any earlier step leaves Host.Ok false and OnGUI returns
                // at once.
                Host.Ok = true;
                LoggerInstance.Msg("The Internet loaded. The Computer Desk is for sale at Dan's Hardware and Handy Hank's Hardware.");
            }
            catch (Exception e) { LoggerInstance.Error("The Internet couldn't start: " + e.Message + ". It needs MelonLoader 0.7 and S1API (Bars fork) 3.2.3 or newer."); }
        }

        /// <summary>
        /// Returns true with a prompt on every call. The browser opens only on the frame the use
        /// key goes down, not while it is held. The four spaces between the two prompts are the
        /// separator that NativeHint splits on.
        /// </summary>
        static bool Use(Placement.Placed p, RaycastHit hit, out string hint)
        {
            hint = $"[{FortifyApi.UseKey}] Use computer    [Hold RMB] Pick up";
            if (FortifyApi.KeyDown(FortifyApi.UseKey)) Browser.Show();
            return true;
        }

        // Place a desk, then move it up/down - test scaffolding.
        internal static string DevPlaceUp(string up)
        {
            string r = DevPlace();
            // Invariant culture makes "0.5" parse the same on every locale. A bad number is
            // swallowed, and the desk stays where DevPlace put it.
            try { if (_devDesk != null) _devDesk.transform.position += Vector3.up * float.Parse(up, System.Globalization.CultureInfo.InvariantCulture); }
            catch { }
            return r;
        }

        // Place a desk in front of the player, for testing the model.
        internal static string DevPlace()
        {
            try
            {
                var pl = Il2CppScheduleOne.PlayerScripts.Player.Local;
                // snap to the nearest 90 deg so the desk's collider always matches its model footprint
                float yaw = Mathf.Round(Camera.main.transform.eulerAngles.y / 90f) * 90f;
                var rot = Quaternion.Euler(0f, yaw, 0f);
                // The desk goes 1.7 m ahead along the snapped yaw. For example, a camera yaw of
                // 130 gives 130/90 = 1.44, which rounds to 1, so the yaw is 90 and the desk lands
                // 1.7 m along +x.
                var pos = pl.transform.position + rot * Vector3.forward * 1.7f;
                ItemSpec spec = null;
                // Keeps the last spec whose Id matches; if none matches, spec stays null and is
                // passed on as is.
                foreach (var s in Catalog.Items) if (s.Id == DeskId) spec = s;
                var p = Placement.PlaceFree(spec, pos, rot);
                _devDesk = p?.Go;
                return "placed at " + pos.ToString("F2") + " yaw " + yaw;
            }
            catch (Exception e) { return e.Message; }
        }
        internal static string DevShot(string name, string side)
        {
            try
            {
                if (_devDesk == null) return "no desk";
                // "r" puts the camera 1.5 m to the desk's right and anything else puts it 1.5 m to
                // its left; -2.1 on z places it on the keyboard side.
                var t = _devDesk.transform; float sd = side == "r" ? 1.5f : -1.5f;
                var tmp = new GameObject("net_devcam"); var cam = tmp.AddComponent<Camera>();
                cam.fieldOfView = 55f; cam.nearClipPlane = 0.05f;
                tmp.transform.position = t.position + t.rotation * new Vector3(sd, 1.55f, -2.1f);
                tmp.transform.LookAt(t.position + Vector3.up * 0.85f);
                // Renders one frame into an off-screen target. ReadPixels copies from whatever
                // RenderTexture.active is, so active is pointed at rt first and cleared
                // afterwards.
                var rt = new RenderTexture(1920, 1080, 24); cam.targetTexture = rt; cam.Render();
                RenderTexture.active = rt;
                var tex = new Texture2D(1920, 1080, TextureFormat.RGB24, false);
                tex.ReadPixels(new Rect(0, 0, 1920, 1080), 0, 0); tex.Apply();
                RenderTexture.active = null; cam.targetTexture = null;
                UnityEngine.Object.Destroy(tmp); rt.Release(); UnityEngine.Object.Destroy(rt);
                string dir = System.IO.Path.Combine(MelonLoader.Utils.MelonEnvironment.UserDataDirectory, "Shots");
                System.IO.Directory.CreateDirectory(dir);
                // Writes UserData/Shots/<name>.png, replacing any earlier shot with that name.
                System.IO.File.WriteAllBytes(System.IO.Path.Combine(dir, name + ".png"), ImageConversion.EncodeToPNG(tex));
                UnityEngine.Object.Destroy(tex);
                return "shot " + name;
            }
            catch (Exception e) { return e.Message; }
        }

        // Key prompts: a dark framed box for the key, white shadowed text for the action.
        static void NativeHint(string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            // Splits on four spaces. With the use key E, "[E] Use computer    [Hold RMB] Pick up"
            // gives ("E", "Use computer") and ("Hold RMB", "Pick up"); a segment without brackets
            // gets an empty key and draws no box.
            var parts = new List<(string g, string act)>();
            foreach (string raw in text.Split(new[] { "    " }, StringSplitOptions.RemoveEmptyEntries))
            {
                string seg = raw.Trim();
                if (seg.StartsWith("[") && seg.IndexOf(']') > 0)
                    parts.Add((seg.Substring(1, seg.IndexOf(']') - 1), seg.Substring(seg.IndexOf(']') + 1).Trim()));
                else parts.Add(("", seg));
            }
            float y = Screen.height * 0.585f;
            foreach (var pr in parts)
            {
                bool words = pr.g.Length > 1;
                // A single-character key gets a square 26 px box, while longer labels grow with
                // their length, so "Hold RMB" is 10 + 8 × 8.5 = 78 px wide.
                float gw = words ? 10f + pr.g.Length * 8.5f : 26f;
                float gh = 26f, aw = 12f * pr.act.Length + 10f, gap = 10f;
                // The widths are estimates from character counts, used to centre the key box and
                // the action text together across the screen.
                float x = Screen.width * 0.5f - (gw + gap + aw) * 0.5f;
                if (pr.g.Length > 0)
                {
                    var gr = new Rect(x, y, gw, gh);
                    S2_NET.PrivonorCommon.Ui.Fill(gr, new Color(0.22f, 0.22f, 0.24f, 0.92f));
                    S2_NET.PrivonorCommon.Ui.Frame(gr, new Color(0.75f, 0.75f, 0.78f, 0.9f), 1f);
                    S2_NET.PrivonorCommon.Ui.Text(gr, pr.g, words ? 13 : 16, Color.white, TextAnchor.MiddleCenter, true, false);
                    x += gw + gap;
                }
                // The action text is drawn twice: a 60% black copy one pixel down and right, then
                // white on top, which gives it a shadow.
                var tr = new Rect(x + 1, y + 1, aw, gh);
                S2_NET.PrivonorCommon.Ui.Text(tr, pr.act, 21, new Color(0f, 0f, 0f, 0.60f), TextAnchor.MiddleLeft, true, false);
                tr.x -= 1; tr.y -= 1; S2_NET.PrivonorCommon.Ui.Text(tr, pr.act, 21, Color.white, TextAnchor.MiddleLeft, true, false);
                // Rows stack downward from 58.5% of the screen height, 34 px apart.
                y += gh + 8;
            }
        }

        internal static string DevPlaceFace(string up)
        {
            try
            {
                var pl = Il2CppScheduleOne.PlayerScripts.Player.Local;
                Vector3 f = Camera.main.transform.forward; f.y = 0f; f.Normalize();
                // The camera's forward is flattened onto the ground, so the desk sits 1.3 m ahead
                // horizontally, faces the same way and is raised by up metres, with no 90°
                // snapping.
                var pos = pl.transform.position + f * 1.3f + Vector3.up * float.Parse(up, System.Globalization.CultureInfo.InvariantCulture);
                ItemSpec spec = null;
                foreach (var s in Catalog.Items) if (s.Id == DeskId) spec = s;
                var p = Placement.PlaceFree(spec, pos, Quaternion.LookRotation(f));
                _devDesk = p?.Go;
                return "placed at " + pos.ToString("F2");
            }
            catch (Exception e) { return e.Message; }
        }

        static void Loaded() { }
        /// <summary>
        /// Closes the browser when Host unloads.
        /// </summary>
        static void Unloaded() { Browser.Reset(); }

        public override void OnUpdate()
        {
            if (!Host.Update()) return;
            // Each capture has its own try, so a failure in one doesn't stop the other capture or
            // the updates below.
            try { S2_NET.ZenroLix.Ui.Capture(); } catch { }
            try { S2_NET.PrivonorCommon.Ui.Capture(); } catch { }
            try { Browser.Update(); Desk.Update(); }
            catch (Exception e) { LoggerInstance.Warning("The Internet: " + e.Message); }
        }

        public override void OnGUI()
        {
            if (!Host.Ok || !FortifyApi.InGame) return;
            // The prompts and the pickup display are left off while the browser is open.
            if (!Browser.Open)
            {
                try { NativeHint(Placement.Hint); PickupHold.Draw(); } catch { }
            }
            try { Browser.Draw(); } catch (Exception e) { LoggerInstance.Warning("The Internet screen: " + e.Message); }
        }

    }
}
