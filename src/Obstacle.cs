using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider))]
public class Obstacle : RayEffector
{
    public UnityEvent OnRayReceived = new UnityEvent();
    public UnityEvent OnLastRayOut = new UnityEvent();
    public List<RaySegment> Rays = new List<RaySegment>();
    public RayColor IgnoreColor = RayColor.None;

    #region Implementation of IRayEffector

    /// <summary>
    /// A ray that is already tracked is tested again but not added twice.
    /// </summary>
    public override bool Process(EndPoint rs)
    {
        if (Rays.Contains(rs.Segment))
        {
            return TestColor(rs); 
        }
        Rays.Add(rs.Segment);
        OnRayReceived.Invoke();
        return TestColor(rs);
    }

    /// <summary>
    /// If color of obstacle equals color of ray, beam is passing through it (aka letting this ray to pass through)
    /// Setting IgnoreColor to None will block every beam (used in backs of mirrors)
    /// </summary>
    /// <param name="rs"></param>
    /// <returns></returns>
    private bool TestColor(EndPoint rs)
    {
        // Returning false leaves the end point inactive, so the segment keeps growing through the
        // obstacle.
        return rs.Segment.Color != IgnoreColor;
    }

    public override void Clear(RaySegment rs)
    {
        if (!Rays.Contains(rs)) return;
        // Destroyed segments are also pruned, so they do not keep the obstacle in its hit state.
        Rays.RemoveAll(r => r == rs || !r);
        if (!Rays.Any())
        {
            OnLastRayOut.Invoke();
        }
    }
    #endregion
}
