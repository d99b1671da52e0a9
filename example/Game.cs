/*
 * Does the part of the loader, the game and the player's devices around the mod: Start loads the
 * mod through its assembly's MelonInfo as MelonLoader does and loads a world; Step runs one frame
 * (the clock advances, then OnUpdate and OnGUI run); Run carries out one command and returns what
 * it prints. The tests drive the mod through this same class.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Il2CppScheduleOne;
using Il2CppScheduleOne.PlayerScripts;
using Il2CppScheduleOne.UI.Shop;
using MelonLoader;
using TheInternetMod;
using UnityEngine;

namespace Example
{
    public sealed class Game
    {
        const int Fps = 60;
        public const string Usage = "commands: wait S | key K | hold K S | click X Y | look YAW PITCH | place | placeup U | placeface U | shot NAME SIDE | end | shops | screen | status | menu | load";
        MelonMod _mod;

        public void Start()
        {
            var info = Assembly.Load("TheInternetMod").GetCustomAttribute<MelonInfoAttribute>();
            _mod = (MelonMod)Activator.CreateInstance(info.SystemType);
            _mod.OnInitializeMelon();
            World.Load();
            Step();
        }

        void Step()
        {
            Time.unscaledDeltaTime = 1f / Fps;
            Time.unscaledTime += 1f / Fps;
            _mod.OnUpdate();
            GUI.Drawn.Clear();
            _mod.OnGUI();
            Input.EndFrame();
        }

        void Wait(float seconds) { for (int i = (int)Math.Round(seconds * Fps); i > 0; i--) Step(); }

        // Held for the given time and let go at the next frame, which a press or click runs at
        // once, so that `screen` shows its result and a repeated press counts.
        void Hold(KeyCode key, float seconds, bool release)
        {
            Input.Held.Add(key);
            Wait(Math.Max(seconds, 1f / Fps));
            Input.Held.Remove(key);
            if (release) Step();
        }

        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        static KeyCode Key(string s) => Enum.Parse<KeyCode>(s, true);

        public string Run(string line)
        {
            string[] a = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) return "";
            try
            {
                switch (a[0])
                {
                    case "wait": Wait(F(a[1])); return "";
                    case "key": Hold(Key(a[1]), 0f, true); return "";
                    case "hold": Hold(Key(a[1]), F(a[2]), false); return "";
                    case "click":
                        Input.mousePosition = new Vector3(F(a[1]), Screen.height - F(a[2]), 0f);
                        Hold(KeyCode.Mouse0, 0f, true);
                        return "";
                    case "look": Camera.main.transform.rotation = Quaternion.Euler(F(a[2]), F(a[1]), 0f); Step(); return "";
                    case "place": return After(TheInternetCore.DevPlace());
                    case "placeup": return After(TheInternetCore.DevPlaceUp(a[1]));
                    case "placeface": return After(TheInternetCore.DevPlaceFace(a[1]));
                    case "shot": return After(TheInternetCore.DevShot(a[1], a[2]));
                    case "end": return After(Browser.DevEnd());
                    case "shops": return Shops();
                    case "screen": return GUI.Drawn.Count == 0 ? "(nothing drawn)" : string.Join("\n", GUI.Drawn);
                    case "status": return Status();
                    case "menu": World.Unload(); Step(); return "";
                    case "load": World.Load(); Step(); return "";
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException) { }
            return Usage;
        }

        // A frame after each change, so that `screen` shows it.
        string After(string result) { Step(); return result; }

        static string Shops()
        {
            var sb = new StringBuilder();
            foreach (var shop in ShopInterface.AllShops)
                foreach (var l in shop.Listings)
                    sb.AppendLine(FormattableString.Invariant($"{shop.ShopName}: {l.Name} ({l.ItemId}) ${l.Price():N0}"));
            return sb.Length > 0 ? sb.ToString().TrimEnd() : Player.Local == null ? "no shops: no world is loaded" : "nothing is listed";
        }

        static string Status()
        {
            var p = Player.Local;
            var sb = new StringBuilder(p == null ? "player: none, no world is loaded" :
                FormattableString.Invariant($"player: health {p.Health.CurrentHealth:0}, {(p.Health.IsAlive ? "alive" : "dead")}"));
            sb.Append($"\ncursor: {Cursor.lockState}, {(Cursor.visible ? "visible" : "hidden")}");
            foreach (var s in Resources.FindObjectsOfTypeAll<AudioSource>().Where(s => s.isPlaying))
                sb.Append(FormattableString.Invariant($"\nsound: {s.clip.name} at {s.time:F2} s, volume {s.volume:F2}"));
            foreach (var m in Resources.FindObjectsOfTypeAll<Material>().Where(m => m.HasProperty("_EmissionColor")))
                sb.Append($"\nglow: {m.name} {m.GetColor("_EmissionColor")}");
            return sb.ToString();
        }
    }
}
