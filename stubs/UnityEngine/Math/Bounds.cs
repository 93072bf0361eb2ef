// Stand-in for UnityEngine.Bounds: an axis-aligned box.
namespace UnityEngine;

/// <summary>
/// An axis-aligned box stored as its centre and half-size; min, max and size are derived from
/// these, and Encapsulate grows the box to a point through SetMinMax.
/// </summary>
public struct Bounds
{
    Vector3 m_Center, m_Extents;

    public Bounds(Vector3 center, Vector3 size)
    {
        m_Center = center;
        m_Extents = size * 0.5f;
    }

    public Vector3 center => m_Center;
    public Vector3 size { get => m_Extents * 2; set => m_Extents = value * 0.5f; }
    public Vector3 min => m_Center - m_Extents;
    public Vector3 max => m_Center + m_Extents;

    public void SetMinMax(Vector3 min, Vector3 max)
    {
        m_Extents = (max - min) * 0.5f;
        m_Center = min + m_Extents;
    }

    public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
    public void Expand(float amount) => m_Extents += Vector3.one * (amount * 0.5f);

    public bool Contains(Vector3 p)
    {
        Vector3 lo = min, hi = max;
        return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
    }

    public Vector3 ClosestPoint(Vector3 p)
    {
        Vector3 lo = min, hi = max;
        return new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
    }

    public override string ToString() => $"Center: {m_Center}, Extents: {m_Extents}";
}
