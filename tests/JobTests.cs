// One test a job, driving the mod through the example's Game as the start joins it.
using System.IO;
using System.Linq;
using Il2CppScheduleOne.PlayerScripts;
using MelonLoader;
using S2_NET.ZenroLix;
using Schedule2.Game;
using UnityEngine;
using Xunit;
using static TheInternetMod.Tests.Session;

namespace TheInternetMod.Tests
{
    /// <summary>
    /// The tests reach the mod only through the static Session helpers and the stub engine. Those
    /// that change shared statics (Kit.PriceMultiplier, Catalog.Items, the live-object list through
    /// a clip) put them back in a finally block so later tests see the defaults.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void StartRegistersTheDeskAndLogs()
        {
            // Going to the menu and then loading is the whole start-up path; the catalog keeps the
            // desk at 5000 while the shop listings show it at 2,500.
            Run("menu", "load");
            Assert.Contains("[The Internet] The Internet loaded.", Log.ToString());
            Assert.NotNull(MelonPreferences.GetCategory("TheInternet"));
            Assert.Equal(5000f, Catalog.Get("net_desk").Price);
        }

        [Fact]
        public void ShopsListTheDeskAtTheSavedMultiplierAskedEachTime()
        {
            Desk();
            // Each Run("shops") builds the listing again, and both hardware stores show the same
            // figure: 2,500 is the catalog's 5000 times the saved multiplier.
            Assert.Contains("Dan's Hardware: Computer Desk (net_desk) $2,500", Run("shops"));
            Assert.Contains("Handy Hank's Hardware: Computer Desk (net_desk) $2,500", Run("shops"));
            var saved = Kit.PriceMultiplier;
            try
            {
                // The test swaps the delegate rather than a stored number, and $0 on the very next
                // listing shows the multiplier is read at listing time. The finally restores it
                // because Kit is static and shared with every other test.
                Kit.PriceMultiplier = () => 0f;
                Assert.Contains("Dan's Hardware: Computer Desk (net_desk) $0", Run("shops"));
            }
            finally { Kit.PriceMultiplier = saved; }
        }

        [Fact]
        public void LeavingTheWorldClosesTheBrowserAndLoadingListsAgain()
        {
            Browse();
            var template = Catalog.Get("net_desk").Template;
            // Returning to the menu must close the browser and hand the cursor back, even though
            // Escape was never pressed.
            Run("menu");
            Assert.False(Browser.Open);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            Assert.True(Cursor.visible);
            Assert.Equal("no shops: no world is loaded", Run("shops"));
            Run("load");
            // After reloading there are two lines, one for each hardware shop.
            Assert.Equal(2, Run("shops").Split('\n').Length);
            // The template built for the first world is reused after reloading rather than built
            // again.
            Assert.Same(template, Catalog.Get("net_desk").Template);
        }

        [Fact]
        public void DeskTemplateIsHiddenWithTwoBoxColliders()
        {
            var template = Catalog.Get("net_desk").Template;
            Assert.Same(Models.Root, template.transform.parent);
            // The template hangs inactive under Models.Root, and Physics.Raycast skips boxes on
            // inactive objects, so the template's own colliders are never hit.
            Assert.False(template.activeInHierarchy);
            // Only direct children of the template are counted: two of them carry box colliders
            // and fourteen carry mesh renderers.
            var boxes = Resources.FindObjectsOfTypeAll<BoxCollider>().Where(b => b.transform.parent == template.transform).ToArray();
            Assert.Equal(new[] { "net_Desk", "net_Monitor" }, boxes.Select(b => b.gameObject.name).OrderBy(n => n));
            Assert.Equal(14, Resources.FindObjectsOfTypeAll<MeshRenderer>().Count(r => r.transform.parent == template.transform));
        }

        [Fact]
        public void LookingAtTheDeskPromptsAndEOpensTheBrowser()
        {
            Desk();
            // Aiming at the desk draws the use prompt and the smaller hold hint. Pressing E must
            // then open the browser, clear the placement hint, free the cursor and stop drawing
            // the prompt.
            Assert.Contains("text \"Use computer\" size 21", Drawn);
            Assert.Contains("text \"Hold RMB\" size 13", Drawn);
            Run("key E");
            Assert.True(Browser.Open);
            Assert.Null(Placement.Hint);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            Assert.DoesNotContain("Use computer", Drawn);
        }

