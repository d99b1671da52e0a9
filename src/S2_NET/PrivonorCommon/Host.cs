/*
 * Joins a mod to the game. Init keeps the mod's shops and callbacks; Update, once a frame, notices
 * a world appear or go. When one appears it builds the Catalog's templates, lists every item at
 * Kit's price in the shops that sell them and calls loaded; when it goes it calls unloaded. While
 * in a world it runs the placement and pickup steps.
 */
using System;
using System.Linq;
using Il2CppScheduleOne.UI.Shop;
using MelonLoader;
using S2_NET.FybCommon;
using S2_NET.ZenroLix;

namespace S2_NET.PrivonorCommon
{
    internal static class Host
    {
        static readonly string[] Hardware = { "Dan's Hardware", "Handy Hank's Hardware" };
        /// <summary>
        /// Set by the mod once its setup has finished; until then Update does nothing.
        /// </summary>
        public static bool Ok;
        static string[] _shops = Hardware;
        static Action _loaded, _unloaded;
        static bool _inWorld;

        /// <summary>
        /// A null shops list means the two hardware stores.
        /// </summary>
        public static void Init(MelonMod mod, string id, string title, string prefix, string[] shops, Action loaded, Action unloaded)
        {
            Kit.Log = mod.LoggerInstance;
            _shops = shops ?? Hardware;
            _loaded = loaded; _unloaded = unloaded;
        }

        // True only when Ok and in a world.
        public static bool Update()
        {
            if (!Ok) return false;
            bool inWorld = FortifyApi.InGame;
            if (inWorld != _inWorld)
            {
                _inWorld = inWorld;
                if (inWorld) { Catalog.BuildTemplates(); ListItems(); _loaded?.Invoke(); }
                else _unloaded?.Invoke();
            }
            if (!inWorld) return false;
            Placement.Update();
            PickupHold.Update();
            return true;
        }

        static void ListItems()
        {
            foreach (var shop in ShopInterface.AllShops)
                if (_shops.Contains(shop.ShopName))
                    foreach (var s in Catalog.Items)
                        // The shop reads the price each time it shows it, so it follows Kit.
                        shop.Listings.Add(new ShopListing { ItemId = s.Id, Name = s.Name, Description = s.Description, Price = () => Kit.Price(s) });
        }
    }
}
