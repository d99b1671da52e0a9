/*
 * Keeps items in registration order in Items and in a case-insensitive id map for lookups;
 * BuildTemplates then builds each item's model once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace S2_NET.ZenroLix
{
    // ===================================================================== catalog
    // Registry of shoppable items: how each looks, how it places, what it costs.
    internal static class Catalog
    {
        public static readonly List<ItemSpec> Items = new List<ItemSpec>();
        static readonly Dictionary<string, ItemSpec> ById =
            new Dictionary<string, ItemSpec>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// A repeated id appends a second list entry, while the map keeps only the newest spec.
        /// </summary>
        public static void Add(ItemSpec s) { Items.Add(s); ById[s.Id] = s; }
        /// <summary>
        /// Null, empty and unknown ids all give null.
        /// </summary>
        public static ItemSpec Get(string id) { return (string.IsNullOrEmpty(id) || !ById.TryGetValue(id, out var s)) ? null : s; }

        // Call once after your Add() calls.
        public static void BuildTemplates()
        {
            foreach (var s in Items)
            {
                // Items that are already built are skipped, so repeat calls build only what is
                // missing. A failing builder is logged, and the rest still build.
                if (s.Template != null || s.BuildModel == null) continue;
                try
                {
                    s.Template = s.BuildModel();
                    // Models without a parent are moved under Models.Root.
                    if (s.Template != null && s.Template.transform.parent == null) s.Template.transform.SetParent(Models.Root, false);
                }
                catch (Exception e) { Kit.Log?.Error("Couldn't build the " + s.Name + " model: " + e.Message); }
            }
        }
    }
}
