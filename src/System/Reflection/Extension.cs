/*
 * Reflection helpers that find a named instance field, or failing that a property, on an object's
 * runtime type, then read its value and type. A compare-then-write helper reads the object stored
 * at a SyncProtocol path and writes only on a difference.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace System.Reflection.Extension
{
    public static class MemberInfoExtension
    {
        const BindingFlags Flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public static MemberInfo GetobjectMemberInfo<T>(this T obj, string name)
        {
            Type type = obj.GetType();
            // Public and non-public instance members are searched; a field wins over a property of
            // the same name, and null comes back when there is neither.
            return (MemberInfo)type.GetField(name, Flags) ?? type.GetProperty(name, Flags);
        }

        public static object GetValue(this MemberInfo member, object obj)
        {
            // Anything that is not a FieldInfo is treated as a PropertyInfo, so these two helpers
            // expect what GetobjectMemberInfo returns.
            return member is FieldInfo ? ((FieldInfo)member).GetValue(obj) : ((PropertyInfo)member).GetValue(obj);
        }

        public static Type GetMemberType(this MemberInfo member)
        {
            return member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
        }

        // Writes data to path only when its JSON differs from what is stored there.
        public static void CheckHASHAndUpdateObject(this object data, string path, Type type, SyncProtocol protocol)
        {
            object stored = protocol.instance.GetObject(path, type);
            string now = data == null ? null : JsonUtility.ToJson(data);
            // Both sides are serialized with JsonUtility, so null data and a null stored object
            // count as equal and no write happens; only fields JsonUtility serializes take part in
            // the comparison.
            if (now != (stored == null ? null : JsonUtility.ToJson(stored)))
                protocol.instance.SetObject(data, path, type);
        }
    }
}