        [Fact]
        public void HoldingTheRightButtonPicksTheDeskUpButNotWhileBusy()
        {
            Browse();
            // A 1.5 s hold while the browser is open must not pick the desk up; Escape then closes
            // the browser, and the desk is still aimed at.
            Run("hold Mouse1 1.5", "key Escape");
            Assert.False(Browser.Open);
            Assert.NotNull(Placement.Aimed);
            Run("hold Mouse1 0.6", "wait 0.1", "hold Mouse1 0.5");
            Assert.Contains("text \"Pick up\" size 16", Drawn);
            Assert.NotNull(Placement.Aimed);
            // Once the desk is picked up nothing is aimed at, so the use prompt goes away as well.
            Run("hold Mouse1 0.6");
            Assert.Null(Placement.Aimed);
            Assert.DoesNotContain("Use computer", Drawn);
        }

        [Fact]
        public void BrowserButtonsGoBackHomeAndClose()
        {
            Browse();
            // The home page draws all six site names at size 40.
            foreach (string site in new[] { "OnlyFans", "Corn Hub", "Instagrams", "YouTune", "FaceFuck", "NEWS" })
                Assert.Contains("text \"" + site + "\" size 40", Drawn);
            // On the home page this top-bar button leaves the browser open; once a site is open,
            // the same button leads back to home.
            Click(290, 134);
            Assert.True(Browser.Open);
            Click(960, 431);
            Assert.Contains("www.cornhub.farm", Drawn);
            Click(290, 134);
            Assert.Contains("home.theinternet", Drawn);
            // Opening a second site and then pressing the top-bar button at x 352 also lands on
            // home.
            Click(586, 431);
            Click(352, 134);
            Assert.Contains("home.theinternet", Drawn);
            // The button at the far right of the top bar closes the browser and locks the cursor
            // again for play.
            Click(1601, 134);
            Assert.False(Browser.Open);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        }

        [Fact]
        public void OnlyFansFansSpinUpAndWindDown()
        {
            // The site indexes used in these tests follow the order of the names drawn on home,
            // from 0 for OnlyFans to 5 for NEWS.
            Browse(0);
            Click(638, 553);
            Run("wait 1");
            Assert.Contains("1 of 6 fans spinning for you", Drawn);
            Assert.Contains("text \"Unsubscribe\"", Drawn);
            // While a fan spins, two frames 0.1 s apart must differ. After unsubscribing and 3 s
            // of wind-down, two such frames must be identical, so nothing is left animating.
            string spinning = Drawn;
            Run("wait 0.1");
            Assert.NotEqual(spinning, Drawn);
            Click(638, 553);
            Run("wait 3");
            Assert.Contains("0 of 6 fans spinning for you", Drawn);
            string still = Drawn;
            Run("wait 0.1");
            Assert.Equal(still, Drawn);
        }

        [Fact]
        public void CornHubPlucksACobThatRegrowsAfterTwentySeconds()
        {
            Browse(1);
            int before = Browser.Corn;
            Click(346, 300);
            // The second click on the same spot adds nothing because the cob is gone. At 19.5 s it
            // has not regrown, but 0.5 s later, 20 s after plucking, a click takes it again.
            Click(346, 300);
            Assert.Equal(before + 1, Browser.Corn);
            Assert.Contains("Corn plucked: " + (before + 1), Drawn);
            Run("wait 19.5");
            Click(346, 300);
            Assert.Equal(before + 1, Browser.Corn);
            Run("wait 0.5");
            Click(346, 300);
            Assert.Equal(before + 2, Browser.Corn);
        }

        [Fact]
        public void InstagramsTapAddsAGramAndPopsAHeart()
        {
            Browse(2);
            int before = Browser.Grams;
            // A tap adds one gram and draws a 64 by 64 heart, which is gone within 0.7 s.
            Click(710, 356);
            Assert.Equal(before + 1, Browser.Grams);
            Assert.Contains("image 64x64", Drawn);
            Run("wait 0.7");
            Assert.DoesNotContain("image 64x64", Drawn);
            // Setting the count to 55 and then tapping to 56 moves the ounce figure from 1 to 2,
            // so the step lies between them; the 0.1 s wait lets a frame draw the new count.
            Browser.Grams = 55;
            Run("wait 0.1");
            Assert.Contains("55 grams   1 oz", Drawn);
            Click(710, 356);
            Assert.Contains("56 grams   2 oz", Drawn);
        }

