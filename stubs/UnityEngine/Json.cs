// Stand-in for Unity's JsonUtility: Unity's field rules (public or [SerializeField] fields, [Serializable] classes) on top of Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		class Rules : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type t)
			{
				List<MemberInfo> l = new List<MemberInfo>();
				foreach (FieldInfo f in Serial.Fields(t)) if (!typeof(Object).IsAssignableFrom(f.FieldType) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) l.Add(f);
				return l;
			}
			protected override JsonProperty CreateProperty(MemberInfo m, MemberSerialization ms) { JsonProperty p = base.CreateProperty(m, ms); p.Readable = p.Writable = true; p.ValueProvider = new NonNull(p.ValueProvider, p.PropertyType); return p; }
			class NonNull : IValueProvider
			{
				readonly IValueProvider b; readonly Type t;
				public NonNull(IValueProvider b, Type t) { this.b = b; this.t = t; }
				public void SetValue(object o, object v) { b.SetValue(o, v); }
				public object GetValue(object o)
				{
					object v = b.GetValue(o);
					if (v != null) return v;
					if (t == typeof(string)) return "";
					if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
					if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
					return null;
				}
			}
			protected override JsonContract CreateContract(Type t)
			{
				if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(System.Collections.IEnumerable).IsAssignableFrom(t) || t == typeof(decimal) || t == typeof(DateTime) || Nullable.GetUnderlyingType(t) != null) return base.CreateContract(t);
				return CreateObjectContract(t);
			}
			protected override JsonObjectContract CreateObjectContract(Type t) { JsonObjectContract c = base.CreateObjectContract(t); if (c.DefaultCreator == null && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) == null && !t.IsValueType) c.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); return c; }
		}
		/// <summary>
		/// The Error handler marks every failure as handled, so bad JSON gives null or partly
		/// filled objects. Unity's JsonUtility throws an ArgumentException on a parse error.
		/// </summary>
		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new Rules(), ObjectCreationHandling = ObjectCreationHandling.Replace, ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			NullValueHandling = NullValueHandling.Include, MissingMemberHandling = MissingMemberHandling.Ignore, Error = (s, e) => { e.ErrorContext.Handled = true; }
		};
		public static string ToJson(object o) { return ToJson(o, false); }
		public static string ToJson(object o, bool pretty) { return o == null ? "" : JsonConvert.SerializeObject(o, pretty ? Formatting.Indented : Formatting.None, Settings); }
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type t)
		{
			if (string.IsNullOrEmpty(json)) return null;
			if (typeof(ScriptableObject).IsAssignableFrom(t) || typeof(MonoBehaviour).IsAssignableFrom(t)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + t.Name + ".'");
			object o = JsonConvert.DeserializeObject(json, t, Settings);
			if (o != null && !t.IsPrimitive && t != typeof(string)) Filler.FillPlain(o, 0);
			return o;
		}
		public static void FromJsonOverwrite(string json, object o) { if (!string.IsNullOrEmpty(json) && o != null) { JsonConvert.PopulateObject(json, o, Settings); Filler.FillPlain(o, 0); } }
	}

	internal static class Serial
	{
		static readonly Dictionary<Type, List<FieldInfo>> cache = new Dictionary<Type, List<FieldInfo>>();
		internal static List<FieldInfo> Fields(Type t)
		{
			List<FieldInfo> l;
			lock (cache) if (cache.TryGetValue(t, out l)) return l;
			l = new List<FieldInfo>();
			Stack<Type> chain = new Stack<Type>();
			for (Type x = t; x != null && x != typeof(object) && !(x.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(x)); x = x.BaseType) chain.Push(x);
			foreach (Type x in chain)
				foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Allowed(f.FieldType)) l.Add(f);
			lock (cache) cache[t] = l;
			return l;
		}
		static bool Allowed(Type t)
		{
			if (t.IsPointer || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray;
			if (t.IsGenericType && t.GetGenericTypeDefinition() != typeof(List<>) && t.Assembly == typeof(object).Assembly) return false;
			return true;
		}
		internal static bool IsPlainSerializable(Type t)
		{
			return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
				&& t.Assembly != typeof(object).Assembly && !t.IsArray && !t.IsGenericTypeDefinition && (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);
		}
	}
}
