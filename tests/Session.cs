// Starts the mod once for all tests through the example's Game, as the start does, with a saved
// PriceMultiplier of 0.5 and the console captured. The mod's state is static, so tests run one at
// a time and each begins by loading a fresh world.
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TheInternetMod.Tests
{
    static class Session
    {
        public static readonly StringWriter Log = new StringWriter();
        static readonly Game Game = Start();

        static Game Start()
        {
            Directory.CreateDirectory("UserData");
            File.WriteAllText("UserData/MelonPreferences.cfg", "[TheInternet]\nPriceMultiplier = 0.5\n");
            Console.SetOut(Log);
            var game = new Game();
            game.Start();
            return game;
        }

        public static string Run(params string[] commands) => string.Join("\n", commands.Select(Game.Run));
        public static string Drawn => string.Join("\n", GUI.Drawn);

        // A new world with a desk ahead that the camera looks down at.
        public static void Desk() { Run("menu", "load", "place", "look 0 30"); }

        // The desk's browser open on the homepage, or on site 0 to 5 through its card.
        public static void Browse(int site = -1)
        {
            Desk();
            Run("key E", "wait 0.3");
            if (site >= 0) Click(410 + 176.7f + site % 3 * 373.3f, 268 + 163 + site / 3 * 346);
        }

        public static void Click(float x, float y) { Game.Run(FormattableString.Invariant($"click {x} {y}")); }
    }
}
