/*
 * The settings a mod hands the item kit: its logger, the price multiplier, the use handler of
 * each item id and whether the mod is busy, which stops aiming and picking up.
 */
using System;
using System.Collections.Generic;
using MelonLoader;
using UnityEngine;

namespace S2_NET.ZenroLix
{
    internal static class Kit
    {
        /// <summary>
        /// Gives the prompt for a placed item that the player looks at; false shows no prompt.
        /// </summary>
        public delegate bool UseHandler(Placement.Placed placed, RaycastHit hit, out string hint);

        public static MelonLogger.Instance Log;
        public static Func<float> PriceMultiplier;
        public static readonly Dictionary<string, UseHandler> Use = new Dictionary<string, UseHandler>(StringComparer.OrdinalIgnoreCase);
        public static Func<bool> Busy = () => false;

        // Asks the multiplier at each call, so a changed setting shows at once; none counts as 1.
        public static float Price(ItemSpec s) { return s.Price * (PriceMultiplier?.Invoke() ?? 1f); }
    }
}
