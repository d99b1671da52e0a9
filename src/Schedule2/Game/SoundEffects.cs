/*
 * Resolves a sound-effect name to an AudioClip. Create calls Find, which matches the name against
 * Map's keys and tries each candidate in turn: either a game clip from the name index that Index
 * builds from every loaded AudioClip, or a bundled 16-bit WAV that Wav decodes once into a new
 * clip. Clips handed out this way have their native pointers recorded in Borrowed, which SetData
 * checks so that writes reach only clips created fresh for the caller. When nothing matches or a
 * lookup throws, Create returns a new empty clip of the requested shape. PlayGame and Has read the
 * same index directly by exact clip name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Il2CppInterop.Runtime;
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using UnityEngine;

namespace Schedule2.Game;

// Sound from the game's OWN bank. It has many real-world sounds as named AudioClips,
// so reusing them makes these noises match the rest of the game's audio:
//
//   * Built-in clips are reused for every sound it has ("Oven ding", "Wood impact 1"...).
//   * A few sounds the game does NOT have are bundled here as WAV files and built
//     with AudioClip.Create/SetData.
//   * A name with no match gets a fresh clip from AudioClip.Create for the caller to fill.
static class SoundEffects
{
    // Name → one or more candidate clips, tried in order (first one found wins).
    // A game clip is reused as it is; "wav:x" is a recording bundled with the mod.
    static readonly (string key, string[] candidates)[] Map =
    {
        ("CF_Chime",        new[] { "Oven ding" }),
        ("CF_Clunk",        new[] { "Wood impact 1" }),
        ("CF_Creak",        new[] { "Metal Squeak" }),
        ("CF_Drain",        new[] { "Pour water onto surface" }),
        ("CF_Fill",         new[] { "Liquid fill" }),
        ("CF_Flush",        new[] { "foley-toilet-flush-without-tank-refill-238004" }),
        ("CF_FridgeOpen",   new[] { "Locker door open" }),
        ("CF_FridgeShut",   new[] { "Locker door close" }),
        ("CF_Shower",       new[] { "Gentle running water LOOPED" }),
        ("CF_Tap",          new[] { "Gentle running water LOOPED" }),
        ("CF_Spin",         new[] { "1915_Antique_Washing_Machine LOOP" }),
        ("CF_Wash",         new[] { "1915_Antique_Washing_Machine LOOP" }),
        ("CF_Thud",         new[] { "Wood impact 2" }),
        ("FI_Bite",         new[] { "Small_Single_Splash_01" }),
        ("FI_Plop",         new[] { "Small_Single_Splash_01" }),
        ("FI_Splash",       new[] { "Small_Single_Splash_01" }),
        ("FI_Snap",         new[] { "Line cut" }),
        ("HTF_Click",       new[] { "Quick click fixed" }),
        ("HTF_Crumble",     new[] { "Gravel drag 1" }),
        ("HTF_Cup",         new[] { "Generic_Ball_Catch_Impact_02" }),
        ("HTF_Ding",        new[] { "Oven ding" }),
        ("HTF_DoorBlow",    new[] { "metal_solid_impact_19" }),
        ("HTF_Inhale",      new[] { "Light smoke cigarette" }),
        ("HTF_HitConcrete", new[] { "Generic smooth hammer impact 1" }),
        ("HTF_HitWood",     new[] { "Wood impact 1" }),
        ("HTF_Paper",       new[] { "Trash rustle 1" }),
        ("HTF_Putt",        new[] { "Generic_Ball_Catch_Impact_03" }),
        ("HTF_RangeShot",   new[] { "Colt_M1911_Pistol_Single_Shot_01" }),
        ("HTF_Reload",      new[] { "m1911 reload" }),
        ("HTF_SkiBump",     new[] { "Skateboard land 2" }),
        ("HTF_ZipClack",    new[] { "Small hollow metal impact 1" }),
        ("HTF_ZipLand",     new[] { "Skateboard land 1" }),
        ("HTF_Boing",       new[] { "Boing 2" }),
        ("HTF_Burner",      new[] { "Gas torch burn looped" }),
        ("HTF_Crackle",     new[] { "SFX_FireSmall_L", "fire_wood_stove_02_60_loop" }),
        ("HTF_Thunder",     new[] { "Thunder-2", "Thunder-3" }),
        ("LJ_Chop",         new[] { "Wood impact 3" }),
        ("LJ_Crack",        new[] { "Twig Crunch" }),
        ("LJ_Dig",          new[] { "Gravel drag 2" }),
        ("MR_Thud",         new[] { "Single_Cardboard_Box_Hit_01" }),
        ("PF_Thud",         new[] { "hollywood_punch_01" }),
        ("PF_Tick",         new[] { "Tick 1" }),
        ("PT_Brick",        new[] { "Concrete1" }),
        ("PT_Scrape",       new[] { "Gravel drag 3" }),
        ("PT_Step",         new[] { "Concrete2" }),
        ("TW_Bang",         new[] { "Colt_M1911_Pistol_Single_Shot_02" }),
        ("TW_Glass",        new[] { "Car_Medium_Light_Smash_Glass_01" }),
        ("TW_Pin",          new[] { "Mechanical eject" }),
        ("TW_Whoosh",       new[] { "punch_whoosh_05" }),
        ("ZL_Clack",        new[] { "Small hollow metal impact 1" }),
        ("ZL_Land",         new[] { "Skateboard land 1" }),
        ("bd_boing",        new[] { "Boing 1" }),
        ("bd_load",         new[] { "Revolver shell insert" }),
        ("bd_puff",         new[] { "poof-of-smoke-87381" }),
        ("bd_thunk",        new[] { "Wood impact 2" }),
        ("rc_beep",         new[] { "Single_Function_Beep_Office_Fax_01" }),
        ("rc_crunch",       new[] { "metal_impact_01" }),
        ("vac_dump",        new[] { "Trash rustle 2" }),
        ("vac_slurp",       new[] { "Slurping" }),
        ("bi_Printer",      new[] { "Printer loop" }),
        ("lab_start",       new[] { "washing_machine_button_01" }),
        ("lab_done",        new[] { "Oven ding" }),
        ("PF_Bell",         new[] { "wav:ring_bell" }),
        ("PF_Roar",         new[] { "BoxingMatchSFX" }),
        ("HTF_FwBoom",      new[] { "wav:boom", "Thunder-4" }),
        ("rc_boom",         new[] { "wav:boom", "Thunder-3" }),
        ("rc_crackle",      new[] { "SFX_FireSmall_L" }),
        ("TW_Crackle",      new[] { "SFX_FireSmall_L" }),
        ("TW_Hiss",         new[] { "spray_paint_spray_loop_01" }),
        ("rc_go",           new[] { "Retro win" }),
        ("rc_flag",         new[] { "Retro win" }),
        ("HTF_SkiEngine",   new[] { "idle" }),
        ("HTF_ZipWhir",     new[] { "Skateboard rolling" }),
        ("ZL_Whir",         new[] { "Skateboard rolling" }),
        ("LJ_SawIdle",      new[] { "Hair trimmer fixed" }),
        ("LJ_SawCut",       new[] { "Hair trimmer fixed" }),
        ("LJ_Crash",        new[] { "Wood impact 2" }),
        ("vac_hum",         new[] { "air_conditioner_drone_03_20_loop" }),
        ("HTF_ShipHum",     new[] { "Low rumble" }),
        ("HTF_TubBubbles",  new[] { "Pot of liquid boil loop" }),
        ("CF_Dry",          new[] { "1915_Antique_Washing_Machine LOOP" }),
        ("CF_Ignite",       new[] { "lighter false start" }),
        ("CF_Whistle",      new[] { "Pot of liquid boil loop" }),
        ("HTF_Clack",       new[] { "Generic_Ball_Catch_Impact_01" }),
        ("HTF_Exhale",      new[] { "Light smoke bong" }),
        ("MR_Flutter",      new[] { "Trash rustle 5" }),
        ("TW_Ring",         new[] { "Monotone_Wind_01" }),
    };

    // Bundled WAVs (16-bit PCM resources), decoded once and cached as clips.
    static readonly Dictionary<string, AudioClip> Wavs = new Dictionary<string, AudioClip>();
    // Clips that are not ours to write into: reused game clips and built WAV clips.
    static readonly HashSet<nint> Borrowed = new HashSet<nint>();

    /// <summary>
    /// Returns null on a missing resource, a file with no "data" chunk, or any exception, and Find
    /// then moves on to the next candidate for the same name.
    /// </summary>
    static AudioClip Wav(string name)
    {
        // Unity's overloaded equality treats a clip destroyed on the native side as null, so such
        // a cached entry is decoded again instead of returned.
        if (Wavs.TryGetValue(name, out AudioClip cached) && cached != null) return cached;
        try
        {
            using Stream s = Res.Open("Schedule2.sfx." + name + ".wav");
            if (s == null) return null;
            using MemoryStream ms = new MemoryStream();
            s.CopyTo(ms);
            byte[] b = ms.ToArray();

            // WAVE parse, tolerating a LIST/INFO chunk before "data": a fixed offset-44
            // read can grab INFO text as samples and synthesise ugly industrial noise.
            int channels = BitConverter.ToInt16(b, 22);
            int rate = BitConverter.ToInt32(b, 24);
            // Chunks are walked from offset 12, just past the RIFF header and WAVE tag; each has
            // an 8-byte header (four-character id, then a little-endian size) and pos jumps by 8 +
            // size. Example: a 16-byte "fmt " chunk at 12 moves pos to 36; a 26-byte LIST chunk
            // there moves it to 70, so samples start at 78.
            int pos = 12, dataStart = -1, dataLength = 0;
            while (pos + 8 <= b.Length)
            {
                string fourCC = Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                // The length is clamped to the bytes actually present, so a header declaring more
                // data than the file holds cannot push the sample loop past the array.
                if (fourCC == "data") { dataStart = pos + 8; dataLength = Math.Min(size, b.Length - dataStart); break; }
                pos += 8 + size;
            }
            if (dataStart < 0) return null;

            // Two bytes per sample means only 16-bit PCM is read. Dividing by 32768 maps the range
            // -32768..32767 to -1.0..just under 1.0; for example, 16384 becomes 0.5.
            int samples = dataLength / 2;
            float[] f = new float[samples];
            for (int i = 0; i < samples; i++) f[i] = BitConverter.ToInt16(b, dataStart + i * 2) / 32768f;
            // The length argument counts frames per channel, so 88200 interleaved stereo samples
            // give a 44100-frame clip. The clip is created non-streaming so SetData can fill it at
            // once.
            AudioClip clip = AudioClip.Create("S2_" + name, samples / channels, channels, rate, false);
            clip.SetData(new Il2CppStructArray<float>(f), 0);
            // Registering the clip as borrowed keeps the public SetData from overwriting it, and
            // caching it in Wavs keeps Index from listing it under its "S2_" name.
            Borrowed.Add(clip.Pointer);
            Wavs[name] = clip;
            return clip;
        }
        catch { return null; }
    }

    /// <summary>
    /// Case-insensitive clip name to clip map; when several loaded clips share a name, the first
    /// one seen is kept.
    /// </summary>
    static Dictionary<string, AudioClip> _game;
    // FindObjectsOfTypeAll on AudioClips returns THOUSANDS; a mod that calls Create for dozens
    // of effects per second (smoke bursts, chimes, buzzes) was freezing the game on it.
    static float _indexedAt = -100f;

    /// <summary>
    /// A rescan happens only when the map is missing, holds 50 or fewer clips, or is at least 120
    /// seconds old. A scan that found few clips, for example while the game is still loading, is
    /// therefore repeated on the next call instead of being kept for two minutes.
    /// </summary>
    static void Index()
    {
        // Wrapping thousands of AudioClips one at a time is what the main thread feels.
        // So: reuse the cache for 2 minutes, and leave the clips built from WAVs out.
        if (_game != null && _game.Count > 50 && Time.unscaledTime - _indexedAt < 120f) return;
        _indexedAt = Time.unscaledTime;
        // A fresh dictionary replaces the old one, so clips unloaded since the previous scan drop
        // out of the index.
        _game = new Dictionary<string, AudioClip>(StringComparer.OrdinalIgnoreCase);
        try
        {
            var all = Resources.FindObjectsOfTypeAll<AudioClip>();
            var wavs = new HashSet<nint>(); foreach (AudioClip w in Wavs.Values) if (w != null) wavs.Add(w.Pointer);
            for (int i = 0; i < all.Length; i++)
            {
                AudioClip c = all[i];
                // Skips destroyed or unnamed clips, later duplicates of a name, and the clips built
                // from WAVs; reused game clips, though borrowed, stay listed.
                if (c == null || string.IsNullOrEmpty(c.name) || _game.ContainsKey(c.name)
                    || wavs.Contains(c.Pointer))
                    continue;
                _game[c.name] = c;
            }
        }
        catch { }
    }

    /// <summary>
    /// A key matches when the name equals it, ends with it, or (for HTF_Thunder only) starts with
    /// it; the final EndsWith test also covers the "_" + key case. Map is scanned in order, and the
    /// first key that matches decides the result. Examples: "X_CF_Tap" uses CF_Tap, and
    /// "HTF_Thunder2" uses HTF_Thunder through the prefix rule.
    /// </summary>
    static AudioClip Find(string modName)
    {
        foreach (var (key, candidates) in Map)
        {
            if (!modName.Equals(key, StringComparison.OrdinalIgnoreCase) &&
                !modName.EndsWith("_" + key, StringComparison.OrdinalIgnoreCase) &&
                !(key == "HTF_Thunder" && modName.StartsWith(key, StringComparison.OrdinalIgnoreCase)) &&
                !modName.EndsWith(key, StringComparison.OrdinalIgnoreCase)) continue;

            // Indexing runs only after a key has matched, so unknown names never trigger the
            // expensive clip scan.
            Index();
            foreach (string candidate in candidates)
            {
                // A "wav:" candidate that fails to decode falls through to the next one; rc_boom,
                // for example, then tries the game clip "Thunder-3".
                if (candidate.StartsWith("wav:")) { AudioClip w = Wav(candidate.Substring(4)); if (w != null) return w; continue; }
                // Game clips of 0.05 seconds or shorter are passed over as though they were not
                // loaded.
                if (_game.TryGetValue(candidate, out AudioClip real) && real != null && real.length > 0.05f)
                    return real;
            }
            // Once a key has matched, later Map entries are never tried, even if this key's
            // candidates are all missing.
            return null;   // matched a name, but no candidate is loaded right now
        }
        return null;       // unknown name → fabricate clean
    }

    // Reports, per name, whether the game bank holds a clip of that name.
    public static string Has(params string[] names)
    {
        // Looks up each name exactly, ignoring case through the dictionary's comparer. Has("Oven
        // ding", "Foo") returns "Oven ding yes; Foo NO; ".
        Index();
        var sb = new StringBuilder();
        foreach (string n in names) sb.Append(n).Append(_game.ContainsKey(n) ? " yes; " : " NO; ");
        return sb.ToString();
    }

    // Play the first loaded game clip among `names` as a one-shot at a world position.
    public static void PlayGame(Vector3 at, float volume, params string[] names)
    {
        try
        {
            Index();
            // Names are tried in the order given, and only the first usable clip plays. If none is
            // found, or the lookup throws, nothing plays and the caller gets no signal.
            for (int i = 0; i < names.Length; i++)
                if (_game.TryGetValue(names[i], out AudioClip c) && c != null && c.length > 0.05f)
                { AudioSource.PlayClipAtPoint(c, at, volume); return; }
        }
        catch { }
    }

    // A matched clip for `name`, or a FABRICATED clean clip if none matched.
    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
    {
        try
        {
            AudioClip real = Find(name ?? "");
            // A matched clip keeps its own length, channel count and rate; the caller's
            // lengthSamples, channels, frequency and stream arguments are used only for a freshly
            // created clip.
            if (real != null)
            {
                // Reused: marked borrowed so SetData never writes into it.
                Borrowed.Add(real.Pointer);
                return real;
            }
        }
        catch { }
        // Fabricated: a fresh AudioClip for the caller to fill with SetData.
        return AudioClip.Create(name, lengthSamples, channels, frequency, stream);
    }

    public static bool SetData(AudioClip clip, Il2CppStructArray<float> data, int offset)
    {
        // Returns false without writing when the clip is null or borrowed; otherwise it returns
        // AudioClip.SetData's own result. A caller that fills every clip from Create through this
        // method therefore leaves reused game and WAV clips unchanged.
        if (clip == null || Borrowed.Contains(clip.Pointer)) return false;
        return clip.SetData(data, offset);
    }
}
