/*
 * Holds item templates under one hidden root and makes the materials that models are built with.
 */
using UnityEngine;

namespace S2_NET.ZenroLix
{
    internal static class Models
    {
        static Transform _root;

        /// <summary>
        /// Inactive, so nothing under it shows or collides, and kept across scene loads.
        /// </summary>
        public static Transform Root
        {
            get
            {
                if (_root != null) return _root;
                var go = new GameObject("ZenroLix_Models");
                go.SetActive(false);
                Object.DontDestroyOnLoad(go);
                return _root = go.transform;
            }
        }

        // Emission is switched on only when a colour for it is given.
        public static Material Mat(string name, Color color, float metallic, float smoothness, Color? emission = null)
        {
            var m = new Material(Shader.Find("Standard")) { name = name, color = color };
            m.SetFloat("_Metallic", metallic);
            m.SetFloat("_Glossiness", smoothness);
            if (emission.HasValue) { m.EnableKeyword("_EMISSION"); m.SetColor("_EmissionColor", emission.Value); }
            return m;
        }
    }
}
