// Stand-in for the Unity engine's object model: objects, game objects, components, transforms,
// renderers, colliders, materials and a top-down camera. Only the members the game calls. There
// is no rendering: renderers and materials keep their flags and values for the host to read.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName = string.Empty;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // False for null and for destroyed objects, as in the engine.
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static void Destroy(Object o)
        {
            DestroyImmediate(o);
        }

        public static void DestroyImmediate(Object o)
        {
            if (!o) return;
            GameObject go = o as GameObject;
            if (go != null)
            {
                go.DestroyTree();
                return;
            }
            Component c = o as Component;
            if (c != null && !(c is Transform))
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        // Deep copy of a game object with its children and components, named "X(Clone)" at the
        // root; Awake runs on the copy at once and Start before its first Update.
        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject;
            if (source == null) throw new ArgumentException("Instantiate takes a GameObject here");
            List<MonoBehaviour> created = new List<MonoBehaviour>();
            GameObject copy = source.CloneTree(null, created);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            Host.AwakeAll(created);
            return copy;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in GameObject.live)
            {
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c)) found.Add(c);
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> live = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        private Transform ownTransform;

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            ownTransform.Bind(this);
            components.Add(ownTransform);
            live.Add(this);
        }

        public Transform transform { get { return ownTransform; } }
        public Collider collider { get { return GetComponent(typeof(Collider)) as Collider; } }
        public Renderer renderer { get { return GetComponent(typeof(Renderer)) as Renderer; } }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.Bind(this);
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) Host.AwakeAll(new List<MonoBehaviour> { mb });
            return c;
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            List<Component> found = new List<Component>();
            Collect(type, found);
            return found.ToArray();
        }

        private void Collect(Type type, List<Component> found)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c)) found.Add(c);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(type, found);
            }
        }

        public string Path
        {
            get { return transform.parent == null ? name : transform.parent.gameObject.Path + "/" + name; }
        }

        // A plain name finds any object of that name; "A/B" matches the end of an object's path;
        // "/A/B" matches a path from a root.
        public static GameObject Find(string path)
        {
            foreach (GameObject go in live)
            {
                if (path.IndexOf('/') < 0)
                {
                    if (go.name == path) return go;
                    continue;
                }
                string full = go.Path;
                if (path.StartsWith("/"))
                {
                    if ("/" + full == path) return go;
                }
                else if (full == path || full.EndsWith("/" + path))
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return live.FindAll(go => go.tag == tag).ToArray();
        }

        internal void DestroyTree()
        {
            foreach (Transform child in new List<Transform>(transform.children))
            {
                child.gameObject.DestroyTree();
            }
            if (transform.parent != null) transform.parent.children.Remove(transform);
            foreach (Component c in components) c.destroyed = true;
            destroyed = true;
            live.Remove(this);
        }

        internal GameObject CloneTree(Transform parent, List<MonoBehaviour> created)
        {
            GameObject copy = new GameObject(name);
            copy.tag = tag;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.eulerAngles = transform.eulerAngles;
            foreach (Component c in components)
            {
                if (c is Transform) continue;
                Component cc = c.Copy();
                cc.Bind(copy);
                MonoBehaviour mb = cc as MonoBehaviour;
                if (mb != null)
                {
                    mb.awoken = false;
                    mb.started = false;
                }
                copy.components.Add(cc);
                if (cc is MonoBehaviour) created.Add((MonoBehaviour)cc);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneTree(copy.transform, created);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        private GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        internal void Bind(GameObject go) { owner = go; }
        internal Component Copy() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout = true;
        internal bool awoken;
        internal bool started;

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public sealed class Transform : Component, System.Collections.IEnumerable
    {
        private Vector3 local;
        private Vector3 euler;
        private Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return local; }
            set { local = value; }
        }

        // No rotation or scale is inherited from the parent: only its position.
        public Vector3 position
        {
            get { return parentTransform == null ? local : parentTransform.position + local; }
            set { local = parentTransform == null ? value : value - parentTransform.position; }
        }

        // Kept in [0, 360).
        public Vector3 eulerAngles
        {
            get { return euler; }
            set { euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        // Setting the parent keeps the world position, as the engine does.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                position = world;
            }
        }

        // Walks a copy of the children, so they can be destroyed on the way.
        public System.Collections.IEnumerator GetEnumerator()
        {
            return new List<Transform>(children).GetEnumerator();
        }

        public void Rotate(Vector3 axis, float angle)
        {
            eulerAngles = euler + axis * angle;
        }

        private static float Wrap(float a)
        {
            a %= 360f;
            if (a < 0) a += 360f;
            // Float steps that land a hair under a full turn count as 0.
            if (a > 359.999f) a = 0;
            return a;
        }
    }

    public class Material
    {
        private Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string property, float value) { floats[property] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        // Shared by every copy of the object, as the engine shares materials between clones.
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class GUITexture : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    // A top-down orthographic camera over the x-z plane: the screen centre looks at the camera's
    // x and z, and orthographicSize is half the height of the view in world units.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    if (((Camera)o).enabled) return (Camera)o;
                }
                return null;
            }
        }

        private float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 c = transform.position;
            return new Vector3(Screen.width / 2f + (world.x - c.x) * PixelsPerUnit, Screen.height / 2f + (world.z - c.z) * PixelsPerUnit, 0);
        }

        // Returns the point on the board plane (y = 0) under a screen point.
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (screen.x - Screen.width / 2f) / PixelsPerUnit, 0, c.z + (screen.y - Screen.height / 2f) / PixelsPerUnit);
        }
    }

    public static class Physics
    {
        // There is no physics here: ignoring a collision pair changes nothing.
        public static void IgnoreCollision(Collider a, Collider b) { }
    }
}
