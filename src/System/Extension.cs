/*
 * Conversion helpers for values kept as text: numbers parsed with the invariant culture, bools,
 * hex colours, comma-separated vectors and hour-minute-second times. The number parsers return
 * zero instead of throwing when the text does not parse. Reflection helpers find a type by name
 * across every loaded assembly, create instances and set a field from its text form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace System.Extension
{
    public static class TypeExtension
    {
        // Finds a type by its full name in any loaded assembly, e.g. "UnityEngine.Color" or "eRarity".
        public static Type GetType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName)) return null;
            // Type.GetType on a name that is not assembly-qualified only searches the calling
            // assembly and mscorlib, so on a miss every loaded assembly is scanned and the first
            // match is taken; an unknown name gives null.
            return Type.GetType(typeName) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
        }
    }

    public static class ObjectExtension
    {
        public static bool isNull(this object obj)
        {
            // A destroyed Unity object is not a null reference, but Unity's == reports it as null;
            // the cast makes that operator apply, since == on object compares references only.
            return obj == null || (obj is UnityEngine.Object && (UnityEngine.Object)obj == null);
        }
        public static bool isNotNull(this object obj) { return !obj.isNull(); }
        public static bool isNotEmpty(this string s) { return !string.IsNullOrEmpty(s); }
        public static Type ToType(this string typeName) { return TypeExtension.GetType(typeName); }
        public static string[] GetComponents(this string s, char separator) { return s.Split(separator); }

        /// <summary>
        /// "1" and any casing of "true" give true; "0", "false", null, empty or any other text give
        /// false.
        /// </summary>
        public static bool ToBool(this string s) { bool b; return s == "1" || (bool.TryParse(s, out b) && b); }
        public static int ToInt(this string s)
        {
            int v;
            // When parsing fails, v is 0, so "abc", null, "1.5" or a value past int range all give
            // 0.
            int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
            return v;
        }
        public static long ToInt64(this string s)
        {
            long v;
            long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
            return v;
        }
        public static float ToFloat(this string s)
        {
            float v;
            // Float style takes a sign, a decimal point and an exponent but no thousands
            // separator, so "1.5e2" gives 150 while "1,5" fails and gives 0.
            float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
            return v;
        }
        public static ObscuredInt ToObscuredInt(this string s) { return s.ToInt(); }

        // Colours are stored as hex "RRGGBBAA" (alpha optional), vectors as "x,y,z".
        public static string ToHex(this Color c)
        {
            // Each channel is clamped to 0..1, scaled to 0..255, rounded and written as two
            // uppercase hex digits; for example 0.5 becomes 127.5, which Math.Round takes to the
            // even 128, written "80".
            Func<float, string> b = v => ((int)Math.Round(Math.Clamp(v, 0f, 1f) * 255f)).ToString("X2");
            return b(c.r) + b(c.g) + b(c.b) + b(c.a);
        }

        public static Color ToColor(this string s)
        {
            s = (s ?? string.Empty).TrimStart('#');
            // Each pair of hex digits at i is scaled back to 0..1; a missing pair reads as 1, so
            // "FF0000" is opaque red and an empty string is white.
            Func<int, float> b = i => s.Length >= i + 2 ? int.Parse(s.Substring(i, 2), NumberStyles.HexNumber) / 255f : 1f;
            return new Color(b(0), b(2), b(4), b(6));
        }

        public static string GetString(this Vector3 v)
        {
            // The invariant culture always writes '.' as the decimal point, so the commas between
            // parts stay the only commas that ToVector splits on.
            return string.Join(",", new[] { v.x, v.y, v.z }.Select(f => f.ToString(CultureInfo.InvariantCulture)));
        }

        public static Vector3 ToVector(this string s)
        {
            // Parentheses and spaces are trimmed first, so Unity's "(1.0, 2.0, 3.0)" form also
            // parses; parts that are missing or do not parse become 0.
            float[] f = (s ?? string.Empty).Trim('(', ')', ' ').Split(',').Select(p => p.Trim().ToFloat()).ToArray();
            return new Vector3(f.Length > 0 ? f[0] : 0f, f.Length > 1 ? f[1] : 0f, f.Length > 2 ? f[2] : 0f);
        }

        /// <summary>
        /// Passing true lets a private or protected parameterless constructor be used as well.
        /// </summary>
        public static object GetNewInstance(this Type type) { return Activator.CreateInstance(type, true); }

        // Sets the named field from its text, converted to the field's type (numbers, enums, bools, obscured values).
        public static void SetFieldValue(this object obj, string name, string value, BindingFlags flags)
        {
            FieldInfo f = obj.GetType().GetField(name, flags);
            // The text is wrapped as a JSON string value and converted by Newtonsoft to the
            // field's type, so "3" fills an int and an enum member name fills an enum; a field
            // that is not found leaves the object unchanged.
            if (f != null) f.SetValue(obj, new JValue(value).ToObject(f.FieldType));
        }

        public static void Trim<T>(this List<T> list, int count)
        {
            // A list already at or under count is left as it is.
            if (list.Count > count) list.RemoveRange(count, list.Count - count);
        }

        public static string ToTime(this double seconds, Func<TimeSpan, string> format = null)
        {
            TimeSpan t = TimeSpan.FromSeconds(seconds);
            // Hours come from TotalHours and are not wrapped into days, so 90000 seconds gives
            // "25:00:00".
            return format != null ? format(t) : string.Format("{0:D2}:{1:D2}:{2:D2}", (int)t.TotalHours, t.Minutes, t.Seconds);
        }

        public static string ToTime(this float seconds, Func<TimeSpan, string> format = null)
        {
            // The float is widened to double and formatted the same way.
            return ((double)seconds).ToTime(format);
        }
    }
}
