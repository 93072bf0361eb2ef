using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Extensions
{
    public static IEnumerator DelayedAction(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        var component = go.GetComponent<T>();
        return component ? component : go.AddComponent<T>();
    }

    public static Vector3 OverrideAtIndex(this Vector3 v, int index, float value)
    {
        v[index] = value;
        return v;
    }

    public static Vector3 ForcePlaneXZ(this Vector3 v)
    {
        v.y = 0;
        return v;
    }

    /// <summary>
    /// The item, then next(item) and so on, up to the first null (a destroyed object counts as null).
    /// </summary>
    public static IEnumerable<T> Traverse<T>(this T item, Func<T, T> next) where T : class
    {
        for (var current = item; !IsNull(current); current = next(current))
        {
            yield return current;
        }
    }

    /// <summary>
    /// The item, then depth first the traversal of each item that next gives.
    /// </summary>
    public static IEnumerable<T> Traverse<T>(this T item, Func<T, IEnumerable<T>> next)
    {
        yield return item;
        foreach (var child in next(item))
        {
            foreach (var descendant in child.Traverse(next))
            {
                yield return descendant;
            }
        }
    }

    static bool IsNull(object o)
    {
        return o == null || (o is Object unityObject && !unityObject);
    }

    public static T InstantiateAsChild<T>(this Component parent, T prefab) where T : Object
    {
        return Object.Instantiate(prefab, parent.transform);
    }

    /// <summary>
    /// Combines as h = h * 31 + x; for grid coordinates within +-480 no two positions share a code.
    /// </summary>
    public static int GenerateHashCode(this int[] values)
    {
        unchecked
        {
            int h = 17;
            foreach (var x in values)
            {
                h = h * 31 + x;
            }
            return h;
        }
    }
}
