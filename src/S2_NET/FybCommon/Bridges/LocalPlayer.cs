/*
 * FortifyApi's link to the game's local player. No type here may be called Player: Browser.cs
 * imports this namespace beside the game's.
 */
namespace S2_NET.FybCommon.Bridges
{
    internal static class LocalPlayer
    {
        // The game's player object exists only while a world is loaded.
        public static bool Present => Il2CppScheduleOne.PlayerScripts.Player.Local != null;
    }
}
