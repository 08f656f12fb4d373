// Stand-in for the Unity engine's GameObject (outside code, not rebuilt).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool inScene;
        internal bool keepOnLoad;
        Transform tf;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool scene)
        {
            this.name = name;
            inScene = scene;
            tf = new Transform();
            tf.engGo = this;
            components.Add(tf);
            if (scene) Runtime.Register(this);
        }

        public Transform transform { get { return tf; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string can be set as the tag here, while Unity throws when the tag is not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        /// <summary>
        /// An undefined tag just compares as false here, while Unity also logs an error saying the
        /// tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tf; t != null; t = t.parent)
                    if (!t.engGo.selfActive) return false;
                return true;
            }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool wasActive = activeInHierarchy;
            selfActive = value;
            Runtime.ActivationChanged(this, wasActive);
        }
        public void SetActiveRecursively(bool state)
        {
            // set children first so that each object's messages fire once, when the root changes
            foreach (Transform c in tf.children.ToArray()) c.engGo.SetActiveRecursively(state);
            SetActive(state);
        }

        public static GameObject Find(string name) { return Runtime.FindGameObject(name); }

        // ---- components
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Runtime.AddComponent(this, componentType); }

        internal static bool Matches(Component c, Type type) { return c != null && !c.destroyed && type.IsInstanceOfType(c); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (Matches(c, type)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (c != null && !c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }
        public Component[] GetComponents(Type type)
        {
            List<Component> res = new List<Component>();
            foreach (Component c in components) if (Matches(c, type)) res.Add(c);
            return (Component[])Runtime.TypedArray(type, typeof(Component), res);
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            Component c = GetComponent(type);
            if (c != null) return c;
            foreach (Transform child in tf.children)
            {
                c = child.engGo.GetComponentInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return Cast<T>(GetComponentsInChildren(typeof(T), false)); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> res = new List<Component>();
            CollectInChildren(type, includeInactive, res);
            return (Component[])Runtime.TypedArray(type, typeof(Component), res);
        }
        void CollectInChildren(Type type, bool includeInactive, List<Component> res)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components) if (Matches(c, type)) res.Add(c);
            foreach (Transform child in tf.children) child.engGo.CollectInChildren(type, includeInactive, res);
        }

        static T[] Cast<T>(Component[] a)
        {
            T[] r = new T[a.Length];
            for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i];
            return r;
        }

        // ---- messages
        public void SendMessage(string methodName) { Messages.Send(this, methodName, Messages.NoArg, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, Messages.NoArg, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, options); }
        public void SendMessageUpwards(string methodName) { Messages.SendUpwards(this, methodName, Messages.NoArg, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { Messages.SendUpwards(this, methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Messages.SendUpwards(this, methodName, value, options); }
        public void BroadcastMessage(string methodName) { Messages.Broadcast(this, methodName, Messages.NoArg, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { Messages.Broadcast(this, methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { Messages.Broadcast(this, methodName, Messages.NoArg, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Messages.Broadcast(this, methodName, parameter, options); }
    }
}
