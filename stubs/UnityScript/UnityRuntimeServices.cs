// Stand-in for UnityScript's UnityRuntimeServices, the enumeration helpers of decompiled for-in loops (outside code, not rebuilt).
using System;
using System.Collections;

namespace UnityScript.Lang
{
    public static class UnityRuntimeServices
    {
        public static readonly IEnumerator EmptyEnumerator = new object[0].GetEnumerator();

        public static Type GetTypeOf(object o) { return o == null ? null : o.GetType(); }

        // Lists (UnityScript arrays, arrays of value types) get an enumerator that Update can write
        // back through, so a loop that changes a struct element changes the array.
        public static IEnumerator GetEnumerator(object obj)
        {
            if (obj == null) return EmptyEnumerator;
            if (obj is IEnumerator e) return e;
            if (obj is Array || (obj is System.Array a && a.GetType().GetElementType().IsValueType)) return new ListUpdateableEnumerator((IList)obj);
            if (obj is IEnumerable en) return en.GetEnumerator();
            throw new ArgumentException("Cannot enumerate " + obj.GetType());
        }

        public static void Update(IEnumerator e, object newValue)
        {
            if (e is ListUpdateableEnumerator l) l.Update(newValue);
        }

        class ListUpdateableEnumerator : IEnumerator
        {
            readonly IList list;
            int current = -1;

            public ListUpdateableEnumerator(IList list) { this.list = list; }
            public object Current { get { return list[current]; } }
            public bool MoveNext() { current++; return current < list.Count; }
            public void Reset() { current = -1; }
            public void Update(object newValue) { list[current] = newValue; }
        }
    }
}
