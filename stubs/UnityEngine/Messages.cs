// Stand-in for the Unity engine's script message dispatch (SendMessage and the Awake/Update/... calls) (outside code, not rebuilt).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        internal static readonly object NoArg = new object();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        // The methods of that name declared on the most derived class that declares any (zero or one parameter).
        static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            MethodInfo[] res = new MethodInfo[0];
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                List<MethodInfo> list = new List<MethodInfo>();
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
                if (list.Count > 0) { res = list.ToArray(); break; }
            }
            cache[(type, name)] = res;
            return res;
        }

        static MethodInfo Pick(MethodInfo[] ms, object arg)
        {
            MethodInfo none = null, one = null;
            foreach (MethodInfo m in ms)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { none = none ?? m; continue; }
                Type pt = ps[0].ParameterType;
                if (arg == NoArg || (arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg))) one = one ?? m;
            }
            if (arg == NoArg) return none ?? one;
            return one ?? none;
        }

        // Calls the named method on one behaviour; an IEnumerator result is engStarted as a coroutine (and that Coroutine returned).
        internal static object Call(MonoBehaviour target, string name, object arg, bool startCoroutine, out bool found)
        {
            MethodInfo m = Pick(Find(target.GetType(), name), arg);
            found = m != null;
            if (m == null) return null;
            object[] args;
            if (m.GetParameters().Length == 0) args = new object[0];
            else
            {
                Type pt = m.GetParameters()[0].ParameterType;
                args = new object[] { arg == NoArg || arg == null ? (pt.IsValueType ? Activator.CreateInstance(pt) : null) : arg };
            }
            object result;
            try { result = m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            if (result is IEnumerator routine) return Coroutines.Start(target, routine, name);
            return result;
        }

        // Engine-sent message (Awake, Update, ...): no error when missing.
        internal static void Notify(MonoBehaviour target, string name) { Call(target, name, NoArg, true, out bool found); }
        internal static void Notify(MonoBehaviour target, string name, object arg) { Call(target, name, arg, true, out bool found); }

        static bool SendTo(GameObject go, string name, object arg)
        {
            bool any = false;
            if (go == null || go.destroyed || !go.inScene || !go.activeInHierarchy) return false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Call(mb, name, arg, true, out bool found);
                    any |= found;
                }
            }
            return any;
        }

        static void Missing(GameObject go, string name, SendMessageOptions options)
        {
            if (options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver! (" + (go != null ? go.name : "null") + ")");
        }

        internal static void Send(GameObject go, string name, object arg, SendMessageOptions options)
        {
            if (!SendTo(go, name, arg)) Missing(go, name, options);
        }

        internal static void SendUpwards(GameObject go, string name, object arg, SendMessageOptions options)
        {
            bool any = false;
            for (Transform t = go.transform; t != null; t = t.parent) any |= SendTo(t.gameObject, name, arg);
            if (!any) Missing(go, name, options);
        }

        internal static void Broadcast(GameObject go, string name, object arg, SendMessageOptions options)
        {
            bool any = false;
            List<GameObject> all = new List<GameObject>();
            Collect(go, all);
            foreach (GameObject g in all) any |= SendTo(g, name, arg);
            if (!any) Missing(go, name, options);
        }

        internal static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform c in go.transform.children) Collect(c.gameObject, into);
        }
    }
}
