// Stand-in for the Unity engine's player loop (not the real engine): scenes, frames of 1/30 s,
// the scripts' messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable), Invoke timers,
// coroutines and destroys. The example host registers the scenes and drives the frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> kept = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        private static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        private static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        private static string pendingScene;
        internal static int suspend;
        internal static int frameCount { get; private set; }

        internal sealed class Timer
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal float due;
            internal readonly float repeat;

            internal Timer(MonoBehaviour owner, string method, float due, float repeat)
            {
                this.owner = owner;
                this.method = method;
                this.due = due;
                this.repeat = repeat;
            }
        }

        /// <summary>The loaded scene's roots in creation order, then the DontDestroyOnLoad ones.</summary>
        public static List<GameObject> Roots() { return scene.Concat(kept).ToList(); }

        public static void RegisterScene(string name, Action builder) { builders[name] = builder; }

        public static void PressKey(KeyCode key) { keysPressed.Add(key); }

        internal static void RequestScene(string name) { pendingScene = name; }

        /// <summary>Destroys every object, kept ones too, and clears time, timers and input.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Roots()) DestroyNow(go);
            scene.Clear();
            kept.Clear();
            behaviours.Clear();
            colliders.Clear();
            cameras.Clear();
            timers.Clear();
            routines.Clear();
            doomed.Clear();
            keysDown.Clear();
            keysPressed.Clear();
            pendingScene = null;
            suspend = 0;
            Time.timeScale = 1;
            Time.time = 0;
        }

        /// <summary>Destroys what DontDestroyOnLoad does not keep, runs the scene's builder, then
        /// wakes its active objects, as a scene load does.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in scene.ToList()) DestroyNow(go);
            Purge();
            suspend++;
            try { builders[name](); }
            finally { suspend--; }
            foreach (GameObject go in scene.ToList())
            {
                if (go.activeInHierarchy) Activate(go);
            }
            FlushDestroys();
        }

        public static void Frame()
        {
            frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            // Every frame lasts exactly 1/30 s scaled by timeScale here, unlike Unity, where
            // deltaTime is the measured time of the last frame.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            keysDown.UnionWith(keysPressed);
            keysPressed.Clear();

            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour b in all)
            {
                if (!b.started && Usable(b))
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
            // No FixedUpdate is called in this stub, unlike Unity, which calls FixedUpdate on
            // enabled scripts at each physics step.
            Physics.Triggers();
            foreach (MonoBehaviour b in all)
            {
                if (b.started && Usable(b)) Call(b, "Update", null);
            }
            RunTimers();
            RunRoutines();
            foreach (MonoBehaviour b in all)
            {
                if (b.started && Usable(b)) Call(b, "LateUpdate", null);
            }
            FlushDestroys();
            keysDown.Clear();
            if (pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                LoadScene(next);
            }
        }

        private static bool Usable(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        private static void RunTimers()
        {
            foreach (Timer t in timers.ToArray())
            {
                if (t.owner.destroyed || !timers.Contains(t)) continue;
                if (Time.time + 1e-4f < t.due) continue;
                if (t.repeat < 0) timers.Remove(t);
                else t.due += t.repeat;
                Call(t.owner, t.method, null);
            }
        }

        private static void RunRoutines()
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (!routines.Contains(c)) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) routines.Remove(c);
                else if (frameCount > c.startFrame && Time.time + 1e-4f >= c.resumeAt) Step(c);
            }
        }

        internal static void Step(Coroutine c)
        {
            bool alive;
            try { alive = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); alive = false; }
            if (!alive)
            {
                routines.Remove(c);
                return;
            }
            c.startFrame = frameCount;
            // Only WaitForSeconds delays a routine in this stub; any other yielded value, a nested
            // coroutine included, resumes it on the next frame, while Unity waits for a yielded
            // coroutine to finish.
            c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour b) behaviours.Add(b);
            if (c is Collider collider) colliders.Add(collider);
            if (c is Camera camera) cameras.Add(camera);
        }

        internal static void ActiveChanged(GameObject go, bool before)
        {
            if (suspend > 0) return;
            bool now = go.activeInHierarchy;
            if (now && !before) Activate(go);
            if (before && !now) Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            if (suspend > 0) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour b && !b.destroyed) Wake(b);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
            }
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable", null);
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken && b.enabled && !b.destroyed) Call(b, "OnDisable", null);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        private static void FlushDestroys()
        {
            var due = doomed.Where(d => Time.time + 1e-4f >= d.Value).ToList();
            if (due.Count == 0) return;
            doomed.RemoveAll(d => Time.time + 1e-4f >= d.Value);
            foreach (var d in due) DestroyNow(d.Key);
            Purge();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                Transform parent = go.transform.parent;
                if (parent != null) parent.children.Remove(go.transform);
                scene.Remove(go);
                kept.Remove(go);
                // No OnDestroy message is sent on destroy in this stub, unlike Unity, which calls
                // OnDestroy on each destroyed script that was awoken.
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b && b.awoken && b.enabled && c.gameObject.activeInHierarchy) Call(b, "OnDisable", null);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        // Drops destroyed objects from the registries, once after each batch of destroys.
        private static void Purge()
        {
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            cameras.RemoveAll(c => c.destroyed);
            timers.RemoveAll(t => t.owner.destroyed);
            routines.RemoveAll(r => r.owner.destroyed);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        internal static GameObject FindActive(GameObject go, string name)
        {
            if (!go.activeInHierarchy) return null;
            if (go.name == name) return go;
            foreach (Transform child in go.transform.children)
            {
                GameObject found = FindActive(child.gameObject, name);
                if (found != null) return found;
            }
            return null;
        }

        internal static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = c.Clone();
                copy.gameObject = go;
                go.components.Add(copy);
                Register(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject copy = Copy(child.gameObject, map);
                scene.Remove(copy);
                copy.transform._parent = go.transform;
                go.transform.children.Add(copy.transform);
            }
            return go;
        }

        /// <summary>Points a copied component's fields that named objects inside the original at the
        /// copy's own objects.</summary>
        internal static void Remap(Component c, Dictionary<Object, Object> map)
        {
            if (c is Transform) return;
            Type type = c.GetType();
            if (!fields.TryGetValue(type, out FieldInfo[] list))
            {
                var found = new List<FieldInfo>();
                for (Type t = type; t != typeof(Object); t = t.BaseType)
                {
                    found.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => typeof(Object).IsAssignableFrom(f.FieldType)));
                }
                fields[type] = list = found.ToArray();
            }
            foreach (FieldInfo f in list)
            {
                if (f.GetValue(c) is Object value && map.TryGetValue(value, out Object copy)) f.SetValue(c, copy);
            }
        }

        internal static bool Send(GameObject go, string name, object arg)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed) received |= Call(b, name, arg);
            }
            return received;
        }

        /// <summary>Calls a script's method by name, private ones too; an exception is logged, as
        /// Unity does. Returns false when the script has no such method.</summary>
        internal static bool Call(MonoBehaviour b, string name, object arg)
        {
            Type type = b.GetType();
            var key = (type, name, arg != null);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                MethodInfo first = null;
                for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (candidate.Name != name || candidate.GetParameters().Length > 1) continue;
                        first = first ?? candidate;
                        if (candidate.GetParameters().Length == (arg == null ? 0 : 1)) m = candidate;
                    }
                }
                methods[key] = m = m ?? first;
            }
            if (m == null) return false;
            ParameterInfo[] parameters = m.GetParameters();
            object[] args = null;
            if (parameters.Length == 1)
            {
                Type pt = parameters[0].ParameterType;
                object value = arg;
                if (arg is string s && pt != typeof(string))
                {
                    value = pt.IsEnum ? Enum.Parse(pt, s) : Convert.ChangeType(s, pt, CultureInfo.InvariantCulture);
                }
                args = new[] { value };
            }
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
            return true;
        }
    }
}
