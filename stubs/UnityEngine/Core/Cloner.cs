// Stand-in for Unity's Instantiate: clones a hierarchy with its serialized fields, references into it remapped.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

internal static class Cloner
{
    internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
    {
        var map = new Dictionary<Object, Object>();
        // Only a GameObject or a Component can be cloned here: any other Object, such as a
        // ScriptableObject, fails this cast, though Unity's Instantiate copies those too.
        var source = original is Component c ? c.gameObject : (GameObject)original;
        Engine.Hold(() =>
        {
            var root = Make(source, map);
            root.name = source.name + "(Clone)";
            root.transform.SetParent(parent, false);
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToArray())
            {
                Serializer.CopyFields(pair.Key, pair.Value, o => o != null && map.TryGetValue(o, out var m) ? m : o);
            }
            return root;
        });
        return map[original];
    }

    static GameObject Make(GameObject src, Dictionary<Object, Object> map)
    {
        var go = new GameObject(src.name) { layer = src.layer, tag = src.tag, ActiveSelf = src.ActiveSelf };
        map[src] = go;
        map[src.transform] = go.transform;
        var t = go.transform;
        t.localPosition = src.transform.localPosition;
        t.localRotation = src.transform.localRotation;
        t.localScale = src.transform.localScale;
        foreach (var component in src.Components.Where(x => x && !(x is Transform)))
        {
            map[component] = go.AddComponentQuiet(component.GetType());
        }
        foreach (var child in src.transform.Children.ToArray())
        {
            Make(child.gameObject, map).transform.SetParent(t, false);
        }
        return go;
    }
}
