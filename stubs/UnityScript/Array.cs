// Stand-in for UnityScript's growable Array class (outside code, not rebuilt).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array : IList
    {
        readonly List<object> items = new List<object>();

        public Array() { }
        public Array(params object[] items) { this.items.AddRange(items); }

        public int Count { get { return items.Count; } }
        public int length { get { return items.Count; } set { while (items.Count > value) items.RemoveAt(items.Count - 1); while (items.Count < value) items.Add(null); } }

        // Assigning past the end grows the array, filling the gap with null.
        public object this[int index]
        {
            get { return items[index]; }
            set { if (index >= items.Count) length = index + 1; items[index] = value; }
        }

        public int Add(object value) { items.Add(value); return items.Count - 1; }
        public void Clear() { items.Clear(); }

        public System.Array ToBuiltin(Type type)
        {
            System.Array result = System.Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
            return result;
        }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }

        bool IList.Contains(object value) { return items.Contains(value); }
        int IList.IndexOf(object value) { return items.IndexOf(value); }
        void IList.Insert(int index, object value) { items.Insert(index, value); }
        void IList.Remove(object value) { items.Remove(value); }
        void IList.RemoveAt(int index) { items.RemoveAt(index); }
        bool IList.IsFixedSize { get { return false; } }
        bool IList.IsReadOnly { get { return false; } }
        void ICollection.CopyTo(System.Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }
    }
}
