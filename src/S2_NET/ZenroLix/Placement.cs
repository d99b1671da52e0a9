/*
 * Puts copies of item templates into the world and remembers them. Each frame Update casts a ray
 * from the main camera over arm's reach: the placed item it hits is Aimed, and the Kit.Use
 * handler for that item's id gives the prompt kept in Hint.
 */
using System.Collections.Generic;
using UnityEngine;

namespace S2_NET.ZenroLix
{
    internal static class Placement
    {
        public sealed class Placed { public GameObject Go; public ItemSpec Spec; }

        const float Reach = 3f;
        static readonly List<Placed> All = new List<Placed>();
        public static string Hint;
        public static Placed Aimed;

        public static Placed PlaceFree(ItemSpec spec, Vector3 position, Quaternion rotation)
        {
            if (spec == null) return null;
            if (spec.Template == null) Catalog.BuildTemplates();
            var go = Object.Instantiate(spec.Template);
            go.transform.position = position;
            go.transform.rotation = rotation;
            var p = new Placed { Go = go, Spec = spec };
            All.Add(p);
            return p;
        }

        public static void Update()
        {
            Hint = null; Aimed = null;
            // Items destroyed with their scene are forgotten.
            All.RemoveAll(p => p.Go == null);
            var cam = Camera.main;
            if (Kit.Busy() || cam == null) return;
            if (!Physics.Raycast(new Ray(cam.transform.position, cam.transform.forward), out RaycastHit hit, Reach)) return;
            // The collider may sit on a child of the placed item's root.
            for (var t = hit.transform; t != null && Aimed == null; t = t.parent)
                Aimed = All.Find(p => p.Go.transform == t);
            if (Aimed != null && Kit.Use.TryGetValue(Aimed.Spec.Id, out var use) && use(Aimed, hit, out string hint)) Hint = hint;
        }

        public static void Remove(Placed p) { All.Remove(p); Object.Destroy(p.Go); }
    }
}
