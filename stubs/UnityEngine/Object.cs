// Stand-in for the Unity engine's Object base class (outside code, not rebuilt).
using System;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName;

        public virtual string name { get { return objName; } set { objName = value; } }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        /// <summary>
        /// Unity gives each object its own instance ID. Here the ID is the runtime identity hash,
        /// which is not guaranteed unique, so two live objects can report the same ID.
        /// </summary>
        public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && !Alive(this)); }
        public override int GetHashCode() { return GetInstanceID(); }

        static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null || (object)b == null) return !Alive(a) && !Alive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static Object Instantiate(Object original) { return Runtime.Instantiate(original, null, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Runtime.Instantiate(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Runtime.Instantiate(original, position, rotation); }

        public static void Destroy(Object obj) { Runtime.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Runtime.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Runtime.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) { Runtime.DontDestroyOnLoad(target); }

        public static Object FindObjectOfType(Type type) { Object[] all = Runtime.FindObjects(type); return all.Length > 0 ? all[0] : null; }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type) { return Runtime.FindObjects(type); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] all = Runtime.FindObjects(typeof(T));
            T[] res = new T[all.Length];
            for (int i = 0; i < all.Length; i++) res[i] = (T)all[i];
            return res;
        }
    }
}
