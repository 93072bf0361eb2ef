/*
 * Recolors rays. Each ray that hits it is recorded and continued from this object's position, in
 * the same direction, with OutColor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider))]
public class Painter : RayEffector
{
    public UnityEvent OnRayReceived = new UnityEvent();
    public List<RaySegment> Rays = new List<RaySegment>();
    public RayColor OutColor = RayColor.None;

    #region Implementation of IRayEffector

    public override bool Process(EndPoint rs)
    {
        rs.Effector = this;
        Rays.Add(rs.Segment);
        RaySegment.Create(OutColor, transform.position, rs.Segment.Ray.direction, rs);
        OnRayReceived.Invoke();
        return true;
    }

    public override void Clear(RaySegment rs)
    {
        if (!Rays.Contains(rs)) return;
        // Effector is nulled first, so the Dispose that follows does not call back into Clear.
        rs.EndHit.Effector = null;
        rs.EndHit.Dispose();
        Rays.Remove(rs);
    }
    #endregion
}