        [Fact]
        public void YouTunePlaysOnlyOnItsPageAndMutes()
        {
            Browse(3);
            // After 2 s the page's track reports 2.0 s played at volume 0.45.
            Run("wait 2");
            Assert.Contains("sound: net_youtune at 2.0", Run("status"));
            Assert.Contains("volume 0.45", Run("status"));
            bool open = false, shut = false;
            // Sampling every 0.05 s for 6 s must see the "la" text both drawn and not drawn, so it
            // comes and goes while the music plays.
            for (int i = 0; i < 120; i++)
            {
                Run("wait 0.05");
                open |= Drawn.Contains("text \"la\"");
                shut |= !Drawn.Contains("text \"la\"");
            }
            Assert.True(open && shut);
            // The first click mutes to 0.00 and relabels the button Unmute, and the second click
            // unmutes. Leaving for home then stops the sound, so it plays only on its own page.
            Click(1429, 880);
            Assert.Contains("volume 0.00", Run("status"));
            Assert.Contains("text \"Unmute\"", Drawn);
            Click(1429, 880);
            Click(290, 134);
            Assert.DoesNotContain("sound:", Run("status"));
        }

        [Fact]
        public void FaceFuckCountsAveragesAndShowsTheNextFace()
        {
            Browse(4);
            Assert.Contains("Be honest. They can't see you.", Drawn);
            string face = Drawn;
            // One 2-star rating gives an average of 2.0 and shows a different face. Three ratings
            // shown as 3.7 must sum to 11 (11 / 3 = 3.67), so the two later clicks add 9.
            Click(888, 916);
            Assert.Contains("You've rated 1 face, average 2.0 stars", Drawn);
            Assert.NotEqual(face, Drawn);
            Click(1032, 916);
            Click(1104, 916);
            Assert.Contains("You've rated 3 faces, average 3.7 stars", Drawn);
        }

        [Fact]
        public void EndTheWorldFadesKillsAndKeepsTheCursorFree()
        {
            Browse(5);
            // The button closes the browser and logs at once, but the kill comes later: by 1.5 s
            // the ended text is up with the player still alive, and by 1.7 s the player is dead.
            Click(960, 503);
            Assert.False(Browser.Open);
            Assert.Contains("someone pressed END THE WORLD", Log.ToString());
            Run("wait 1.5");
            Assert.Contains("THE WORLD HAS ENDED", Drawn);
            Assert.True(Player.Local.Health.IsAlive);
            Run("wait 0.2");
            Assert.False(Player.Local.Health.IsAlive);
            // Locking the cursor after death and then waiting 2 s shows that the mod frees it
            // again, and by then the ended text is gone.
            Cursor.lockState = CursorLockMode.Locked;
            Run("wait 2");
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            Assert.True(Cursor.visible);
            Assert.DoesNotContain("THE WORLD HAS ENDED", Drawn);
        }

        [Fact]
        public void DeskScreenGlowsWhileTheBrowserIsOpen()
        {
            Desk();
            // Half a second at the desk shows the idle screen colour 0.25, 0.45, 0.85.
            Run("wait 0.5");
            Assert.Contains("glow: net_screen RGBA(0.250, 0.450, 0.850", Run("status"));
            Run("key E", "wait 0.2");
            // At 0.2 s after E, each channel is about 47% of the way to the open colour 0.5, 0.75,
            // 1.2 (0.25 + 0.467 × 0.25 ≈ 0.367), and 0.3 s later it is fully there. Blue above 1
            // is kept because Color does not clamp.
            Assert.Contains("glow: net_screen RGBA(0.367, 0.590, 1.013", Run("status"));
            Run("wait 0.3");
            Assert.Contains("glow: net_screen RGBA(0.500, 0.750, 1.200", Run("status"));
            // After Escape, 0.6 s is enough to fall back to the idle colour.
            Run("key Escape", "wait 0.6");
            Assert.Contains("glow: net_screen RGBA(0.250, 0.450, 0.850", Run("status"));
        }

