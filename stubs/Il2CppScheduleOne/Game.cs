// Stand-in for the game: the local player with its health, the shops with their listings, and a
// world that loads the player, a main camera at eye height and the two hardware shops, and that
// unloads as a scene does, destroying everything not kept across loads.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Il2CppScheduleOne.PlayerScripts
{
    public sealed class Player : MonoBehaviour
    {
        // The player while a world is loaded, null otherwise.
        public static Player Local { get; internal set; }
        public PlayerHealth Health { get; } = new PlayerHealth();
    }

    public sealed class PlayerHealth
    {
        public float CurrentHealth { get; private set; } = 100f;
        public bool IsAlive => CurrentHealth > 0f;
        public void TakeDamage(float damage, bool flinch = true, bool playBloodMist = true) { CurrentHealth -= damage; }
    }
}

namespace Il2CppScheduleOne.UI.Shop
{
    public sealed class ShopListing
    {
        public string ItemId, Name, Description;
        // Read each time the shop shows the listing.
        public Func<float> Price;
    }

    public sealed class ShopInterface : MonoBehaviour
    {
        public static readonly List<ShopInterface> AllShops = new List<ShopInterface>();
        public string ShopName;
        public readonly List<ShopListing> Listings = new List<ShopListing>();
    }
}

namespace Il2CppScheduleOne
{
    using Il2CppScheduleOne.PlayerScripts;
    using Il2CppScheduleOne.UI.Shop;

    public static class World
    {
        public static void Load()
        {
            var player = new GameObject("Player").AddComponent<Player>();
            var eyes = new GameObject("Main Camera") { tag = "MainCamera" };
            eyes.transform.SetParent(player.transform, false);
            eyes.transform.localPosition = new Vector3(0f, 1.6f, 0f);
            eyes.AddComponent<Camera>();
            foreach (string name in new[] { "Dan's Hardware", "Handy Hank's Hardware" })
            {
                var shop = new GameObject(name).AddComponent<ShopInterface>();
                shop.ShopName = name;
                ShopInterface.AllShops.Add(shop);
            }
            Player.Local = player;
            Cursor.lockState = CursorLockMode.Locked; Cursor.visible = false;
        }

        public static void Unload()
        {
            Player.Local = null;
            ShopInterface.AllShops.Clear();
            foreach (var go in Resources.FindObjectsOfTypeAll<GameObject>())
                if (go.transform.parent == null && !go.KeepOnLoad) UnityEngine.Object.Destroy(go);
            Cursor.lockState = CursorLockMode.None; Cursor.visible = true;
        }
    }
}
