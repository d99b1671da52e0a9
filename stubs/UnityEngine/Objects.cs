// Stand-in for the Unity engine's object model: objects that know when they are destroyed, game
// objects with components, a transform hierarchy with world-space maths, and the live-object list
// that Resources searches. Nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;
using Il2CppInterop.Runtime.InteropTypes;

namespace UnityEngine
{
    [Flags] public enum HideFlags { None = 0, DontUnloadUnusedAsset = 32 }
    public enum PrimitiveType { Cube = 3 }

    public class Object : Il2CppObjectBase
    {
        internal static readonly List<Object> Live = new List<Object>();
        bool _destroyed;
        internal bool KeepOnLoad;
        public string name { get; set; } = "";
        public HideFlags hideFlags { get; set; }

        public Object() { Live.Add(this); }

        // A destroyed object compares equal to null, as the engine's objects do.
        static bool Gone(Object o) => ReferenceEquals(o, null) || o._destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Gone(a) && Gone(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Gone(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && Gone(this);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Unity waits until the end of the frame to destroy the object; here it compares equal to
        /// null, leaves the live list and is torn down at once.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (Gone(o)) return;
            o._destroyed = true;
            Live.Remove(o);
            o.OnDestroy();
        }
        internal virtual void OnDestroy() { }

        public static void DontDestroyOnLoad(Object o) { o.KeepOnLoad = true; }

        // A copy of the object and, for a game object, of its components and children.
        public static GameObject Instantiate(GameObject original)
        {
            var copy = new GameObject(original.name + "(Clone)");
            copy.CopyFrom(original);
            return copy;
        }

        // A memberwise copy that is a new live object with its own pointer.
        internal Object Copy()
        {
            // The clone shares every reference field with its source, whereas Unity's
            // instantiation copies serialized data and points references inside the copied
            // hierarchy at the copies.
            var o = (Object)MemberwiseClone();
            o.Pointer = NewPointer();
            Live.Add(o);
            return o;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Behaviour : Component { }
    public class MonoBehaviour : Behaviour { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        bool _active = true;
        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = Add(new Transform());
        }

        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { _active = value; }

        T Add<T>(T c) where T : Component { c.gameObject = this; c.name = name; Components.Add(c); return c; }
        public T AddComponent<T>() where T : Component, new() => Add(new T());
        public T GetComponent<T>() where T : Component => Components.OfType<T>().FirstOrDefault(c => c != null);

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Unity also adds a MeshFilter holding the primitive's mesh and gives the renderer a
            // default material; here the renderer has no material.
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider>();
            return go;
        }

        internal void CopyFrom(GameObject original)
        {
            _active = original._active; tag = original.tag;
            transform.localPosition = original.transform.localPosition;
            transform.localRotation = original.transform.localRotation;
            transform.localScale = original.transform.localScale;
            foreach (var c in original.Components)
                if (c != null && !(c is Transform)) Add((Component)c.Copy());
            foreach (var child in original.transform.Children.ToArray())
            {
                var copy = new GameObject(child.gameObject.name);
                copy.transform.SetParent(transform, false);
                copy.CopyFrom(child.gameObject);
            }
        }

        internal override void OnDestroy()
        {
            foreach (var child in transform.Children.ToArray()) Destroy(child.gameObject);
            foreach (var c in Components.ToArray()) Destroy(c);
            transform.SetParent(null, false);
        }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation;
            parent?.Children.Remove(this);
            parent = p;
            p?.Children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parent == null ? local : parent.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(localRotation) * ((parent == null ? world : parent.InverseTransformPoint(world)) - localPosition);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position); }
    }

    public class Collider : Component { }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Renderer : Component { public Material sharedMaterial { get; set; } }
    public sealed class MeshRenderer : Renderer { }

    public sealed class Shader : Object
    {
        /// <summary>
        /// This always returns a new shader carrying the name, while Unity returns null for a name
        /// it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public sealed class Material : Object
    {
        readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        public Shader shader { get; }
        public Material(Shader shader) { this.shader = shader; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string prop, Color c) { _props[prop] = c; }
        public Color GetColor(string prop) => _props.TryGetValue(prop, out var v) && v is Color c ? c : Color.clear;
        public void SetFloat(string prop, float f) { _props[prop] = f; }
        /// <summary>
        /// This is true only for properties set on this material, whereas Unity asks whether the
        /// shader declares the property.
        /// </summary>
        public bool HasProperty(string prop) => _props.ContainsKey(prop);
        // Keywords only steer a renderer, and none runs here.
        public void EnableKeyword(string keyword) { }
    }

    public sealed class Camera : Behaviour
    {
        // The live, active camera tagged MainCamera.
        public static Camera main => Object.Live.OfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera" && c.gameObject.activeInHierarchy);
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public RenderTexture targetTexture { get; set; }
        // Draws nothing: there is no renderer here.
        public void Render() { }
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.Live.OfType<T>().ToArray();
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        // The nearest hit on the box colliders of active objects, each box in its object's space.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            foreach (var box in Resources.FindObjectsOfTypeAll<BoxCollider>())
            {
                if (!box.gameObject.activeInHierarchy) continue;
                var t = box.transform;
                Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
                float near = 0f, far = maxDistance;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                    float half = (i == 0 ? box.size.x : i == 1 ? box.size.y : box.size.z) / 2f;
                    if (Math.Abs(di) < 1e-8f) { miss = oi < -half || oi > half; continue; }
                    float t1 = (-half - oi) / di, t2 = (half - oi) / di;
                    near = Math.Max(near, Math.Min(t1, t2)); far = Math.Min(far, Math.Max(t1, t2));
                    miss = near > far;
                }
                if (miss || hit.collider != null && near >= hit.distance) continue;
                hit = new RaycastHit { point = ray.origin + ray.direction * near, distance = near, collider = box };
            }
            return hit.collider != null;
        }
    }
}
