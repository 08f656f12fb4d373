// Stand-in for the Unity engine's Component and Behaviour (outside code, not rebuilt).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Component also offers GetComponents, GetComponentInParent and GetComponentsInParent;
    /// this stub forwards only the lookups below to the owning GameObject.
    /// </summary>
    public class Component : Object
    {
        internal GameObject engGo;

        public GameObject gameObject { get { return engGo; } }
        public Transform transform { get { return engGo != null ? engGo.transform : null; } }
        public override string name { get { return engGo != null ? engGo.name : base.name; } set { if (engGo != null) engGo.name = value; else base.name = value; } }
        public string tag { get { return engGo.tag; } set { engGo.tag = value; } }
        public bool CompareTag(string tag) { return engGo.CompareTag(tag); }

        public T GetComponent<T>() { return engGo.GetComponent<T>(); }
        public Component GetComponent(Type type) { return engGo.GetComponent(type); }
        public Component GetComponent(string type) { return engGo.GetComponent(type); }
        public T GetComponentInChildren<T>() { return engGo.GetComponentInChildren<T>(); }
        public Component GetComponentInChildren(Type type) { return engGo.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return engGo.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return engGo.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type) { return engGo.GetComponentsInChildren(type); }

        public void SendMessage(string methodName) { engGo.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { engGo.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { engGo.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { engGo.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName) { engGo.SendMessageUpwards(methodName); }
        public void SendMessageUpwards(string methodName, object value) { engGo.SendMessageUpwards(methodName, value); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { engGo.SendMessageUpwards(methodName, value, options); }
        public void BroadcastMessage(string methodName) { engGo.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { engGo.BroadcastMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { engGo.BroadcastMessage(methodName, parameter, options); }
    }

    /// <summary>
    /// Unity's Behaviour also exposes isActiveAndEnabled, which this stub lacks.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool engEnabled = true;

        public bool enabled
        {
            get { return engEnabled; }
            set
            {
                if (engEnabled == value) return;
                engEnabled = value;
                Runtime.EnabledChanged(this);
            }
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
