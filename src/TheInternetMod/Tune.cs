/*
 * Synthesizes the melody once into a mono 22,050 Hz sample buffer, with a matching table of mouth
 * openness at 50 entries a second. Both feed a looping, non-spatial AudioSource on a GameObject
 * that survives scene loads. Play builds everything on the first call with on set to true; later
 * calls only start, stop and apply Muted. Mouth reads the table at the source's current play time,
 * and Reset stops playback but keeps the clip for the next Play.
 */
using System;
using Schedule2.Game;
using UnityEngine;

namespace TheInternetMod
{
    // ===================================================================== YouTune
    // A short saxophone-like melody, synthesized into a looping clip the first time it is played.
    // Mouth() gives the melody's per-note mouth openness for lip-sync.

    internal static class Tune
    {
        const int Rate = 22050;
        // Notes: semitone offset from A220 (so 0 = A220 ... 3 = C261.6 middle C), beats.
        static readonly (int note, float beats)[] Notes =
        {
            // phrase 1 - a rising question, then the answer
            (0, 1), (2, 1), (4, 1), (5, 1), (7, 2), (7, 2), (9, 1), (7, 1), (5, 1), (4, 1), (2, 4),
            (0, 1), (2, 1), (4, 1), (5, 1), (7, 1), (9, 1), (12, 2), (14, 3),
            // phrase 2 - the same hook an octave up, settling home
            (-5, 1), (12, 1), (11, 1), (9, 1), (7, 1), (5, 2), (4, 2), (0, 4),
        };
        /// <summary>
        /// About 214 beats a minute; the 40 beats in Notes last 11.2 s.
        /// </summary>
        const float Beat = 0.28f;
        static AudioClip _clip;
        static float[] _open;       // mouth openness, 50 values a second
        static GameObject _go;
        static AudioSource _src;
        /// <summary>
        /// Read only inside Play, so a change takes effect on the next Play call.
        /// </summary>
        public static bool Muted;

        public static void Play(bool on)
        {
            try
            {
                // Build the clip and its source on first play.
                if (on && _src == null) Make();
                // Play(false) before any clip exists returns here with nothing to stop.
                if (_src == null) return;
                _src.volume = Muted ? 0f : 0.45f;
                if (on && !_src.isPlaying) _src.Play();
                if (!on && _src.isPlaying) _src.Stop();
            }
            catch (Exception e) { TheInternetCore.Log?.Warning("YouTune: " + e.Message); }
        }

        // The mouth openness at the current playback time, sampled 50 times a second.
        public static float Mouth()
        {
            if (_src == null || !_src.isPlaying || _open == null) return 0f;
            // At 3.0 s into playback this reads entry 150; the clamp covers play times past the
            // end of the table.
            int i = Mathf.Clamp((int)(_src.time * 50f), 0, _open.Length - 1);
            return _open[i];
        }

        static void Make()
        {
            float total = 0f;
            foreach (var (_, b) in Notes) total += b * Beat;
            // For 40 beats this is about 246,960 samples of tune, plus a quarter second of zeros,
            // so the loop pauses before it repeats. The mouth table has about 560 frames plus 20
            // spare ones that stay 0.
            int n = (int)(total * Rate) + Rate / 4;
            float[] data = new float[n];
            _open = new float[(int)(total * 50f) + 20];
            float t = 0f;
            // Phase carries over from note to note, so the waveform doesn't jump at note
            // boundaries.
            float phase = 0f;
            foreach (var (note, beats) in Notes)
            {
                float dur = beats * Beat;
                // Equal temperament from 220 Hz: note 7 gives 220 × 2^(7/12) ≈ 329.6 Hz.
                float f0 = 220f * Mathf.Pow(2f, note / 12f);
                int s0 = (int)(t * Rate);
                for (int i = s0, end = Mathf.Min(n, (int)((t + dur) * Rate)); i < end; i++)
                {
                    float lt = (i - s0) / (float)Rate;
                    float x = lt / dur;                                  // 0..1 along the note
                    // a touch of vibrato, fading in over the first quarter second
                    float vib = 1f + 0.012f * Mathf.Sin(lt * 2f * Mathf.PI * 5.5f) * Mathf.Clamp01(lt / 0.25f);
                    phase += 2f * Mathf.PI * f0 * vib / Rate;
                    // Kept within one turn (every harmonic repeats there) so float steps stay fine.
                    if (phase > 2f * Mathf.PI) phase -= 2f * Mathf.PI;
                    // a sax-ish spectrum: resonant bumps around 750 Hz and 1150 Hz
                    float s = 0f;
                    for (int h = 1; h <= 9; h++)
                    {
                        float hf = f0 * h;
                        // Each of the 9 harmonics is weighted by how close it falls to the two
                        // bumps, plus a 1/h floor. For 220 Hz, the third harmonic at 660 Hz gets
                        // about 0.95 + 0.05 + 0.08 ≈ 1.08.
                        float a = Mathf.Exp(-Mathf.Pow((hf - 750f) / 380f, 2f))
                                + 0.7f * Mathf.Exp(-Mathf.Pow((hf - 1150f) / 300f, 2f))
                                + 0.25f / h;
                        s += Mathf.Sin(phase * h) * a;
                    }
                    // envelope: quick attack, soft release, breath fading in
                    float amp = Mathf.Clamp01(x / 0.08f) * Mathf.Clamp01((1f - x) / 0.12f);
                    float breath = Mathf.Clamp01((lt - 0.03f) / 0.06f);
                    data[i] = s * 0.16f * amp * (0.35f + 0.65f * breath);
                }
                // the mouth shape: opening over the first 12% of the note, closing over the last 12%
                for (int f = (int)(t * 50f); f < (int)((t + dur) * 50f) && f < _open.Length; f++)
                {
                    float x = (f / 50f - t) / dur;
                    // The mouth opens to 0.4 over the first 12% of the note, is fully open by 42%,
                    // and closes to 0 over the last 12%.
                    _open[f] = x < 0.12f ? x / 0.12f * 0.4f : Mathf.Clamp01(0.4f + (x - 0.12f) * 2f) * (x > 0.88f ? (1f - x) / 0.12f : 1f);
                }
                t += dur;
            }
            _clip = SoundEffects.Create("net_youtune", n, 1, Rate, false);
            SoundEffects.SetData(_clip, new Il2CppInterop.Runtime.InteropTypes.Arrays.Il2CppStructArray<float>(data), 0);
            // DontUnloadUnusedAsset keeps the clip from being unloaded as unused, and
            // DontDestroyOnLoad keeps the source across scene loads.
            _clip.hideFlags = HideFlags.DontUnloadUnusedAsset;
            _go = new GameObject("net_YouTune");
            UnityEngine.Object.DontDestroyOnLoad(_go);
            _src = _go.AddComponent<AudioSource>();
            _src.clip = _clip;
            _src.loop = true;
            _src.spatialBlend = 0f;
            _src.playOnAwake = false;
        }

        public static void Reset()
        {
            try { if (_src != null) _src.Stop(); } catch { }
        }
    }
}
