// Stand-in for the Boo runtime's RuntimeServices, used by decompiled UnityScript code (outside code, not rebuilt).
using System;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(string lhs, string rhs) { return string.Concat(lhs, rhs); }
        public static string op_Addition(string lhs, object rhs) { return string.Concat(lhs, rhs); }
        public static string op_Addition(object lhs, string rhs) { return string.Concat(lhs, rhs); }

        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs == rhs) return true;
            if (lhs == null) return rhs.Equals(lhs);
            if (rhs == null) return lhs.Equals(rhs);
            if (IsNumber(lhs) && IsNumber(rhs))
            {
                if (lhs is decimal || rhs is decimal) return Convert.ToDecimal(lhs, CultureInfo.InvariantCulture) == Convert.ToDecimal(rhs, CultureInfo.InvariantCulture);
                if (IsInteger(lhs) && IsInteger(rhs) && !(lhs is ulong) && !(rhs is ulong)) return Convert.ToInt64(lhs, CultureInfo.InvariantCulture) == Convert.ToInt64(rhs, CultureInfo.InvariantCulture);
                return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
            }
            return lhs.Equals(rhs);
        }

        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value)) return value;
            Type target = toType.IsEnum ? Enum.GetUnderlyingType(toType) : toType;
            if ((target.IsPrimitive || target == typeof(decimal)) && value is IConvertible)
            {
                object converted = Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
                return toType.IsEnum ? Enum.ToObject(toType, converted) : converted;
            }
            MethodInfo op = FindConversion(value.GetType(), value.GetType(), toType) ?? FindConversion(toType, value.GetType(), toType);
            return op != null ? op.Invoke(null, new object[] { value }) : value;
        }

        public static float UnboxSingle(object value) { return ((IConvertible)value).ToSingle(CultureInfo.InvariantCulture); }

        static MethodInfo FindConversion(Type holder, Type from, Type to)
        {
            foreach (MethodInfo m in holder.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == to)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(from)) return m;
                }
            }
            return null;
        }

        static bool IsInteger(object o) { return o is sbyte || o is byte || o is short || o is ushort || o is int || o is uint || o is long || o is ulong || o is char; }
        static bool IsNumber(object o) { return IsInteger(o) || o is float || o is double || o is decimal; }
    }
}