        [Fact]
        public void DevCommandsPlaceShootAndEnd()
        {
            Run("menu", "load");
            // The place command reports position and yaw: with the starting view the desk lands
            // 1.70 ahead on z, and after turning the view it lands 1.70 along x with yaw 90.
            Assert.Equal("placed at (0.00, 0.00, 1.70) yaw 0", Run("place"));
            Run("look 130 0");
            Assert.Equal("placed at (1.70, 0.00, 0.00) yaw 90", Run("place"));
            Run("placeup 0.5", "look 0 0");
            Assert.Equal("placed at (0.00, 0.20, 1.30)", Run("placeface 0.2"));
            Assert.Equal("shot test_desk", Run("shot test_desk r"));
            byte[] png = File.ReadAllBytes(Path.Combine("UserData", "Shots", "test_desk.png"));
            // The first four bytes open the PNG signature. Bytes 16 to 23 come after the 8-byte
            // signature and the IHDR length and type fields, so they are the width and height that
            // EncodeToPNG writes big-endian.
            Assert.Equal(new byte[] { 137, 80, 78, 71, 0, 0, 7, 128, 0, 0, 4, 56 }, png.Take(4).Concat(png.Skip(16).Take(8)));
            Assert.Equal("ending", Run("end"));
            // As with the site button, the player is dead 1.7 s after end.
            Run("wait 1.7");
            Assert.False(Player.Local.Health.IsAlive);
        }

        [Fact]
        public void SoundEffectsReuseGameClipsAndBundledWavsButFillOnlyFreshOnes()
        {
            // Creating the clip adds it to the stub's live-object list, where
            // Resources.FindObjectsOfTypeAll finds it; the finally destroys it so the static list
            // does not carry it into other tests.
            var oven = AudioClip.Create("Oven ding", 22050, 1, 22050, false);
            try
            {
                Assert.Equal("Oven ding yes; Foo NO; ", SoundEffects.Has("Oven ding", "Foo"));
                // The first name is not found, so the next one in the list is played.
                SoundEffects.PlayGame(Vector3.zero, 0.7f, "Missing", "Oven ding");
                Assert.Contains("sound: Oven ding at 0.00 s, volume 0.70", Run("status"));
                // Create for CF_Chime hands back the existing Oven ding clip itself, and SetData
                // on that clip returns false, so the game's samples stay as they are.
                var chime = SoundEffects.Create("CF_Chime", 100, 1, 22050, false);
                Assert.Same(oven, chime);
                Assert.False(SoundEffects.SetData(chime, new Il2CppInterop.Runtime.InteropTypes.Arrays.Il2CppStructArray<float>(new float[1]), 0));
                // Reused, it stays in the rebuilt index.
                Assert.Equal("Oven ding yes; ", SoundEffects.Has("Oven ding"));
                // PF_Bell comes back as a clip named S2_ring_bell, while an unknown name gets a
                // new clip of the requested length, which SetData fills.
                Assert.Equal("S2_ring_bell", SoundEffects.Create("PF_Bell", 100, 1, 22050, false).name);
                var fresh = SoundEffects.Create("my_sound", 100, 1, 22050, false);
                Assert.Equal(100, fresh.samples);
                Assert.True(SoundEffects.SetData(fresh, new Il2CppInterop.Runtime.InteropTypes.Arrays.Il2CppStructArray<float>(new float[100]), 0));
            }
            finally { Object.Destroy(oven); }
        }

        [Fact]
        public void CatalogGetsByIdAndBuildsEachTemplateOnce()
        {
            var item = new ItemSpec { Id = "test_box", Name = "Box", BuildModel = () => new GameObject("box") };
            Catalog.Add(item);
            try
            {
                // Lookup ignores case and returns null for a null, empty or unknown id.
                Assert.Same(item, Catalog.Get("TEST_BOX"));
                Assert.Null(Catalog.Get(null));
                Assert.Null(Catalog.Get(""));
                Assert.Null(Catalog.Get("nothing"));
                // A second BuildTemplates keeps the first template, so each template is built only
                // once. The item is removed in finally because Catalog.Items is shared by every
                // test.
                Catalog.BuildTemplates();
                var built = item.Template;
                Assert.Same(Models.Root, built.transform.parent);
                Catalog.BuildTemplates();
                Assert.Same(built, item.Template);
            }
            finally { Catalog.Items.Remove(item); }
        }
    }
}
