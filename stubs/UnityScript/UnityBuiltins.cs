// Stand-in for UnityScript's UnityBuiltins (the global functions of the language) (outside code, not rebuilt).
using System.Globalization;

namespace UnityScript.Lang
{
    public static class UnityBuiltins
    {
        public static int parseInt(string value) { return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture); }
        public static int parseInt(int value) { return value; }
    }
}
