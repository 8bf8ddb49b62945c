// Stand-in for the Unity engine (UnityEngine): objects, components and the scene hierarchy, without drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public override bool Equals(object o) { return o is null ? destroyed : ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied here, since a component gives a null go; Unity also
            // accepts a component, cloning its object and returning the copied component.
            GameObject go = original as GameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = GameObject.Clone(go, map);
            foreach (var pair in map)
                if (pair.Value is Component c) c.Remap(map);
            clone.name = go.name + "(Clone)";
            PlayerLoop.Wake(clone);
            return clone as T;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject go = original as GameObject;
            Vector3 keep = go.transform.localPosition;
            go.transform.localPosition = position;
            try { return Instantiate(original); }
            finally { go.transform.localPosition = keep; }
        }
        public static void Destroy(Object obj)
        {
            // Destruction takes effect at once here, whereas Unity delays it until after the
            // current Update loop.
            if (obj is GameObject go)
            {
                go.transform.Detach();
                go.MarkDestroyed();
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub, while a new Unity GameObject gets a
            // plain Transform.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            PlayerLoop.objects.Add(this);
        }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            active = value;
            if (value) PlayerLoop.Wake(this);
        }
        public T GetComponent<T>() where T : class
        {
            foreach (var c in components) if (c is T t) return t;
            return null;
        }
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour) PlayerLoop.Wake(this);
            return c;
        }
        internal void MarkDestroyed()
        {
            destroyed = true;
            PlayerLoop.objects.Remove(this);
            foreach (var c in components) c.destroyed = true;
            foreach (var child in transform.children) child.gameObject.MarkDestroyed();
        }
        internal static GameObject Clone(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { active = src.active };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            ((RectTransform)go.transform).sizeDelta = ((RectTransform)src.transform).sizeDelta;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = c.Copy();
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
                Clone(child.gameObject, map).transform.Attach(go.transform);
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

        // Copies the serialized state, as Instantiate does; references into the copied hierarchy follow in Remap.
        internal virtual Component Copy()
        {
            // MemberwiseClone copies every field, private and non-serialized ones too, whereas
            // Unity's Instantiate copies only serialized fields.
            var c = (Component)MemberwiseClone();
            if (c is MonoBehaviour m) { m.awoken = false; m.started = false; }
            return c;
        }
        internal void Remap(Dictionary<object, object> map)
        {
            for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(this);
                    // Only arrays and direct Object fields are remapped here, while Unity also
                    // remaps references held in serialized lists.
                    if (v is Array arr && !(v is string))
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            object e = copy.GetValue(i);
                            if (e != null && map.TryGetValue(e, out object m)) copy.SetValue(m, i);
                        }
                        f.SetValue(this, copy);
                    }
                    else if (v is Object && map.TryGetValue(v, out object mapped)) f.SetValue(this, mapped);
                }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentT; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
        public Vector3 position
        {
            // Positions add up through the parents with no rotation or scale, unlike Unity, which
            // applies each parent's rotation and scale.
            get { return parentT is null ? localPosition : parentT.position + localPosition; }
            set { localPosition = parentT is null ? value : value - parentT.position; }
        }
        public void SetParent(Transform p)
        {
            Vector3 world = position;
            Detach();
            if (!(p is null)) Attach(p);
            position = world;
            PlayerLoop.Wake(gameObject);
        }
        internal void Attach(Transform p)
        {
            parentT = p;
            p.children.Add(this);
        }
        internal void Detach()
        {
            if (!(parentT is null)) parentT.children.Remove(this);
            parentT = null;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            PlayerLoop.Schedule(time, this, () => m.Invoke(this, null));
        }
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(routine, this);
            c.Step();
            return c;
        }
        public static void print(object message) { Console.WriteLine(message); }
    }

    public sealed class Coroutine
    {
        readonly IEnumerator routine;
        readonly MonoBehaviour owner;

        internal Coroutine(IEnumerator routine, MonoBehaviour owner)
        {
            this.routine = routine;
            this.owner = owner;
        }
        internal void Step()
        {
            if (!owner || !owner.gameObject.activeInHierarchy || !routine.MoveNext()) return;
            object y = routine.Current;
            if (y is WaitForSeconds w) PlayerLoop.Schedule(w.seconds, owner, Step);
            else if (y is WWW www) PlayerLoop.Schedule(0, owner, () => Wait(www));
            else PlayerLoop.Schedule(0, owner, Step);
        }
        void Wait(WWW www)
        {
            if (www.isDone) Step();
            else PlayerLoop.Schedule(0, owner, () => Wait(www));
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
