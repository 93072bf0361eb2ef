using UnityEngine;

/// <summary>
/// Beam geometry on the XZ plane; heights are ignored and results keep the first segment's height.
/// </summary>
public static class VectorExtensions
{
    /// <summary>
    /// Distance from a segment's ends within which a crossing does not count, so a child that starts
    /// where its parent ends never crosses it.
    /// </summary>
    const float EndTolerance = 1e-3f;

    /// <summary>
    /// True where segment a0-a1 crosses segment b0-b1 strictly inside both; p is the crossing.
    /// </summary>
    public static bool LineLineIntersection(out Vector3 p, Vector3 a0, Vector3 a1, Vector3 b0, Vector3 b1)
    {
        p = Vector3.zero;
        var da = (a1 - a0).ForcePlaneXZ();
        var db = (b1 - b0).ForcePlaneXZ();
        var ab = (b0 - a0).ForcePlaneXZ();
        var denominator = Cross(da, db);
        // Parallel (or zero length) segments never cross; head-on ones are FrontHit's.
        if (Mathf.Abs(denominator) <= 1e-3f * da.magnitude * db.magnitude)
        {
            return false;
        }
        var t = Cross(ab, db) / denominator;
        var u = Cross(ab, da) / denominator;
        if (!Inside(t, da.magnitude) || !Inside(u, db.magnitude))
        {
            return false;
        }
        p = a0 + da * t;
        return true;
    }

    /// <summary>
    /// True where the two beams run head-on along one line and overlap by more than a hair; p is the
    /// middle of the overlap, which for two growing tips is the midpoint between them.
    /// </summary>
    public static bool FrontHit(out Vector3 p, Vector3 a0, Vector3 a1, Vector3 b0, Vector3 b1)
    {
        p = Vector3.zero;
        var da = (a1 - a0).ForcePlaneXZ();
        var db = (b1 - b0).ForcePlaneXZ();
        var length = da.magnitude;
        if (length < EndTolerance || db.magnitude < EndTolerance)
        {
            return false;
        }
        var dir = da / length;
        var toB0 = (b0 - a0).ForcePlaneXZ();
        // Opposite directions within about 2.5 degrees, and b's start within 0.05 of a's line.
        if (Vector3.Dot(dir, db.normalized) > -0.999f || Mathf.Abs(Cross(dir, toB0)) > 0.05f)
        {
            return false;
        }
        // Along a's direction, a covers 0..length and b covers bTip..bStart.
        var bStart = Vector3.Dot(dir, toB0);
        var bTip = Vector3.Dot(dir, (b1 - a0).ForcePlaneXZ());
        var from = Mathf.Max(0, bTip);
        var to = Mathf.Min(length, bStart);
        if (to - from <= EndTolerance)
        {
            return false;
        }
        p = a0 + dir * ((from + to) / 2);
        return true;
    }

    /// <summary>
    /// The direction halfway between a->p and b->p; zero for beams meeting head-on.
    /// </summary>
    public static Vector3 BisectorDir(Vector3 a, Vector3 p, Vector3 b)
    {
        return ((p - a).ForcePlaneXZ().normalized + (p - b).ForcePlaneXZ().normalized).normalized;
    }

    static float Cross(Vector3 a, Vector3 b)
    {
        return a.x * b.z - a.z * b.x;
    }

    static bool Inside(float t, float length)
    {
        return t * length > EndTolerance && (1 - t) * length > EndTolerance;
    }
}
