// Stand-in for Anti-Cheat Toolkit's ObscuredTypes: each holds its plain value and serializes as that value.
using System;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public class ObscuredConverter : JsonConverter
    {
        public override bool CanConvert(Type t) { return true; }
        public override void WriteJson(JsonWriter w, object value, JsonSerializer s)
        {
            object v = value is ObscuredInt i ? (int)i : value is ObscuredLong l ? (long)l : value is ObscuredFloat f ? (float)f
                : value is ObscuredBool b ? (bool)b : (object)(string)(ObscuredString)value;
            w.WriteValue(v);
        }
        public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s)
        {
            object v = r.Value;
            if (t == typeof(ObscuredString)) return v == null ? null : (ObscuredString)Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
            if (Nullable.GetUnderlyingType(t) != null) { if (v == null) return null; t = Nullable.GetUnderlyingType(t); }
            IFormatProvider c = System.Globalization.CultureInfo.InvariantCulture;
            if (t == typeof(ObscuredInt)) return (ObscuredInt)Convert.ToInt32(v, c);
            if (t == typeof(ObscuredLong)) return (ObscuredLong)Convert.ToInt64(v, c);
            if (t == typeof(ObscuredFloat)) return (ObscuredFloat)Convert.ToSingle(v, c);
            return (ObscuredBool)Convert.ToBoolean(v, c);
        }
    }

    [Serializable, JsonConverter(typeof(ObscuredConverter))]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IComparable, IFormattable
    {
        int v;
        public static implicit operator ObscuredInt(int x) { return new ObscuredInt { v = x }; }
        public static implicit operator int(ObscuredInt x) { return x.v; }
        public static ObscuredInt operator ++(ObscuredInt x) { x.v++; return x; }
        public static ObscuredInt operator --(ObscuredInt x) { x.v--; return x; }
        public int GetDecrypted() { return v; }
        public bool Equals(ObscuredInt o) { return v == o.v; }
        public override bool Equals(object o) { return o is ObscuredInt x ? v == x.v : o is int i && v == i; }
        public override int GetHashCode() { return v.GetHashCode(); }
        public int CompareTo(ObscuredInt o) { return v.CompareTo(o.v); }
        public int CompareTo(object o) { return v.CompareTo(o is ObscuredInt x ? x.v : o); }
        public override string ToString() { return v.ToString(); }
        public string ToString(string format) { return v.ToString(format); }
        public string ToString(string format, IFormatProvider p) { return v.ToString(format, p); }
    }

    [Serializable, JsonConverter(typeof(ObscuredConverter))]
    public struct ObscuredLong : IEquatable<ObscuredLong>, IComparable<ObscuredLong>, IComparable, IFormattable
    {
        const long Key = 444442L;
        long v;
        public static implicit operator ObscuredLong(long x) { return new ObscuredLong { v = x }; }
        public static implicit operator long(ObscuredLong x) { return x.v; }
        public static ObscuredLong operator ++(ObscuredLong x) { x.v++; return x; }
        public static ObscuredLong operator --(ObscuredLong x) { x.v--; return x; }
        public long GetDecrypted() { return v; }
        public long GetEncrypted() { return v ^ Key; }
        public void SetEncrypted(long encrypted) { v = encrypted ^ Key; }
        public bool Equals(ObscuredLong o) { return v == o.v; }
        public override bool Equals(object o) { return o is ObscuredLong x ? v == x.v : o is long l && v == l; }
        public override int GetHashCode() { return v.GetHashCode(); }
        public int CompareTo(ObscuredLong o) { return v.CompareTo(o.v); }
        public int CompareTo(object o) { return v.CompareTo(o is ObscuredLong x ? x.v : o); }
        public override string ToString() { return v.ToString(); }
        public string ToString(string format) { return v.ToString(format); }
        public string ToString(string format, IFormatProvider p) { return v.ToString(format, p); }
    }

    [Serializable, JsonConverter(typeof(ObscuredConverter))]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IComparable, IFormattable
    {
        float v;
        public static implicit operator ObscuredFloat(float x) { return new ObscuredFloat { v = x }; }
        public static implicit operator float(ObscuredFloat x) { return x.v; }
        public static ObscuredFloat operator ++(ObscuredFloat x) { x.v++; return x; }
        public static ObscuredFloat operator --(ObscuredFloat x) { x.v--; return x; }
        public float GetDecrypted() { return v; }
        public bool Equals(ObscuredFloat o) { return v.Equals(o.v); }
        public override bool Equals(object o) { return o is ObscuredFloat x ? v.Equals(x.v) : o is float f && v.Equals(f); }
        public override int GetHashCode() { return v.GetHashCode(); }
        public int CompareTo(ObscuredFloat o) { return v.CompareTo(o.v); }
        public int CompareTo(object o) { return v.CompareTo(o is ObscuredFloat x ? x.v : o); }
        public override string ToString() { return v.ToString(); }
        public string ToString(string format) { return v.ToString(format); }
        public string ToString(string format, IFormatProvider p) { return v.ToString(format, p); }
    }

    [Serializable, JsonConverter(typeof(ObscuredConverter))]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        bool v;
        public static implicit operator ObscuredBool(bool x) { return new ObscuredBool { v = x }; }
        public static implicit operator bool(ObscuredBool x) { return x.v; }
        public bool GetDecrypted() { return v; }
        public bool Equals(ObscuredBool o) { return v == o.v; }
        public override bool Equals(object o) { return o is ObscuredBool x ? v == x.v : o is bool b && v == b; }
        public override int GetHashCode() { return v.GetHashCode(); }
        public override string ToString() { return v.ToString(); }
    }

    [Serializable, JsonConverter(typeof(ObscuredConverter))]
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        string v;
        public static implicit operator ObscuredString(string x) { return x == null ? null : new ObscuredString { v = x }; }
        public static implicit operator string(ObscuredString x) { return x is null ? null : x.v; }
        public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }
        public static bool operator !=(ObscuredString a, ObscuredString b) { return (string)a != (string)b; }
        public string GetDecrypted() { return v; }
        public bool Equals(ObscuredString o) { return (object)o != null && v == o.v; }
        public override bool Equals(object o) { return o is ObscuredString x ? v == x.v : o is string s && v == s; }
        public override int GetHashCode() { return (v ?? "").GetHashCode(); }
        public override string ToString() { return v; }
    }
}
