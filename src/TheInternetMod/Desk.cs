/*
 * Builds the desk model from collider-free primitives under one root, with two plain box colliders
 * for the desk body and the monitor. Every desk shares the single _screen material created on the
 * first Build. Update runs each frame from the mod's OnUpdate, so it brightens the screens of all
 * placed desks together as the browser opens and dims them as it closes.
 */
using S2_NET.ZenroLix;
using UnityEngine;

namespace TheInternetMod
{
    // ===================================================================== desk model + screen
    // A desk built from primitives, with a monitor whose screen glows brighter while the browser is open.
    internal static class Desk
    {
        /// <summary>
        /// Kept static and assigned through sharedMaterial, so a change to its emission shows on
        /// every desk built with it.
        /// </summary>
        static Material _screen;
        static float _pulse;            // eased so the screen fades up when the computer is switched on

        /// <summary>
        /// The model's front is -z: the keyboard, mouse, screen face and power light all sit on
        /// that side.
        /// </summary>
        public static GameObject Build()
        {
            var go = new GameObject("net_Desk");
            var root = go.transform;
            var wood = Models.Mat("net_wood", new Color(0.45f, 0.30f, 0.18f), 0f, 0.35f);
            var dark = Models.Mat("net_dark", new Color(0.12f, 0.12f, 0.14f), 0.2f, 0.5f);
            var grey = Models.Mat("net_grey", new Color(0.62f, 0.64f, 0.67f), 0.3f, 0.5f);
            if (_screen == null)
                _screen = Models.Mat("net_screen", new Color(0.35f, 0.6f, 0.95f), 0f, 0.8f, new Color(0.25f, 0.45f, 0.85f));
            // Desk ~1.4m across, top at 0.76m.
            Part(root, PrimitiveType.Cube, new Vector3(0, 0.74f, 0), new Vector3(1.4f, 0.05f, 0.7f), wood);
            foreach (float x in new[] { -0.65f, 0.65f }) foreach (float z in new[] { -0.3f, 0.3f })
                Part(root, PrimitiveType.Cube, new Vector3(x, 0.36f, z), new Vector3(0.05f, 0.72f, 0.05f), wood);
            // back panel
            Part(root, PrimitiveType.Cube, new Vector3(0, 0.55f, 0.32f), new Vector3(1.3f, 0.3f, 0.02f), wood);
            // Monitor: stand, foot, frame, screen.
            Part(root, PrimitiveType.Cube, new Vector3(0, 0.78f, 0.16f), new Vector3(0.22f, 0.02f, 0.16f), dark);
            Part(root, PrimitiveType.Cube, new Vector3(0, 0.90f, 0.20f), new Vector3(0.04f, 0.22f, 0.04f), dark);
            Part(root, PrimitiveType.Cube, new Vector3(0, 1.12f, 0.20f), new Vector3(0.68f, 0.42f, 0.04f), dark);
            // The 5 mm screen at z 0.177 stands just in front of the frame's front face at 0.18,
            // so the two faces don't coincide.
            Part(root, PrimitiveType.Cube, new Vector3(0, 1.12f, 0.177f), new Vector3(0.62f, 0.36f, 0.005f), _screen);
            // Keyboard + mouse.
            Part(root, PrimitiveType.Cube, new Vector3(0, 0.775f, -0.08f), new Vector3(0.46f, 0.02f, 0.15f), grey);
            Part(root, PrimitiveType.Cube, new Vector3(0.34f, 0.775f, -0.09f), new Vector3(0.06f, 0.02f, 0.1f), grey);
            // PC tower + power led
            Part(root, PrimitiveType.Cube, new Vector3(0.5f, 0.24f, 0.05f), new Vector3(0.2f, 0.46f, 0.44f), dark);
            // The LED sits just in front of the tower's face at z -0.17.
            Part(root, PrimitiveType.Cube, new Vector3(0.5f, 0.40f, -0.172f), new Vector3(0.02f, 0.02f, 0.005f),
                 Models.Mat("net_led", Color.green, 0f, 0.5f, Color.green));
            // The desk box spans from the floor up to the top at 0.76 m; the monitor box covers
            // 0.87 to 1.33 m.
            Box(root, "Desk", new Vector3(0, 0.38f, 0), new Vector3(1.4f, 0.76f, 0.7f));
            Box(root, "Monitor", new Vector3(0, 1.10f, 0.20f), new Vector3(0.68f, 0.46f, 0.08f));
            return go;
        }

        static void Part(Transform parent, PrimitiveType type, Vector3 pos, Vector3 size, Material m)
        {
            var g = GameObject.CreatePrimitive(type);
            g.name = "net_part";
            var c = g.GetComponent<Collider>();
            // The primitive's own collider is removed, so only the Box colliders collide.
            if (c != null) GameObject.Destroy(c);
            g.transform.SetParent(parent, false);
            g.transform.localPosition = pos;
            g.transform.localScale = size;
            g.GetComponent<Renderer>().sharedMaterial = m;
        }

        static void Box(Transform parent, string name, Vector3 c, Vector3 size)
        {
            var go = new GameObject("net_" + name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = c;
            var b = go.AddComponent<BoxCollider>();
            b.size = size;
        }

        public static void Update()
        {
            if (_screen == null) return;
            // The pulse moves 2 units a second, so a full fade takes half a second. Unscaled time
            // keeps it moving when the game's time scale is slowed or zero.
            _pulse = Mathf.MoveTowards(_pulse, Browser.Open ? 1f : 0f, Time.unscaledDeltaTime * 2f);
            try
            {
                // HasProperty skips shaders without an emission colour. At _pulse 1 the blue
                // channel reaches 1.2, above 1.
                if (_screen.HasProperty("_EmissionColor"))
                    _screen.SetColor("_EmissionColor", Color.Lerp(new Color(0.25f, 0.45f, 0.85f), new Color(0.5f, 0.75f, 1.2f), _pulse));
            }
            catch { }
        }
    }
}
