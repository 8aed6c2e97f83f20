// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
// Plain, but it keeps Unity's rules: a destroyed object equals null, Instantiate clones a whole
// hierarchy and points inner references at the clones, messages arrive as Unity sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each object takes the next sequential instance id as its hash, and its destroyed flag makes
    /// it compare equal to null; GameObjects register with Engine, and Cloner builds the copies
    /// Instantiate returns.
    /// </summary>
    public class Object
    {
        private static int nextInstanceId = 1;
        private readonly int instanceId = nextInstanceId++;
        private string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public override string ToString()
        {
            return destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode() { return instanceId; }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }

        public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }

        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity accepts only root objects here and warns otherwise; this stub marks the root
            // of whatever hierarchy the object sits in.
            if (go) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        /// <summary>
        /// Only components of live, active GameObjects are searched, so asking for
        /// typeof(GameObject) gives an empty array here, whereas Unity returns the active
        /// GameObjects.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.LiveObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.AllOwn(type)).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        internal bool keptOnLoad;
        private bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            isPrefab = Engine.BuildingPrefabs;
            AttachComponent(new Transform());
            Engine.Register(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        /// <summary>
        /// Unity rejects layers outside 0 to 31 with an error; this stub stores any int.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Unity throws when an undefined tag is assigned; this stub accepts any string.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = Engine.Subtree(this).Where(go => go.activeInHierarchy).ToList();
            active = value;
            if (value) Engine.Activate(Engine.Subtree(this).Where(go => go.activeInHierarchy && !before.Contains(go)));
            else Engine.Deactivate(before);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            // As in Unity, adding a RectTransform replaces the object's Transform.
            if (type == typeof(RectTransform))
            {
                transform.MakeRect();
                return transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (req.type == typeof(RectTransform)) transform.MakeRect();
                else if (GetComponent(req.type) == null) AddComponent(req.type);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            AttachComponent(component);
            Engine.Added(component);
            return component;
        }

        internal void AttachComponent(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        internal IEnumerable<Component> AllOwn(Type type)
        {
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type) { return AllOwn(type).FirstOrDefault(); }

        public T[] GetComponents<T>() { return AllOwn(typeof(T)).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Engine.Subtree(this).Where(go => includeInactive || go.activeInHierarchy)
                .SelectMany(go => go.AllOwn(typeof(T))).Cast<T>().ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() != null) return t.gameObject.GetComponent<T>();
            return default(T);
        }

        /// <summary>
        /// Unity treats a name containing '/' as a path down the hierarchy; this stub only compares
        /// whole object names.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.LiveObjects().FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        /// <summary>The Unity 4 shortcut to the object's Collider.</summary>
        public Collider collider { get { return GetComponent<Collider>(); } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        public Component GetComponent(Type type) { return owner.GetComponent(type); }

        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awoken;
        internal bool started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(routine); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    /// <summary>
    /// Instantiate: clones a GameObject with its children and components. Fields are copied as
    /// Unity's serializer would (public or [SerializeField], of serializable types) and references
    /// into the cloned hierarchy are pointed at the clones.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceObject = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceObject == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>();
            Engine.DeferAwake(() =>
            {
                var copy = CloneTree(sourceObject, map);
                copy.name = sourceObject.name + "(Clone)";
                copy.transform.position = position ?? sourceObject.transform.position;
                copy.transform.rotation = rotation ?? sourceObject.transform.rotation;
                copy.transform.localScale = sourceObject.transform.localScale;
                foreach (var pair in map.ToList())
                {
                    if (!(pair.Key is Component) || pair.Key is Transform) continue;
                    CopyFields(pair.Key, pair.Value, map);
                    if (pair.Key is Behaviour b) ((Behaviour)pair.Value).enabled = b.enabled;
                }
            });
            return map[original];
        }

        private static Object CloneAsset(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            bool prefabs = Engine.BuildingPrefabs;
            Engine.BuildingPrefabs = false;
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            Engine.BuildingPrefabs = prefabs;
            if (!source.activeSelf) copy.SetActive(false);
            if (source.transform is RectTransform) copy.transform.MakeRect();
            source.transform.CopyLocalTo(copy.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Skip(1).Where(c => !c.destroyed))
                map[component] = copy.AddComponent(component.GetType());
            foreach (Transform child in source.transform)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    bool serialized = IsEngineType(t) || field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                    if (serialized && IsSerializable(field.FieldType, IsEngineType(t)))
                        field.SetValue(to, CopyValue(field.GetValue(from), field.FieldType, map));
                }
            }
        }

        private static bool IsSerializable(Type t, bool engineField)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), engineField);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0], engineField);
            if (engineField && t.IsValueType) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
            return t.IsValueType && IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            // A null value stays null in the copy, whereas Unity's serializer does not keep null
            // for fields of custom serializable classes and gives the clone a new instance
            // instead.
            if (value == null) return null;
            if (value is Object obj) return map.TryGetValue(obj, out var mapped) ? mapped : obj;
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), t.GetElementType(), map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(CopyValue(item, t.GetGenericArguments()[0], map));
                return copy;
            }
            if (t.IsValueType && IsEngineType(t)) return value;
            if (value is Events.UnityEventBase) return Activator.CreateInstance(t, true);
            var result = Activator.CreateInstance(t, true);
            CopyFields(value, result, map);
            return result;
        }
    }
}
