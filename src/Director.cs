/*
 * Merges every incoming ray into one outgoing child ray of the mixed color, leaving from this
 * object's position along its forward. Process records a ray and re-solves. Clear drops a ray and
 * either re-solves or, when none remain, raises OnLastRayOut. Setting Rotation turns the object
 * and redirects the existing child.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider))]
public class Director : RayEffector
{
    public List<RaySegment> Rays = new List<RaySegment>();
    public RaySegment ChildRay;
    public UnityEvent OnRayReceived = new UnityEvent();
    public UnityEvent OnLastRayOut = new UnityEvent();

    #region Implementation of IRayEffector

    public override bool Process(EndPoint rs)
    {
        rs.Effector = this;
        Rays.Add(rs.Segment);
        OnRayReceived.Invoke();
        Solve();
        return true;
    }

    private void Solve()
    {
        // Solve rebuilds from scratch, so the previous child is destroyed before a new one is made
        // from the full list.
        if (ChildRay)
        {
            Destroy(ChildRay.gameObject);
        }
        var color = ResourceManager.RayRecipes.ResultColor(Rays.Select(r => r.Color));
        for (int i = 0; i < Rays.Count; i++)
        {
            var rs = Rays[i];
            if (i == 0)
            {
                // Create child
                ChildRay = RaySegment.Create(color, transform.position, transform.forward, rs.EndHit);
            }
            else
            {
                // The first ray creates the child. Each later ray's endpoint is linked to that
                // same child and added as a parent, so three inputs give one child with three
                // parents.
                rs.EndHit.ChildRay = ChildRay;
                ChildRay.Parents.Add(rs.EndHit);
            }
        }
    }

    public float Rotation
    {
        set
        {
            transform.eulerAngles = transform.eulerAngles.OverrideAtIndex(1, value);
            if (!ChildRay) return;
            // The child's old end is disposed, its length reset to zero, and its ray rebuilt along
            // the new forward so it grows again in the new direction.
            ChildRay.EndHit.Dispose();
            ChildRay.Length = 0;
            ChildRay.transform.forward = transform.forward;
            ChildRay.Ray = new Ray(ChildRay.transform.position, ChildRay.transform.forward);
        }
    }
    #endregion

    public override void Clear(RaySegment rs)
    {
        if (!Rays.Contains(rs)) return;
        rs.EndHit.Effector = null;
        Rays.Remove(rs);
        // When no rays are left, no new child is solved and OnLastRayOut fires.
        if (!Rays.Any())
        {
            OnLastRayOut.Invoke();
            return;
        }
        Solve();
    }
}
