// Stand-in for UnityEngine's physics: box colliders turned and scaled with their transforms, named layers, ray and swept-sphere casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Collider : Component
{
    [SerializeField] bool m_Enabled = true;

    public bool enabled => m_Enabled;
}

public class BoxCollider : Collider
{
    [SerializeField] Vector3 m_Center;
    [SerializeField] Vector3 m_Size = Vector3.one;

    public Vector3 center { get => m_Center; set => m_Center = value; }
    public Vector3 size { get => m_Size; set => m_Size = value; }

    // Slab test of the ray against the oriented box grown by pad on every side (a swept sphere's rounded corners are ignored).
    // Works in the box's frame with unit axes, so distances stay in world units whatever the scale.
    // Misses when the ray starts inside the grown box, as Unity's casts do.
    internal bool Cast(Ray ray, float pad, float maxDistance, out RaycastHit hit)
    {
        hit = default;
        var t = transform;
        Vector3 c = t.TransformPoint(m_Center), offset = ray.origin - c;
        float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
        Vector3 normal = Vector3.zero;
        for (int i = 0; i < 3; i++)
        {
            var local = Vector3.zero;
            local[i] = 1;
            Vector3 axis = t.rotation * local;
            local[i] = m_Size[i] * 0.5f;
            float extent = (t.TransformPoint(m_Center + local) - c).magnitude + pad;
            float o = Vector3.Dot(offset, axis), d = Vector3.Dot(ray.direction, axis);
            if (Math.Abs(d) < 1e-9f)
            {
                if (Math.Abs(o) > extent) return false;
                continue;
            }
            float t1 = (-extent - o) / d, t2 = (extent - o) / d;
            if (t1 > t2) (t1, t2) = (t2, t1);
            if (t1 > enter)
            {
                enter = t1;
                normal = d > 0 ? -axis : axis;
            }
            exit = Math.Min(exit, t2);
        }
        if (enter > exit || enter < 0 || enter > maxDistance) return false;
        hit = new RaycastHit { point = ray.GetPoint(enter) - normal * pad, distance = enter, collider = this };
        return true;
    }
}

public struct RaycastHit
{
    public Vector3 point { get; set; }
    public float distance { get; set; }
    public Collider collider { get; internal set; }
    public Transform transform => collider ? collider.transform : null;
}

public struct LayerMask
{
    // Unity's built-in layers; a new name takes the next free user layer from 8 and keeps it for the process's life.
    static readonly Dictionary<string, int> Layers = new Dictionary<string, int>
    {
        ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5,
    };

    public static int NameToLayer(string layerName)
    {
        if (!Layers.TryGetValue(layerName, out int layer))
        {
            Layers[layerName] = layer = 8 + Layers.Count(l => l.Value >= 8);
        }
        return layer;
    }

    public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
}

public static class Physics
{
    public const int DefaultRaycastLayers = ~(1 << 2);

    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
    {
        hitInfo = Cast(ray, 0, maxDistance, layerMask).FirstOrDefault();
        return hitInfo.collider;
    }

    public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance, int layerMask) =>
        Fill(Cast(ray, 0, maxDistance, layerMask), results);

    public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask) =>
        Fill(Cast(new Ray(origin, direction), radius, maxDistance, layerMask), results);

    static int Fill(IEnumerable<RaycastHit> hits, RaycastHit[] results)
    {
        int n = 0;
        foreach (var hit in hits.Take(results.Length)) results[n++] = hit;
        return n;
    }

    // Enabled colliders of active objects in the layers of the mask, nearest first.
    static IEnumerable<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask)
    {
        var hits = new List<RaycastHit>();
        foreach (var box in Object.FindObjectsOfType<BoxCollider>())
        {
            if (box.enabled && ((1 << box.gameObject.layer) & layerMask) != 0 && box.Cast(ray, radius, maxDistance, out var hit)) hits.Add(hit);
        }
        return hits.OrderBy(h => h.distance);
    }
}
