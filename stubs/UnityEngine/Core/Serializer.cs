// Stand-in for Unity's serialization rules, shared by Instantiate, JsonUtility and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine;

internal static class Serializer
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly Dictionary<Type, FieldInfo[]> Cache = new Dictionary<Type, FieldInfo[]>();

    /// <summary>
    /// Public fields not marked [NonSerialized], and [SerializeField] ones, of a type Unity can serialize.
    /// </summary>
    internal static FieldInfo[] SerializedFields(Type type)
    {
        if (Cache.TryGetValue(type, out var fields))
        {
            return fields;
        }
        var list = new List<FieldInfo>();
        for (var t = type; t != null && t != typeof(object); t = t.BaseType)
        {
            list.InsertRange(0, t.GetFields(Fields).Where(f =>
                !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                && CanSerialize(f.FieldType)));
        }
        return Cache[type] = list.ToArray();
    }

    internal static bool CanSerialize(Type t)
    {
        if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
        {
            return true;
        }
        // Arrays and lists of arrays or lists, and multidimensional arrays, pass this check here,
        // unlike Unity, which does not serialize any of them.
        if (t.IsArray)
        {
            return CanSerialize(t.GetElementType());
        }
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            return CanSerialize(t.GetGenericArguments()[0]);
        }
        // Unity's own structs (Vector3, Color, Quaternion...) serialize by their public fields.
        return !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t)
            && (t.IsDefined(typeof(SerializableAttribute), false) || t.IsValueType && t.Namespace == "UnityEngine");
    }

    internal static object New(Type t)
    {
        return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
            ? Activator.CreateInstance(t, true)
            : RuntimeHelpers.GetUninitializedObject(t);
    }

    static bool IsPlain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string);

    /// <summary>
    /// A copy of a serialized value: references to objects are remapped, [Serializable] classes, arrays and lists
    /// copied deep.
    /// </summary>
    internal static object Copy(object value, Type type, Func<Object, Object> remap)
    {
        // A null value of a [Serializable] class stays null in the copy here, unlike Unity, which
        // has no null for such classes and gives an instance with default fields. Nesting also has
        // no depth limit here, unlike Unity, which stops at ten levels.
        if (value == null || IsPlain(type))
        {
            return value;
        }
        if (value is Object o)
        {
            return remap(o);
        }
        if (type.IsArray)
        {
            var src = (Array)value;
            var dst = Array.CreateInstance(type.GetElementType(), src.Length);
            for (int i = 0; i < src.Length; i++)
            {
                dst.SetValue(Copy(src.GetValue(i), type.GetElementType(), remap), i);
            }
            return dst;
        }
        if (value is IList list)
        {
            var itemType = type.GetGenericArguments()[0];
            var dst = (IList)Activator.CreateInstance(type);
            foreach (var item in list)
            {
                dst.Add(Copy(item, itemType, remap));
            }
            return dst;
        }
        var copy = New(type);
        CopyFields(value, copy, remap);
        return copy;
    }

    internal static void CopyFields(object from, object to, Func<Object, Object> remap)
    {
        foreach (var f in SerializedFields(from.GetType()))
        {
            f.SetValue(to, Copy(f.GetValue(from), f.FieldType, remap));
        }
    }

    internal static void Write(Utf8JsonWriter w, object value, Type type)
    {
        if (value is Object o || typeof(Object).IsAssignableFrom(type))
        {
            w.WriteStartObject();
            w.WriteNumber("instanceID", value is Object live && live ? live.GetInstanceID() : 0);
            w.WriteEndObject();
        }
        else if (type == typeof(string))
        {
            w.WriteStringValue((string)value ?? "");
        }
        else if (type == typeof(bool))
        {
            w.WriteBooleanValue((bool)value);
        }
        else if (type.IsEnum)
        {
            w.WriteNumberValue(Convert.ToInt64(value));
        }
        else if (type == typeof(float))
        {
            w.WriteNumberValue((float)value);
        }
        else if (type == typeof(double))
        {
            w.WriteNumberValue((double)value);
        }
        else if (type.IsPrimitive)
        {
            w.WriteNumberValue(Convert.ToInt64(value));
        }
        else if (type.IsArray || value is IList)
        {
            var itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            w.WriteStartArray();
            foreach (var item in (IEnumerable)value ?? Array.Empty<object>())
            {
                Write(w, item, itemType);
            }
            w.WriteEndArray();
        }
        else
        {
            value = value ?? New(type);
            w.WriteStartObject();
            foreach (var f in SerializedFields(type))
            {
                w.WritePropertyName(f.Name);
                Write(w, f.GetValue(value), f.FieldType);
            }
            w.WriteEndObject();
        }
    }

    /// <summary>
    /// Reads a JSON value as the given type; resolve turns a reference such as {"instanceID": n} into its object.
    /// </summary>
    internal static object Read(JsonElement json, Type type, object current, Func<JsonElement, Type, Object> resolve)
    {
        if (typeof(Object).IsAssignableFrom(type))
        {
            return json.ValueKind == JsonValueKind.Object ? resolve(json, type) : null;
        }
        if (type == typeof(string))
        {
            return json.ValueKind == JsonValueKind.Null ? null : json.GetString();
        }
        if (type == typeof(bool))
        {
            return json.ValueKind == JsonValueKind.True;
        }
        if (type.IsEnum)
        {
            return Enum.ToObject(type, json.GetInt64());
        }
        if (type == typeof(float) || type == typeof(double))
        {
            return Convert.ChangeType(json.GetDouble(), type);
        }
        if (type.IsPrimitive)
        {
            return Convert.ChangeType(json.GetInt64(), type);
        }
        if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
        {
            var itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            var items = json.EnumerateArray().Select(e => Read(e, itemType, null, resolve)).ToArray();
            if (type.IsArray)
            {
                var array = Array.CreateInstance(itemType, items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }
            var list = (IList)Activator.CreateInstance(type);
            foreach (var item in items)
            {
                list.Add(item);
            }
            return list;
        }
        var target = current ?? New(type);
        ReadFields(json, target, resolve, false);
        return target;
    }

    /// <summary>
    /// Overwrites the serialized fields named in the JSON object; missing keys leave fields alone. With properties,
    /// a key may also name a public settable property, as a prefab document's may.
    /// </summary>
    internal static void ReadFields(JsonElement json, object target, Func<JsonElement, Type, Object> resolve, bool properties)
    {
        var type = target.GetType();
        foreach (var p in json.EnumerateObject())
        {
            var f = SerializedFields(type).FirstOrDefault(x => x.Name == p.Name);
            if (f != null)
            {
                var current = f.FieldType.IsValueType || typeof(Object).IsAssignableFrom(f.FieldType) ? null : f.GetValue(target);
                f.SetValue(target, Read(p.Value, f.FieldType, current, resolve));
                continue;
            }
            var prop = properties ? type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public) : null;
            if (prop != null && prop.CanWrite)
            {
                prop.SetValue(target, Read(p.Value, prop.PropertyType, null, resolve));
            }
            else if (properties)
            {
                throw new ArgumentException($"{type.Name} has no field or property '{p.Name}'");
            }
        }
    }

    /// <summary>
    /// {"instanceID": n} is a live object; {"name": s} makes a blank asset of that name, such as a material whose art
    /// is left out.
    /// </summary>
    internal static Object Resolve(JsonElement json, Type type)
    {
        if (json.TryGetProperty("instanceID", out var id))
        {
            return Object.Registry.TryGetValue(id.GetInt32(), out var o) && o && type.IsInstanceOfType(o) ? o : null;
        }
        if (json.TryGetProperty("name", out var name) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
        {
            var asset = (Object)New(type);
            asset.name = name.GetString();
            return asset;
        }
        return null;
    }
}
