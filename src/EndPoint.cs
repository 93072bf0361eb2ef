/*
 * The far end of one ray segment: which effector it hit, which child ray continues from it, and
 * whether it has stopped advancing. EndAt moves the end and marks it active. Dispose releases the
 * effector and child, then refreshes the segment.
 */
using System;
using Raytrace.GameInput;
using UnityEngine;

[Serializable]
public class EndPoint
{
    public RaySegment Segment;
    public RayEffector Effector;
    public RaySegment ChildRay;
    [SerializeField] private bool _active;
    /// <summary>
    /// Re-entrance guard against recursively calling Dispose()
    /// </summary>
    private bool _disposing;

    public EndPoint(RaySegment s)
    {
        Segment = s;
        Active = false;
    }

    public bool Active
    {
        get { return _active; }
        set
        {
            _active = value;
        }
    }

    public void EndAt(Vector3 pos)
    {
        // intersection changed position, need to dispose old intersections
        Dispose();

        // The previous end is kept so the effect spans from the old end to the new one.
        var old = Segment.End;
        Segment.End = pos;
        Active = true;
        Level.Instance.RayManager.ScheduleFx(Segment.End, old, Segment.Ray.direction, Segment);
    }

    public void Dispose()
    {
        if (_disposing) return;
        _disposing = true;

        // Painter.Clear calls Dispose on this same endpoint again; the guard turns that call into
        // a no-op.
        if (Effector)
        {
            Effector.Clear(Segment);
        }
        Effector = null;

        if (ChildRay)
        {
            UnityEngine.Object.Destroy(ChildRay.gameObject);
        }
        ChildRay = null;
        _disposing = false;
        _active = false;
        Segment.OnRefresh.Invoke();
    }
}
