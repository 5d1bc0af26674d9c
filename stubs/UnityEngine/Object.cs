// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform,
// MonoBehaviour and ScriptableObject, with the members that the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps one scene in Engine.scene, where objects and their components are found, cloned and
    /// messaged, while Destroy and scene loads wait in Engine for the frame's end.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object compares equal to null and is false as a bool, as in Unity.
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aLive = a, bLive = b;
            return aLive || bLive ? ReferenceEquals(a, b) : true;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            Engine.doomed.Add(obj);
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject g in Engine.scene)
            {
                T found = g.Live ? g.GetComponent<T>() : null;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // Copies the object with its children and components into the scene; references that
        // point inside the original point to the copy's parts.
        public static GameObject Instantiate(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    // Copies every instance field, private ones too, of each class between the
                    // component's own class and Component or MonoBehaviour; Unity copies only
                    // serialized fields and leaves the rest at their defaults.
                    for (Type t = pair.Key.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            // Awake is called on every copied behaviour, even on inactive objects, where Unity
            // waits until the object is activated.
            foreach (Object o in map.Values)
            {
                if (o is MonoBehaviour b)
                {
                    Engine.Call(b, "Awake");
                }
            }
            return copy;
        }

        static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name, parent) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components)
            {
                if (!(c is Transform))
                {
                    map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
                }
            }
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object copy))
            {
                return copy;
            }
            if (value is Object[] array)
            {
                Array copies = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    copies.SetValue(Remap(array[i], map), i);
                }
                return copies;
            }
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        bool active = true;
        internal bool inScene, keep;
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }

        public GameObject(string name) : this(name, null)
        {
        }

        // Stand-in only: a child of parent, which is in the scene if its parent is.
        public GameObject(string name, Transform parent) : this(name, parent, parent == null || parent.gameObject.inScene)
        {
        }

        GameObject(string name, Transform parent, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = (Transform)Attach(new Transform());
            transform.parent = parent;
            if (inScene)
            {
                Engine.scene.Add(this);
            }
        }

        // Stand-in only: a prefab, made outside the scene; it gets no messages and is never found.
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, null, false);
        }

        public bool activeSelf
        {
            get { return active; }
        }

        internal bool Live
        {
            get { return !destroyed && active && (transform.parent == null || transform.parent.gameObject.Live); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = (T)Attach(new T());
            // Awake here depends only on being in the scene, not on the object being active,
            // unlike Unity.
            if (inScene && c is MonoBehaviour b)
            {
                Engine.Call(b, "Awake");
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        // Calls the named method, private ones too, on each behaviour of this object.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    Engine.Call(b, methodName, value);
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        Vector3 localPosition;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            // Only the parent's position is added; Unity also applies the parent's rotation and
            // scale, and rotation here is a plain field that ignores the parent.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        // Keeps the world position, as Unity does.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 p = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal readonly List<Routine> routines = new List<Routine>();

        // Runs the routine to its first yield at once, then on in the frame loop.
        public void StartCoroutine(IEnumerator routine)
        {
            Routine r = new Routine { body = routine };
            routines.Add(r);
            Engine.Step(this, r);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            routines.RemoveAll(r => r.body == routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    internal class Routine
    {
        internal IEnumerator body;
        internal double wake;
        internal int frame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }
}
