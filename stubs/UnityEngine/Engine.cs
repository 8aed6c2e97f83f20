// Stand-in for Unity's player loop. Engine is not a Unity type: the host uses it to register
// scenes, build prefabs and run frames. It sends the MonoBehaviour messages, runs coroutines and
// Invoke timers, destroys objects at the end of the frame and loads scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class Scene
        {
            internal string Name;
            internal int Index;
            internal Action Build;
        }

        private class Invocation
        {
            internal MonoBehaviour Owner;
            internal string Method;
            internal float Time;
            internal float Rate;
        }

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Behaviour> behaviours = new List<Behaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invocations = new List<Invocation>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly HashSet<Object> destroying = new HashSet<Object>();
        private static readonly List<Scene> scenes = new List<Scene>();
        private static readonly List<Component> deferred = new List<Component>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static Scene pendingScene;
        private static int deferDepth;
        private static bool endOfFrame;

        /// <summary>While true, new GameObjects are prefabs: they get no messages and are not in the scene.</summary>
        public static bool BuildingPrefabs { get; set; }

        /// <summary>Registers a scene: its name, build index and the code that creates its root objects.</summary>
        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            scenes.RemoveAll(s => s.Name == name || s.Index == buildIndex);
            scenes.Add(new Scene { Name = name, Index = buildIndex, Build = build });
        }

        /// <summary>Runs one frame: Start, Update, Invoke, coroutines, Start of what they made, LateUpdate, OnGUI, end of frame, destroys, scene load.</summary>
        public static void Frame()
        {
            // No FixedUpdate is sent in this stub's frame, unlike Unity, which calls FixedUpdate
            // on its fixed timestep alongside Update.
            Time.NextFrame();
            Input.BeginFrame();
            RunStarts();
            foreach (var b in Runnable()) if (b.started && b.isActiveAndEnabled) Send(b, "Update");
            RunInvokes();
            RunCoroutines();
            // What was made during Update starts before LateUpdate, as in Unity.
            RunStarts();
            foreach (var b in Runnable()) if (b.started && b.isActiveAndEnabled) Send(b, "LateUpdate");
            // OnGUI is called once per frame here, with a Repaint event only; Unity calls it
            // several times a frame, with a Layout event before Repaint and another call for each
            // input event.
            Event.current = new Event { type = EventType.Repaint };
            foreach (var b in Runnable()) if (b.started && b.isActiveAndEnabled) Send(b, "OnGUI");
            endOfFrame = true;
            RunCoroutines();
            endOfFrame = false;
            foreach (var obj in pendingDestroy.ToList()) DestroyNow(obj);
            pendingDestroy.Clear();
            if (pendingScene != null) LoadScene();
            Input.EndFrame();
        }

        /// <summary>
        /// Destroys every object, with OnDisable and OnDestroy as when the program quits, and forgets
        /// scenes, prefabs, timers and input: a new start.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in LiveObjects().Where(g => g.transform.parent == null)) DestroyNow(go);
            foreach (var go in objects.ToList()) MarkDestroyed(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invocations.Clear();
            pendingDestroy.Clear();
            scenes.Clear();
            deferred.Clear();
            pendingScene = null;
            BuildingPrefabs = false;
            Resources.Clear();
            Input.Clear();
            PlayerPrefs.Unload();
            Application.loadedLevel = -1;
            Application.loadedLevelName = string.Empty;
        }

        private static void RunStarts()
        {
            foreach (var b in Runnable()) if (!b.started) { b.started = true; Send(b, "Start"); }
        }

        private static List<Behaviour> Runnable()
        {
            behaviours.RemoveAll(b => b.destroyed);
            return behaviours.Where(b => b.awoken && b.isActiveAndEnabled).ToList();
        }

        #region Objects and messages
        internal static void Register(GameObject go)
        {
            if (!go.isPrefab) objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(go => !go.destroyed && !go.isPrefab).ToList();
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var d in Subtree(child.gameObject)) yield return d;
        }

        internal static void Added(Component component)
        {
            var go = component.gameObject;
            if (go.isPrefab || !(component is Behaviour b)) return;
            behaviours.Add(b);
            if (deferDepth > 0) deferred.Add(b);
            else if (go.activeInHierarchy) Wake(b);
        }

        /// <summary>Runs the action with Awake and OnEnable held back until it is done, as a scene load or Instantiate does.</summary>
        public static void DeferAwake(Action action)
        {
            deferDepth++;
            try { action(); }
            finally { deferDepth--; }
            if (deferDepth > 0) return;
            var woken = deferred.ToList();
            deferred.Clear();
            foreach (Behaviour b in woken) if (!b.destroyed && b.gameObject.activeInHierarchy) Wake(b);
        }

        private static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void Activate(IEnumerable<GameObject> gos)
        {
            if (deferDepth > 0) return;
            foreach (var go in gos.ToList())
                foreach (var b in go.components.OfType<Behaviour>().ToList())
                    if (!go.isPrefab && !b.destroyed) Wake(b);
        }

        internal static void Deactivate(IEnumerable<GameObject> gos)
        {
            foreach (var go in gos)
                foreach (var b in go.components.OfType<Behaviour>().ToList())
                    if (b.awoken && b.enabled) Send(b, "OnDisable");
        }

        private static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract);
            return messages[(type, name)] = found;
        }

        /// <summary>Sends a Unity message to one component, found also when private or declared in a base class.</summary>
        public static void Send(Component target, string message, params object[] args)
        {
            var method = FindMessage(target.GetType(), message);
            if (method == null) return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == args.Length ? args : new object[0]);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
        #endregion

        #region Destroy
        internal static void QueueDestroy(Object obj)
        {
            if (obj != null && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null || destroying.Contains(obj)) return;
            if (obj is GameObject go)
            {
                destroying.Add(go);
                var tree = Subtree(go).ToList();
                Deactivate(tree.Where(g => g.activeInHierarchy).ToList());
                foreach (var b in tree.SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.awoken).ToList()) Send(b, "OnDestroy");
                go.transform.parent?.children.Remove(go.transform);
                foreach (var g in tree) MarkDestroyed(g);
                destroying.Remove(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                destroying.Add(c);
                if (c is Behaviour b && b.awoken)
                {
                    if (b.isActiveAndEnabled) Send(b, "OnDisable");
                    Send(b, "OnDestroy");
                }
                destroying.Remove(c);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            objects.Remove(go);
        }
        #endregion

        #region Coroutines and Invoke
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            co.Stopped = true;
            coroutines.Remove(co);
        }

        private static void Step(Coroutine co)
        {
            while (true)
            {
                var top = co.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.Stopped = true;
                    coroutines.Remove(co);
                    return;
                }
                if (!more)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count > 0) continue;
                    co.Done = true;
                    coroutines.Remove(co);
                    return;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.Stack.Push(nested);
                    continue;
                }
                co.Waiting = top.Current;
                co.WaitFrame = Time.frameCount;
                co.ResumeAt = top.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
                return;
            }
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.Waiting)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case Coroutine other: return other.Done;
                case WaitForSeconds _: return Time.time >= co.ResumeAt && Time.frameCount > co.WaitFrame;
                case AsyncOperation op: return op.isDone && Time.frameCount > co.WaitFrame;
                default: return !endOfFrame && Time.frameCount > co.WaitFrame;
            }
        }

        private static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.Done || co.Stopped) continue;
                if (co.Owner == null || !co.Owner.gameObject.activeInHierarchy)
                {
                    co.Stopped = true;
                    coroutines.Remove(co);
                }
                else if (Ready(co)) Step(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            invocations.Add(new Invocation { Owner = owner, Method = method, Time = Time.time + delay, Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invocations.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));
        }

        private static void RunInvokes()
        {
            foreach (var inv in invocations.ToList())
            {
                if (inv.Owner == null) { invocations.Remove(inv); continue; }
                if (Time.time < inv.Time || !invocations.Contains(inv)) continue;
                if (inv.Rate < 0f) invocations.Remove(inv);
                else inv.Time = Mathf.Max(inv.Time + inv.Rate, Time.time);
                var method = inv.Owner.GetType().GetMethod(inv.Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method == null) Debug.LogError("Trying to Invoke method: " + inv.Owner.GetType().Name + "." + inv.Method + " couldn't be called.");
                else Send(inv.Owner, inv.Method);
            }
        }
        #endregion

        #region Scenes
        private static void RequestLoad(Func<Scene, bool> match, string what)
        {
            var scene = scenes.FirstOrDefault(match);
            if (scene == null) Debug.LogError("Level '" + what + "' couldn't be loaded because it has not been added to the build settings.");
            else pendingScene = scene;
        }

        internal static void RequestLoad(int index) { RequestLoad(s => s.Index == index, index.ToString()); }

        internal static void RequestLoad(string name) { RequestLoad(s => s.Name == name, name); }

        private static void LoadScene()
        {
            var scene = pendingScene;
            pendingScene = null;
            foreach (var go in LiveObjects().Where(g => g.transform.parent == null && !g.keptOnLoad)) DestroyNow(go);
            Application.loadedLevel = scene.Index;
            Application.loadedLevelName = scene.Name;
            DeferAwake(scene.Build);
            foreach (var b in Runnable()) Send(b, "OnLevelWasLoaded", scene.Index);
        }
        #endregion
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// An AsyncOperation counts as finished at once in this stub, so a coroutine that yields
        /// one resumes on the next frame; in Unity it is done only when its operation has finished.
        /// </summary>
        public bool isDone { get; internal set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal int WaitFrame;
        internal float ResumeAt;
        internal bool Done;
        internal bool Stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Stack.Push(routine);
        }
    }

    public enum EventType { Repaint = 7 }

    public class Event
    {
        public static Event current { get; internal set; }
        public EventType type { get; set; }
    }
}
