// The rules the jobs rest on: catalog ids and builders, sound matching and WAV decoding, Escape,
// the end sequence's timing, canvas clipping and blending, seeded faces, clicks and menus.
using System;
using System.Linq;
using Il2CppScheduleOne.PlayerScripts;
using S2_NET.FybCommon;
using S2_NET.ZenroLix;
using Schedule2.Game;
using UnityEngine;
using Xunit;
using static TheInternetMod.Tests.Session;

namespace TheInternetMod.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// The two ids differ only in case. Lookup by the lower-case id returns the later, working
        /// spec, so matching ignores case and the later entry wins, yet both entries stay in the
        /// list. The finally block removes both so the shared static catalog is left as it was for
        /// later tests.
        /// </summary>
        [Fact]
        public void CatalogKeepsRepeatedIdsAndBuildsPastAFailingBuilder()
        {
            var broken = new ItemSpec { Id = "test_twice", Name = "Broken", BuildModel = () => throw new InvalidOperationException("no parts") };
            var fine = new ItemSpec { Id = "TEST_TWICE", Name = "Fine", BuildModel = () => new GameObject("fine") };
            int count = Catalog.Items.Count;
            Catalog.Add(broken);
            Catalog.Add(fine);
            try
            {
                Assert.Equal(count + 2, Catalog.Items.Count);
                Assert.Same(fine, Catalog.Get("test_twice"));
                // Building goes on past the throwing builder: the error is logged with the spec's
                // Name and the exception message, broken keeps a null Template, and fine still
                // gets one.
                Catalog.BuildTemplates();
                Assert.Contains("[The Internet] [Error] Couldn't build the Broken model: no parts", Log.ToString());
                Assert.Null(broken.Template);
                Assert.NotNull(fine.Template);
            }
            finally { Catalog.Items.Remove(broken); Catalog.Items.Remove(fine); }
        }

        [Fact]
        public void SoundNamesMatchExactlyBySuffixAndByTheThunderPrefix()
        {
            // Each clip holds seconds times 22050 samples, so the first three hold 22050 and
            // "Liquid fill" holds 0.04 × 22050 = 882.
            var clips = new[] { ("Wood impact 1", 1f), ("Metal Squeak", 1f), ("Thunder-2", 1f), ("Liquid fill", 0.04f) }
                .Select(c => AudioClip.Create(c.Item1, (int)(c.Item2 * 22050), 1, 22050, false)).ToArray();
            try
            {
                // Each of these asks returns an already loaded clip instead of a new one. A
                // leading "X_" does not stop the match, and "Thunder2" finds "Thunder-2".
                Assert.Same(clips[0], SoundEffects.Create("CF_Clunk", 10, 1, 22050, false));
                Assert.Same(clips[1], SoundEffects.Create("X_CF_Creak", 10, 1, 22050, false));
                Assert.Same(clips[2], SoundEffects.Create("HTF_Thunder2", 10, 1, 22050, false));
                // Too short to count as loaded, so a fresh clip is made under the asked name.
                var fill = SoundEffects.Create("CF_Fill", 10, 1, 22050, false);
                Assert.Equal("CF_Fill", fill.name);
                // A freshly made clip accepts writes, unlike the bundled clip at the end of the
                // next test.
                Assert.True(SoundEffects.SetData(fill, new Il2CppInterop.Runtime.InteropTypes.Arrays.Il2CppStructArray<float>(new float[10]), 0));
            }
            finally { foreach (var c in clips) UnityEngine.Object.Destroy(c); }
        }

        [Fact]
        public void BundledWavDecodesPastItsListChunkAndRefusesWrites()
        {
            // The name "rc_boom" yields the bundled clip "S2_boom". Its 2205 samples at 22050 Hz
            // last 0.1 s, and every sample is silent.
            var boom = SoundEffects.Create("rc_boom", 10, 1, 22050, false);
            Assert.Equal("S2_boom", boom.name);
            Assert.Equal(2205, boom.samples);
            var samples = new float[boom.samples];
            boom.GetData(samples, 0);
            Assert.All(samples, s => Assert.Equal(0f, s));
            Assert.False(SoundEffects.SetData(boom, new Il2CppInterop.Runtime.InteropTypes.Arrays.Il2CppStructArray<float>(new float[] { 1f }), 0));
        }

        [Fact]
        public void EscapeWaitsAMomentThenBacksOutToHomeThenCloses()
        {
            Desk();
            // An Escape that comes right after opening is ignored. After 0.2 s, Escape first
            // returns from the clicked page to the home page and only then closes the browser.
            Run("key E", "key Escape");
            Assert.True(Browser.Open);
            Run("wait 0.2");
            Click(960, 431);
            Run("key Escape");
            Assert.True(Browser.Open);
            Assert.Contains("home.theinternet", Drawn);
            Run("key Escape");
            Assert.False(Browser.Open);
        }

        [Fact]
        public void EndFadesInHoldsKillsOnceAndFadesOut()
        {
            // One second after "end", a full-screen opaque white fill covers 1920×1080 and the
            // player is still alive.
            Run("menu", "load", "end", "wait 1");
            Assert.Contains("fill (x:0.00, y:0.00, width:1920.00, height:1080.00) RGBA(1.000, 1.000, 1.000, 1.000)", Drawn);
            Assert.True(Player.Local.Health.IsAlive);
            // At 2.9 s, health reads -99899 and the white fill's alpha has dropped to 0.472. By
            // 3.2 s the ending text is no longer drawn.
            Run("wait 1.9");
            Assert.Equal(-99899f, Player.Local.Health.CurrentHealth);
            Assert.Contains("RGBA(1.000, 1.000, 1.000, 0.472)", Drawn);
            Run("wait 0.3");
            Assert.DoesNotContain("THE WORLD HAS ENDED", Drawn);
        }

        [Fact]
        public void CanvasClipsToItsEdgesAndBlendsByAlpha()
        {
            // The canvas is 4×4 white. Writes at x = -1 and x = 4 are dropped rather than wrapped,
            // and the off-canvas Rect is clipped so that only the first two entries turn black;
            // entry 4, on the second row, stays white.
            var canvas = new PixelCanvas(4, 4, Color.white);
            canvas.Dot(-1, 0, Color.black);
            canvas.Dot(4, 3, Color.black);
            canvas.Rect(-5, -5, 2, 1, Color.black);
            // A half-transparent black over white gives r = 255 × 0.5 = 127.5, rounded to 128,
            // with alpha staying 255. Entry 15 is (3,3) on a width of 4.
            canvas.Dot(3, 3, new Color(0f, 0f, 0f, 0.5f));
            var px = canvas.Pixels.Select(p => (p.r, p.a)).ToArray();
            Assert.Equal(new[] { (0, 255), (0, 255), (255, 255), (255, 255) }, px.Take(4).Select(p => ((int)p.r, (int)p.a)));
            Assert.Equal((255, 255), ((int)px[4].r, (int)px[4].a));
            Assert.Equal((128, 255), ((int)px[15].r, (int)px[15].a));
        }

        [Fact]
        public void EqualSeedsGiveEqualFaces()
        {
            // The same seed must reproduce identical pixels, and a different seed must change
            // them.
            Assert.Equal(ProceduralArt.Face(7).GetPixels32(), ProceduralArt.Face(7).GetPixels32());
            Assert.NotEqual(ProceduralArt.Face(7).GetPixels32(), ProceduralArt.Face(8).GetPixels32());
        }

        [Fact]
        public void AClickHitsOneEnabledControl()
        {
            var r = new Rect(90, 90, 20, 20);
            // Mouse y is flipped against Screen.height, so the pointer lands at GUI (100,100),
            // inside the 90–110 square.
            Input.mousePosition = new Vector3(100, Screen.height - 100, 0);
            Input.Held.Add(KeyCode.Mouse0);
            try
            {
                S2_NET.PrivonorCommon.Ui.Capture();
                // The disabled button ignores the click and the enabled one takes it. After that,
                // a plain Click on the same square returns false. The finally block clears the
                // held button and ends the frame so the press does not leak into later tests.
                Assert.False(FortifyApi.UiButton(r, "off", false, false, 12));
                Assert.True(FortifyApi.UiButton(r, "on", true, false, 12));
                Assert.False(S2_NET.ZenroLix.Ui.Click(r));
            }
            finally { Input.Held.Clear(); Input.EndFrame(); }
        }

        [Fact]
        public void TheCursorStaysFreeUntilTheLastMenuCloses()
        {
            FortifyApi.OpenMenu("test_a");
            FortifyApi.OpenMenu("test_b");
            // With "test_b" still open, the cursor stays unlocked. Closing the last open menu
            // locks and hides it.
            FortifyApi.CloseMenu("test_a");
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            FortifyApi.CloseMenu("test_b");
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Assert.False(Cursor.visible);
        }
    }
}
