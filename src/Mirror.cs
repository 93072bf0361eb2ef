using Raytrace.GameInput;
using UnityEngine;
using UnityEngine.EventSystems;

public class Mirror : RayEffector, IInputSlot, IUserPoolable
{
    static int _counter;
    /// <summary>
    /// This is a vector in the same plane (XZ) whose angle is between self -Z and self +X
    /// </summary>
    public Vector3 InNormal
    {
        // The normal is forward rotated -45 degrees about Y, so the mirror surface sits diagonally
        // in the cell.
        get { return Quaternion.AngleAxis(-45, Vector3.up) * transform.forward; }
    }

    private Vector3 ReflectDirection(RaySegment seg, out Vector3 hit)
    {
        // Calculate refection
        var plane = new Plane(InNormal, transform.position);
        float rd;
        var r = seg.Ray;
        // A ray parallel to the plane returns false and rd 0, which makes the hit equal the ray
        // origin.
        plane.Raycast(r, out rd);
        hit = r.GetPoint(rd);

        return Vector3.Reflect(r.direction, InNormal);
    }

    private static Level Level
    {
        get { return global::Level.Instance; }
    }

    protected override void OnDisable()
    {
        // Refunds stock on every disable, unlike Deintersector, which refunds only user-placed
        // instances.
        Level.MirrorsManager.RetreiveEffector(this);
        base.OnDisable();
        Level.RayManager.Refresh(transform.position, false);
    }

    public override bool Process(EndPoint rs)
    {
        var dot = Vector3.Dot(InNormal, rs.Segment.Ray.direction.normalized);
        // Currently also needs a second mirror to go through this
        if (dot * dot > 1f - Level.Settings.DirectionDotTolerance || dot * dot < Level.Settings.DirectionDotTolerance)
        {
            return true;
        }
        // Re-calculate direction from incoming directions
        Vector3 hit;
        var refDir = ReflectDirection(rs.Segment, out hit);
        // Make sure the incoming ray lands perfectly on the mirror plane, Fix for Inh issue
        var plane = new Plane(InNormal, transform.position.ForcePlaneXZ());
        float rd;
        plane.Raycast(rs.Segment.Ray, out rd);
        // End incoming ray at reflection, create ray at there
        rs.Segment.End = rs.Segment.Ray.GetPoint(rd);
        rs.ChildRay = RaySegment.Create(rs.Segment.Color, rs.Segment.End, refDir, rs);
        // The child ignores this mirror's effectors, so it does not hit the mirror it starts from.
        rs.ChildRay.IgnoreEffectors = GetComponents<RayEffector>();

        return true;
    }

    /// <summary>
    /// Removes from inventory when attached
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        Level.MirrorsManager.SpendEffector(this);
    }

    protected void Start()
    {
        name = string.Format("Mirror #{0}", _counter++);
    }

    #region Event handlers

    public void OnClick(PointerEventData eventData)
    {
        // rotate object, if user is pressing a button 
        if (!GameInputModifier.Rotate) return;

        // Rotating by a quarter turn keeps the diagonal orientation, so the mirror flips between
        // its two diagonals.
        transform.Rotate(Vector3.up, -90);
        Level.RayManager.Refresh(transform.position, false);
    }

    #endregion
    #region Implementation of IInputSlot

    public EffectorTypeEnum EffectorType()
    {
        return EffectorTypeEnum.Mirror;
    }

    #endregion

    #region Implementation of IUserPoolable

    public void ReturnToPool()
    {
        Destroy(gameObject);
    }

    #endregion
}
