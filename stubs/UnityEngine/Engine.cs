// Stand-in for the Unity engine's player loop and object registry, plus the static control surface hosts and tests drive (outside code, not rebuilt).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    // The control surface for hosts and tests.
    public static class Engine
    {
        public const float DefaultFrameStep = 1f / 60f;
        internal static int frameCount;
        static string dataPath;
        static bool dataPathIsTemp;

        /// <summary>Captured Debug output (warnings and errors prefixed).</summary>
        public static readonly List<string> Logs = new List<string>();

        /// <summary>Raised with the level's name when a LoadLevel takes effect, before OnLevelWasLoaded is sent.</summary>
        public static event Action<string> LevelLoaded;

        /// <summary>Unscaled seconds per frame (Time.deltaTime = FrameStep * Time.timeScale).</summary>
        public static float FrameStep { get; set; } = DefaultFrameStep;

        /// <summary>Application.persistentDataPath: a fresh temp folder after each Reset unless set here.</summary>
        public static string PersistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Path.Combine(Path.GetTempPath(), "engine_data_" + Guid.NewGuid().ToString("N"));
                    dataPathIsTemp = true;
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set
            {
                DropTempDataPath();
                dataPath = value;
                PlayerPrefs.Unload();
            }
        }

        static void DropTempDataPath()
        {
            if (dataPath != null && dataPathIsTemp)
            {
                try { if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            }
            dataPath = null;
            dataPathIsTemp = false;
        }

        /// <summary>Destroys every object and clears time, logs, level-load handlers, PlayerPrefs memory and the temp data folder.</summary>
        public static void Reset()
        {
            // OnDestroy handlers may create objects: repeat until the scene is empty
            for (int round = 0; round < 10 && Runtime.scene.Count > 0; round++)
                foreach (GameObject go in Runtime.scene.ToArray())
                    if (go.transform.parent == null) Runtime.DestroyNow(go);
            foreach (GameObject go in Runtime.scene) go.destroyed = true;
            Runtime.scene.Clear();
            Runtime.Clear();
            Coroutines.Clear();
            Resources.ClearCache();
            Time.ResetClock();
            FrameStep = DefaultFrameStep;
            frameCount = 0;
            LevelLoaded = null;
            Application.ResetState();
            DropTempDataPath();
            PlayerPrefs.Unload();
            Input.Reset();
            StandInSettings.Reset();
            Logs.Clear();
        }

        /// <summary>Runs n frames of the player loop.</summary>
        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Runtime.Frame();
        }

        /// <summary>Sends OnApplicationPause(paused) to every live scene script, as the engine does when the app is paused or resumed.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in Runtime.LiveBehaviours()) Messages.Notify(mb, "OnApplicationPause", paused);
        }

        internal static void RaiseLevelLoaded(string name) { LevelLoaded?.Invoke(name); }
    }

    internal static class Runtime
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        sealed class PendingDestroy { public Object obj; public float due; }
        static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
        sealed class PendingLoad { public string name; public int index; public bool additive; public AsyncOperation op; }
        static readonly List<PendingLoad> loads = new List<PendingLoad>();

        internal static void Clear() { destroys.Clear(); loads.Clear(); }

        internal static void Register(GameObject go) { scene.Add(go); }

        // ---- frame loop
        internal static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            foreach (GameObject go in scene.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.engGo == go) yield return mb;
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (mb.engStarted && mb.engEnabled && !mb.destroyed && mb.engGo.activeInHierarchy) Messages.Notify(mb, message);
        }

        internal static void Frame()
        {
            Engine.frameCount++;
            // Each frame advances time by the fixed FrameStep, whereas Unity's frame time follows
            // real elapsed time.
            Time.Advance(Engine.FrameStep);
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.engStarted || !mb.engAwoken || !mb.engEnabled || mb.destroyed || !mb.engGo.activeInHierarchy) continue;
                mb.engStarted = true;
                Messages.Notify(mb, "Start");
            }
            // FixedUpdate runs exactly once per frame here, while Unity runs it zero or more times
            // per frame depending on how much time has passed against its fixed timestep.
            CallAll("FixedUpdate");
            Coroutines.Resume(Coroutines.Phase.Fixed);
            CallAll("Update");
            Coroutines.RunInvokes();
            Coroutines.Resume(Coroutines.Phase.Normal);
            CallAll("LateUpdate");
            // OnGUI is sent once per frame here, while Unity calls it several times per frame,
            // once for each GUI event such as layout and repaint.
            CallAll("OnGUI");
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            RunDestroys();
            while (loads.Count > 0)
            {
                PendingLoad l = loads[0];
                loads.RemoveAt(0);
                DoLoad(l);
                RunDestroys();
            }
            Input.EndFrame();
        }

        // ---- components and activation
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + (type != null ? type.Name : "null") + "' is not a component type");
                return null;
            }
            if (type == typeof(Transform)) return go.transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && go.GetComponent(rc.m_Type0) == null) AddComponent(go, rc.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.engGo = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb && go.inScene && go.activeInHierarchy) Wake(mb);
            return c;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.engAwoken)
            {
                mb.engAwoken = true;
                Messages.Notify(mb, "Awake");
            }
            if (mb.engEnabled && !mb.engOnEnable && !mb.destroyed && mb.engGo.activeInHierarchy)
            {
                mb.engOnEnable = true;
                Messages.Notify(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb.engOnEnable) return;
            mb.engOnEnable = false;
            Messages.Notify(mb, "OnDisable");
        }

        // The objects under (and including) go whose activeInHierarchy follows go's.
        static List<GameObject> Affected(GameObject go)
        {
            List<GameObject> res = new List<GameObject>();
            Collect(go, res);
            return res;
        }
        static void Collect(GameObject go, List<GameObject> res)
        {
            res.Add(go);
            foreach (Transform c in go.transform.children) if (c.gameObject.selfActive) Collect(c.gameObject, res);
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive || !go.inScene || go.destroyed) return;
            foreach (GameObject g in Affected(go))
            {
                if (g.destroyed || g.activeInHierarchy != now) continue;
                if (!now) Coroutines.StopAllOf(g);
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (now) Wake(mb); else Sleep(mb);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || mb.engGo == null || !mb.engGo.inScene || !mb.engAwoken || mb.destroyed || !mb.engGo.activeInHierarchy) return;
            if (mb.engEnabled) Wake(mb); else Sleep(mb);
        }

        // ---- destruction
        internal static void Destroy(Object obj, float delay)
        {
            if ((object)obj == null || obj.destroyed) return;
            destroys.Add(new PendingDestroy { obj = obj, due = Time.time + delay });
        }

        static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<PendingDestroy> due = destroys.FindAll(d => d.due <= Time.time);
                if (due.Count == 0) return;
                destroys.RemoveAll(d => d.due <= Time.time);
                foreach (PendingDestroy d in due) DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                List<GameObject> all = new List<GameObject>();
                Messages.Collect(go, all);
                foreach (GameObject g in all)
                {
                    Coroutines.StopAllOf(g);
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed) Sleep(mb);
                }
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed && mb.engAwoken) Messages.Notify(mb, "OnDestroy");
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray()) { c.destroyed = true; if (c is MonoBehaviour mb) Coroutines.CancelInvoke(mb, null); }
                    g.destroyed = true;
                    scene.Remove(g);
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                return;
            }
            if (obj is Component comp && comp.engGo != null)
            {
                if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.engGo.name + "'."); return; }
                if (comp is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb);
                    Coroutines.CancelInvoke(mb, null);
                    Sleep(mb);
                    if (mb.engAwoken) Messages.Notify(mb, "OnDestroy");
                }
                comp.engGo.components.Remove(comp);
            }
            obj.destroyed = true;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Given a child object, this stub marks that child's whole root as kept across loads,
            // while Unity warns in that case that DontDestroyOnLoad only works for root
            // GameObjects or components on root GameObjects.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        // ---- finding
        internal static Object[] FindObjects(Type type)
        {
            List<Object> res = new List<Object>();
            foreach (GameObject go in scene)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) res.Add(go);
                foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) res.Add(c);
            }
            return (Object[])TypedArray(type, typeof(Object), res);
        }

        // As the engine does, the array's runtime element type is the asked type, so (X[])FindObjectsOfType(typeof(X)) works.
        internal static Array TypedArray<T>(Type asked, Type fallback, List<T> items)
        {
            Array a = Array.CreateInstance(fallback.IsAssignableFrom(asked) ? asked : fallback, items.Count);
            for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
            return a;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name == null) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in scene)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.gameObject.name == parts[i]) { t = t.parent; i--; }
                if (i < 0 && (!rooted || t == null)) return go;
            }
            return null;
        }

        // ---- levels
        internal static AsyncOperation QueueLoad(string name, int index, bool additive)
        {
            PendingLoad l = new PendingLoad { name = name, index = index, additive = additive, op = new AsyncOperation() };
            loads.Add(l);
            return l.op;
        }

        static void DoLoad(PendingLoad l)
        {
            if (!l.additive)
            {
                foreach (GameObject go in scene.ToArray())
                    if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            }
            Application.SetLoaded(l.name, l.index);
            if (!l.additive) Time.LevelLoaded();
            Engine.RaiseLevelLoaded(l.name);
            foreach (MonoBehaviour mb in LiveBehaviours()) Messages.Notify(mb, "OnLevelWasLoaded", Application.loadedLevel);
            l.op.done = true;
        }

        // ---- instantiation
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                Object copy = original.ShallowCopy();
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> made = new List<GameObject>();
            GameObject root = CloneTree(srcRoot, null, map, made);
            root.name = srcRoot.name + "(Clone)";
            foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                if (kv.Key is Component src && !(src is Transform)) Cloner.CopyFields(src, (Component)kv.Value, map);
            root.transform.position = position ?? srcRoot.transform.position;
            root.transform.rotation = rotation ?? srcRoot.transform.rotation;
            foreach (GameObject g in made) { g.inScene = true; scene.Add(g); }
            foreach (GameObject g in made)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> made)
        {
            GameObject g = new GameObject(src.name, false);
            g.tag = src.tag;
            g.layer = src.layer;
            g.selfActive = src.selfActive;
            made.Add(g);
            map[src] = g;
            Transform t = g.transform;
            map[src.transform] = t;
            if (parent != null) t.SetParent(parent, false);
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.engGo = g;
                if (c is Behaviour b) ((Behaviour)nc).engEnabled = b.engEnabled;
                g.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, t, map, made);
            return g;
        }
    }

    // Copies a component's fields as the engine's serializer would: stand-in (engine-side) classes copy all their
    // state; game classes copy their serialized fields (public or [SerializeField], not [NonSerialized]) deeply,
    // with references into the copied hierarchy remapped to the copies.
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engineAssembly = typeof(Object).Assembly;
        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        internal static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
            {
                bool all = t.Assembly == engineAssembly;
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsLiteral || f.IsInitOnly && !all || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!all && !IsSerialized(f)) continue;
                    f.SetValue(dst, Copy(f.GetValue(src), map, 0, all));
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Unity's serializer skips nested containers such as a list of lists or an array of
            // arrays, but this check accepts them by recursing on the element type.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsGenericType || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == typeof(object).Assembly) return t.IsValueType;
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Copy(object v, Dictionary<object, object> map, int depth, bool shallowOthers)
        {
            // A null field stays null in the copy, whereas Unity's serializer gives a null field
            // of a serializable class type a new default instance.
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType) return v;
            if (depth > 7) return shallowOthers ? v : null;
            if (v is Array a && t.GetArrayRank() == 1)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth + 1, shallowOthers), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) nl.Add(Copy(e, map, depth + 1, shallowOthers));
                return nl;
            }
            // The copy takes the value's runtime type, whereas Unity's serializer, without
            // SerializeReference, stores such a field by its declared type and drops subclass-only
            // data.
            if (!shallowOthers && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && t.Assembly != typeof(object).Assembly)
            {
                object n = t.GetConstructor(Flags & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(Flags))
                        if (IsSerialized(f))
                            f.SetValue(n, Copy(f.GetValue(v), map, depth + 1, false));
                return n;
            }
            return v;
        }
    }
}
