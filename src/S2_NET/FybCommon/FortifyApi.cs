/*
 * What a mod asks of the game: the use key and key presses, whether a world is loaded, menus that
 * free the cursor while open, the item whose icon notices show, and drawing with buttons that take
 * a click through ZenroLix.Ui.
 */
using System.Collections.Generic;
using S2_NET.FybCommon.Bridges;
using UnityEngine;

namespace S2_NET.FybCommon
{
    internal static class FortifyApi
    {
        static readonly HashSet<string> Menus = new HashSet<string>();
        /// <summary>
        /// The item id whose icon the mod's notices show.
        /// </summary>
        public static string NotifyIcon;

        public static KeyCode UseKey => KeyCode.E;
        public static bool KeyDown(KeyCode key) { return Input.GetKeyDown(key); }
        public static bool InGame => LocalPlayer.Present;

        // While any menu is open the cursor is free; closing the last one in a world locks it again,
        // while outside one (the main menu) the cursor stays free.
        public static void OpenMenu(string id)
        {
            Menus.Add(id);
            Cursor.lockState = CursorLockMode.None; Cursor.visible = true;
        }

        public static void CloseMenu(string id)
        {
            if (!Menus.Remove(id) || Menus.Count > 0 || !InGame) return;
            Cursor.lockState = CursorLockMode.Locked; Cursor.visible = false;
        }

        public static void SetNotifyIcon(string id) { NotifyIcon = id; }

        public static void UiFill(Rect r, Color c) { PrivonorCommon.Ui.Fill(r, c); }
        public static void UiText(Rect r, string text, int size, Color c, TextAnchor anchor, bool bold) { PrivonorCommon.Ui.Text(r, text, size, c, anchor, bold, true); }

        // A disabled button never takes the click, which stays for what lies under it.
        public static bool UiButton(Rect r, string label, bool enabled, bool highlighted, int size)
        {
            bool hot = enabled && ZenroLix.Ui.Hover(r);
            PrivonorCommon.Ui.Fill(r, !enabled ? new Color(.30f, .31f, .34f, .5f) : highlighted ? new Color(.18f, .55f, .32f) : hot ? new Color(.38f, .40f, .46f) : new Color(.28f, .29f, .33f));
            PrivonorCommon.Ui.Frame(r, new Color(0f, 0f, 0f, .5f), 1f);
            PrivonorCommon.Ui.Text(r, label, size, enabled ? Color.white : new Color(1f, 1f, 1f, .45f), TextAnchor.MiddleCenter, true, false);
            return enabled && ZenroLix.Ui.Click(r);
        }
    }
}
