// Stand-in for UnityEngine.Resources: reads Resources/<path>.json beside the program, a ScriptableObject's fields or a
// prefab document.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine;

public static class Resources
{
    /// <summary>
    /// A new asset each call; the game's ResourceManager keeps what it loads.
    /// </summary>
    public static T Load<T>(string path) where T : Object
    {
        // Unity hands back the same loaded object when a path is loaded again. This stub parses
        // the file anew on each call, so two loads give two distinct objects.
        var type = typeof(T);
        var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
        if (!File.Exists(file))
        {
            return null;
        }
        Object asset;
        using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
        {
            asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ReadAsset(doc.RootElement, type) : Prefab(doc.RootElement);
        }
        asset.name = Path.GetFileName(path);
        if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
        {
            return go.GetComponent(type) as T;
        }
        return asset as T;
    }

    static Object ReadAsset(JsonElement json, Type type)
    {
        var asset = ScriptableObject.CreateInstance(type);
        Serializer.ReadFields(json, asset, Serializer.Resolve, false);
        return asset;
    }

    /// <summary>
    /// Builds the document's hierarchy as an asset: it gets no messages and takes no part in the scene.
    /// </summary>
    static GameObject Prefab(JsonElement json)
    {
        var ids = new Dictionary<long, Object>();
        var fields = new List<(Component, JsonElement)>();
        var root = Engine.Hold(() => Make(json, null, ids, fields), true);
        root.IsAsset = true;
        root.OwnScene = null;
        foreach (var (component, values) in fields)
        {
            Serializer.ReadFields(values, component, (e, t) => Reference(e, t, ids), true);
        }
        return root;
    }

    static Object Reference(JsonElement json, Type type, Dictionary<long, Object> ids)
    {
        if (!json.TryGetProperty("fileID", out var id))
        {
            return Serializer.Resolve(json, type);
        }
        var o = ids[id.GetInt64()];
        return o is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : o;
    }

    static GameObject Make(JsonElement json, Transform parent, Dictionary<long, Object> ids, List<(Component, JsonElement)> fields)
    {
        var go = new GameObject(json.GetProperty("name").GetString());
        if (json.TryGetProperty("fileID", out var id))
        {
            ids[id.GetInt64()] = go;
        }
        if (json.TryGetProperty("layer", out var layer))
        {
            go.layer = LayerMask.NameToLayer(layer.GetString());
        }
        if (json.TryGetProperty("tag", out var tag))
        {
            go.tag = tag.GetString();
        }
        if (json.TryGetProperty("active", out var active) && active.ValueKind == JsonValueKind.False)
        {
            go.SetActive(false);
        }
        var t = go.transform;
        t.SetParent(parent, false);
        t.localPosition = Vector(json, "localPosition", Vector3.zero);
        t.localEulerAngles = Vector(json, "localEulerAngles", Vector3.zero);
        t.localScale = Vector(json, "localScale", Vector3.one);
        if (json.TryGetProperty("components", out var components))
        {
            foreach (var c in components.EnumerateArray())
            {
                var name = c.GetProperty("type").GetString();
                var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
                    .First(x => typeof(Component).IsAssignableFrom(x) && (x.Name == name || x.FullName == name));
                var component = type == typeof(Transform) ? t : go.AddComponentQuiet(type);
                if (c.TryGetProperty("fileID", out var cid))
                {
                    ids[cid.GetInt64()] = component;
                }
                if (c.TryGetProperty("fields", out var values))
                {
                    fields.Add((component, values));
                }
            }
        }
        if (json.TryGetProperty("children", out var children))
        {
            foreach (var child in children.EnumerateArray())
            {
                Make(child, t, ids, fields);
            }
        }
        return go;
    }

    static Type[] Types(System.Reflection.Assembly a)
    {
        try
        {
            return a.GetTypes();
        }
        catch (System.Reflection.ReflectionTypeLoadException e)
        {
            return e.Types.Where(t => t != null).ToArray();
        }
    }

    static Vector3 Vector(JsonElement json, string key, Vector3 fallback)
    {
        return json.TryGetProperty(key, out var v) ? (Vector3)Serializer.Read(v, typeof(Vector3), null, null) : fallback;
    }
}
