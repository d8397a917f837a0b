// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, attributes): only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver }

    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }

        // Like Unity: a destroyed object compares equal to null and converts to false.
        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        /// <summary>
        /// This is plain reference equality, so a destroyed object's Equals(null) is false here. In
        /// Unity, Equals treats a destroyed object as equal to null, as == does.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// This gives the short type name, as in "Cube (GameObject)". Unity gives the full name, as
        /// in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }

        // Marks the object's root GameObject to survive scene loads.
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // The root is marked even when obj sits lower in a hierarchy. Unity honours
            // DontDestroyOnLoad only for root GameObjects or components on them, and otherwise
            // warns and does nothing.
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, true, position, rotation);
        }
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, null, true, position, rotation);
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        // Objects on active scene GameObjects (no assets), in creation order.
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool active = true, isAsset, dontDestroy;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = Engine.AssetMode;
            Engine.Register(this);
            tr = new Transform();
            Attach(tr);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Unity throws for a tag that is not defined in its tag manager.
        /// </summary>
        public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }  // any tag string is accepted
        /// <summary>
        /// Any int is kept here, while Unity allows only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.RefreshTree(this);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components) if (c is T t) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (GameObject go in tr.Subtree())
                if (includeInactive || go.activeInHierarchy) list.AddRange(go.GetComponents<T>());
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return tr;
            if (type == typeof(RectTransform)) return tr is RectTransform ? tr : tr.BecomeRect();
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }
        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            Engine.ComponentAdded(c);
        }

        // Calls every method of that name on this object's MonoBehaviours (any access modifier).
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) found |= Engine.Call(mb, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        // Active scene objects only; a name with '/' is a path from a root (or from any object when it has no leading '/').
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.Objects)
            {
                if (go.destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.tr;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.name == parts[i];
                }
                if (match && (!name.StartsWith("/") || t.parent == null)) return go;
            }
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            // An unknown tag gives an empty array here. Unity throws UnityException for a tag that
            // is not defined.
            foreach (GameObject go in Engine.Objects) if (!go.destroyed && go.tagName == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.tr; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        // Engine hooks (lifecycle moments), overridden by the engine's own components.
        internal virtual void EngineAwake() { }
        internal virtual void EngineDestroy() { }
        // After Instantiate copied this component's fields from its original.
        internal virtual void AfterCopy() { }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true, live, started;

        public bool enabled
        {
            get { return enabledFlag; }
            set { if (enabledFlag != value) { enabledFlag = value; Engine.Refresh(this); } }
        }

        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal virtual void EngineStart() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in routines) c.done = true;
            routines.Clear();
        }

        internal override void EngineAwake() { Engine.Call(this, "Awake", null); }
        internal override void EngineEnable() { Engine.Call(this, "OnEnable", null); }
        internal override void EngineDisable() { Engine.Call(this, "OnDisable", null); }
        internal override void EngineStart() { Engine.Call(this, "Start", null); }
        internal override void EngineDestroy() { Engine.Call(this, "OnDestroy", null); }
    }

    // Instantiate: copies a whole GameObject tree; serialized fields are copied, references into the tree mapped to the copies.
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // This makes a shallow copy of every field, private and non-serialized ones
                // included, so lists and arrays are shared with the original. Unity copies only
                // serialized fields and gives the copy its own lists and arrays.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance
                    | System.Reflection.BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            Engine.Suspend();
            try
            {
                GameObject root = CopyTree(source, map);
                root.name = source.name + "(Clone)";
                Transform t = root.tr;
                if (parent != null) t.SetParent(parent, false);
                if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
                else if (parent == null || worldStays) { t.position = source.tr.position; t.rotation = source.tr.rotation; }
                foreach (var pair in map)
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            finally { Engine.Resume(); }
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { active = src.active, layer = src.layer, tag = src.tag };
            if (src.tr is RectTransform) go.tr.BecomeRect();
            go.tr.CopyLocal(src.tr);
            map[src] = go;
            map[src.tr] = go.tr;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.tr.children.ToArray())
                CopyTree(child.gameObject, map).tr.SetParent(go.tr, false);
            return go;
        }

        // The game's scripts: public instance fields, a null one of a [Serializable] class given a new instance, as Unity's
        // serializer does. The engine's own components: all their fields.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool engineType = false;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                engineType = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                                              | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    // Non-public fields are skipped even when marked [SerializeField], though
                    // Unity's Instantiate copies them.
                    if (!engineType && (f.IsInitOnly || f.IsNotSerialized || !f.IsPublic))
                        continue;
                    f.SetValue(dst, MapValue(f.GetValue(src), map) ?? (engineType ? null : Serialized(f.FieldType)));
                }
            }
            dst.AfterCopy();
        }

        // Strings, arrays and engine objects stay null; a List gets an empty one, other classes their fields' defaults.
        static object Serialized(Type type)
        {
            if (!type.IsClass || !type.IsSerializable || type == typeof(string) || type.IsArray) return null;
            return type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : FormatterServices.GetUninitializedObject(type);
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                if (array.Rank == 1 && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            // Other values pass through by reference, so an instance of a [Serializable] class, or
            // a Dictionary, ends up shared by the original and the copy. Unity gives the copy its
            // own instance of a serializable class. It leaves types it does not serialize, such as
            // Dictionary, at their initialised value.
            return value;
        }
    }
}
