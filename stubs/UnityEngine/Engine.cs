// Stand-in for the engine's host: the frame loop, object lifecycle, Instantiate and Destroy, with
// the host surface (Engine.Step/Run/Reset/Prefab/Focus) that the example and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static float s_FixedAccumulator;

        internal class PendingInvoke { public MonoBehaviour target; public string method; public float at; }

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }
        public static int FrameCount { get; private set; }

        public static void Reset()
        {
            foreach (var go in s_Objects.ToList()) MarkDestroyed(go);
            s_Objects.Clear(); s_PendingDestroy.Clear(); s_Invokes.Clear(); s_Coroutines.Clear();
            s_FixedAccumulator = 0f; FrameCount = 0; QuitRequested = false;
            Time.Reset(); Input.Reset(); Debug.Reset(); Physics.Reset(); Screen.Reset(); LayerMask.Reset();
            Application.Reset(); Resources.Reset(); Random.Reset(0);
            iTweenPath.ResetStandIn(); FMOD_StudioSystem.ResetStandIn(); UICamera.ResetStandIn();
        }

        /// <summary>A GameObject that is an asset: not found, never updated, no Awake for its components.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.m_IsPrefab = true;
            return go;
        }

        /// <summary>Wakes roots built inactive as a loaded scene: all are active before any Awake.</summary>
        public static void Wake(params GameObject[] roots)
        {
            foreach (var root in roots) root.m_ActiveSelf = true;
            foreach (var root in roots) Activate(root);
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds * 60f);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Step(float dt = 1f / 60f)
        {
            FrameCount++;
            float scaled = dt * Time.timeScale;
            StartPending();
            if (Time.timeScale > 0f)
            {
                s_FixedAccumulator += scaled;
                // No cap like Unity's maximum allowed timestep applies, so one long step runs as
                // many fixed updates as the accumulated time holds. For example, Step(0.1f) at
                // timeScale 1 and fixedDeltaTime 0.02 runs five FixedUpdate passes.
                while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
                {
                    s_FixedAccumulator -= Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    Time.fixedTime += Time.fixedDeltaTime;
                    Broadcast("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                }
            }
            Time.deltaTime = scaled;
            Time.time += scaled;
            StartPending();
            Broadcast("Update");
            RunInvokes();
            RunCoroutines();
            Broadcast("LateUpdate");
            // OnGUI is called once for each queued input event, so a frame with no input calls it
            // not at all; Unity also calls it for its own layout and repaint events every frame.
            foreach (Event e in Input.TakeEvents())
            {
                Event.current = e;
                Broadcast("OnGUI");
            }
            Event.current = null;
            ProcessDestroys();
            Input.EndFrame();
        }

        public static void Focus(bool focus)
        {
            foreach (var b in LiveBehaviours()) Send(b, "OnApplicationFocus", focus);
        }

        internal static IEnumerable<Object> SceneObjects()
        {
            foreach (var go in s_Objects.ToList())
            {
                if (!go.InScene) continue;
                yield return go;
                foreach (var c in go.m_Components.ToList()) if (!c.m_Destroyed) yield return c;
            }
        }

        internal static IEnumerable<MonoBehaviour> Behaviours(GameObject go)
        {
            return go.m_Components.OfType<MonoBehaviour>().Where(b => !b.m_Destroyed);
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in s_Objects.ToList())
                if (go.InScene && go.activeInHierarchy)
                    list.AddRange(Behaviours(go).Where(b => b.m_Enabled));
            return list;
        }

        static void StartPending()
        {
            foreach (var b in LiveBehaviours())
            {
                if (b.m_Started || !b.isActiveAndEnabled) continue;
                b.m_Started = true;
                object r = Send(b, "Start");
                if (r is IEnumerator e) StartCoroutine(b, e, "Start");
            }
        }

        static void Broadcast(string message)
        {
            foreach (var b in LiveBehaviours())
                if (b.m_Started && b.isActiveAndEnabled) Send(b, message);
        }

        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return s_Methods[(type, name)] = m;
        }

        /// <summary>Calls a script message by name; an exception is logged and the frame goes on.</summary>
        internal static object Send(Object target, string message, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), message);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException ex)
            {
                // The exception is logged as LogType.Error, whereas Unity reports an uncaught
                // script exception as LogType.Exception.
                Debug.LogError(ex.InnerException.GetType().Name + ": " + ex.InnerException.Message + " in " + target.GetType().Name + "." + message
                    + "\n" + ex.InnerException.StackTrace);
                return null;
            }
        }

        static void RunInvokes()
        {
            foreach (var inv in s_Invokes.Where(i => i.at <= Time.time + 1e-5f).ToList())
            {
                s_Invokes.Remove(inv);
                if (inv.target == null) continue;
                if (inv.target.gameObject.activeInHierarchy) Send(inv.target, inv.method);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var co = new Coroutine { owner = owner, method = method };
            co.stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            s_Coroutines.RemoveAll(c => c.owner == (object)owner);
        }

        static void RunCoroutines()
        {
            foreach (var co in s_Coroutines.ToList())
                if (s_Coroutines.Contains(co) && co.waitUntil <= Time.time + 1e-5f) Advance(co);
        }

        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                bool more;
                try { more = co.stack.Peek().MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogError(ex.GetType().Name + ": " + ex.Message + " in coroutine of " + co.owner.GetType().Name);
                    more = false; co.stack.Clear();
                }
                if (!more) { co.stack.Pop(); continue; }
                object y = co.stack.Peek().Current;
                if (y is WaitForSeconds w) { co.waitUntil = Time.time + w.seconds; return; }
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                // A yielded Coroutine lets the waiter resume on the next frame whether or not it
                // has finished, unlike Unity, where the waiter waits for it to end.
                if (y is Coroutine other && !other.done) { co.waitUntil = Time.time; return; }
                co.waitUntil = Time.time;
                return;
            }
            co.done = true;
            s_Coroutines.Remove(co);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in req.types)
                    if (go.GetComponent(t) == null) AddComponent(go, t);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            if (c is MonoBehaviour) FillSerializedFields(c);
            go.m_Components.Add(c);
            if (c is Behaviour b && go.activeInHierarchy && !go.IsPrefab) Wake(b);
            return c;
        }

        /// <summary>As the engine's serializer leaves them: public null fields get empty values.</summary>
        static void FillSerializedFields(object o)
        {
            foreach (var f in SerializedFields(o.GetType()))
            {
                if (f.GetValue(o) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
                else if (IsSerializableClass(t)) f.SetValue(o, Activator.CreateInstance(t));
            }
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t)
                && t.GetConstructor(Type.EmptyTypes) != null && t.Assembly != typeof(object).Assembly;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized)
                        yield return f;
        }

        static void Wake(Behaviour b)
        {
            if (!b.m_Awoken) { b.m_Awoken = true; b.gameObject.m_EverActive = true; Send(b, "Awake"); }
            if (b.m_Enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        /// <summary>A hierarchy that became active: Awake where due, OnEnable for the enabled.</summary>
        internal static void Activate(GameObject go)
        {
            if (go.IsPrefab || !go.activeInHierarchy) return;
            go.m_EverActive = true;
            foreach (var b in go.m_Components.OfType<Behaviour>().ToList()) Wake(b);
            foreach (Transform child in go.transform) Activate(child.gameObject);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(srcRoot.transform, null, map);
            copy.name = srcRoot.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var pair in map)
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            Activate(copy);
            return map[original];
        }

        static GameObject CloneTree(Transform src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.gameObject.tag, layer = src.gameObject.layer };
            go.m_ActiveSelf = src.gameObject.m_ActiveSelf;
            map[src.gameObject] = go;
            map[src] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = src.localPosition;
            go.transform.localRotation = src.localRotation;
            go.transform.localScale = src.localScale;
            foreach (var c in src.gameObject.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                if (c is Behaviour sb) ((Behaviour)nc).m_Enabled = sb.m_Enabled;
                go.m_Components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src) CloneTree(child, go.transform, map);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool engineOwn = src.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !engineOwn) continue;
                    if (engineOwn || f.IsPublic || f.IsDefined(typeof(SerializeField))) f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (IsSerializableClass(t))
            {
                object n = Activator.CreateInstance(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
                    f.SetValue(n, CopyValue(f.GetValue(v), map));
                return n;
            }
            return v;
        }

        // ---- Destroy ----
        static void ProcessDestroys()
        {
            // A Destroy asked for by an OnDestroy here takes effect in the same frame.
            List<Object> due;
            while ((due = s_PendingDestroy.Where(o => o.m_Destroyed || o.m_DestroyAt <= Time.time + 1e-5f).ToList()).Count > 0)
                foreach (var o in due)
                {
                    s_PendingDestroy.Remove(o);
                    if (!o.m_Destroyed) DestroyNow(o);
                }
        }

        internal static void DestroyNow(Object o)
        {
            if (o is GameObject go) DestroyGameObject(go);
            else if (o is Component c && !(c is Transform)) DestroyComponent(c);
            else if (o is Transform tr) DestroyGameObject(tr.gameObject);
            else o.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            bool live = go.activeInHierarchy && go.InScene;
            foreach (var b in Behaviours(go).ToList())
                if (live && b.m_Enabled && b.m_Awoken) Send(b, "OnDisable");
            foreach (var b in Behaviours(go).ToList())
                if (b.m_Awoken) { StopCoroutines(b); Send(b, "OnDestroy"); }
            foreach (Transform child in go.transform) DestroyGameObject(child.gameObject);
            MarkDestroyed(go);
            if (go.transform.parent != null) go.transform.parent.m_Children.Remove(go.transform);
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && b.m_Awoken)
            {
                if (b.m_Enabled && c.gameObject.activeInHierarchy) Send(b, "OnDisable");
                Send(b, "OnDestroy");
                if (b is MonoBehaviour mb) StopCoroutines(mb);
            }
            c.m_Destroyed = true;
            c.gameObject.m_Components.Remove(c);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (var c in go.m_Components) c.m_Destroyed = true;
            foreach (Transform child in go.transform) MarkDestroyed(child.gameObject);
            s_Objects.Remove(go);
            s_Invokes.RemoveAll(i => i.target.gameObject == (object)go);
            s_Coroutines.RemoveAll(c => c.owner.gameObject == (object)go);
        }

        internal static void LoadLevel()
        {
            foreach (var go in s_Objects.ToList())
                if (go.InScene && go.transform.parent == null && !go.m_KeepOnLoad) Object.Destroy(go);
        }
    }

    public static class Time
    {
        public static float deltaTime, time, fixedTime;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        internal static void Reset()
        {
            deltaTime = time = fixedTime = 0f;
            timeScale = 1f; fixedDeltaTime = 0.02f;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These values are fixed at 1280 by 720 unless set; Unity reports the actual size of the
        /// window.
        /// </summary>
        public static int width = 1280, height = 720;
        public static bool fullScreen, lockCursor, showCursor = true;
        internal static void Reset() { width = 1280; height = 720; fullScreen = lockCursor = false; showCursor = true; }
    }

    public static class Application
    {
        public static string loadedLevelName = "";
        public static int loadedLevel;
        /// <summary>
        /// Loading a level here only destroys the root objects in the scene that are not marked to
        /// be kept, and it creates no objects of the named scene, unlike Unity. The string overload
        /// leaves loadedLevel as it was.
        /// </summary>
        public static void LoadLevel(string name) { loadedLevelName = name; Engine.LoadLevel(); }
        public static void LoadLevel(int index) { loadedLevel = index; loadedLevelName = index.ToString(); Engine.LoadLevel(); }
        /// <summary>
        /// Quit only sets QuitRequested here; Unity closes the player.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }
        internal static void Reset() { loadedLevelName = ""; loadedLevel = 0; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>What was logged, with its kind, for the host to read.</summary>
        public static readonly List<KeyValuePair<LogType, string>> Logs = new List<KeyValuePair<LogType, string>>();
        /// <summary>Whether logs are also printed to the console.</summary>
        public static bool Echo = true;
        public static bool Breaks;

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Logs.Add(new KeyValuePair<LogType, string>(type, text));
            if (Echo) Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context argument is ignored here; Unity uses it to point at that object in the
        /// editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        /// <summary>
        /// These draw calls do nothing here; in Unity they draw lines in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        /// <summary>
        /// Break only sets the Breaks flag here; Unity pauses the editor.
        /// </summary>
        public static void Break() { Breaks = true; }
        internal static void Reset() { Logs.Clear(); Breaks = false; }
    }

    public struct LayerMask
    {
        static readonly List<string> s_Names = new List<string>();
        static readonly string[] s_BuiltIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        public int value;

        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

        public static int NameToLayer(string name)
        {
            int i = Array.IndexOf(s_BuiltIn, name);
            if (i >= 0 && name != "") return i;
            if (!s_Names.Contains(name)) s_Names.Add(name);
            // An unknown name is given the next free layer from 8 up and keeps it until Reset. For
            // example, "Enemy" gives 8, then "Pickup" gives 9, then "Enemy" again gives 8, so
            // GetMask sets a bit for it as well. Unity returns -1 for a name that is not defined.
            return 8 + s_Names.IndexOf(name);
        }
        public static int GetMask(params string[] names)
        {
            int mask = 0;
            foreach (string n in names) mask |= 1 << NameToLayer(n);
            return mask;
        }
        internal static void Reset() { s_Names.Clear(); }
    }
}
