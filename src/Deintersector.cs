/*
 * Marks a circular zone where ray intersections are undone. While enabled it is listed in the ray
 * manager's deintersectors. User-placed instances also spend and return an inventory effector, and
 * spawn an effect for each ray segment that passes through them. Moving it recomputes
 * intersections at its new position.
 */
using Raytrace.GameInput;
using UnityEngine;

public class Deintersector : GridElement, IInputSlot, IUserPoolable
{
    [SerializeField]
    private float _radius = 0.4f;
    [SerializeField]
    public bool _placedByUser;

    public bool Contains(Vector3 point)
    {
        // Distance is checked in the XZ plane only, because Y is zeroed. With radius 0.4, a point
        // qualifies when its squared distance is under 0.16.
        var newP = (transform.position - point).OverrideAtIndex(1, 0);
        return newP.sqrMagnitude < _radius * _radius;
    }

    private static Level Level
    {
        get { return global::Level.Instance; }
    }

    public override void SetPosition(Vector3 pos)
    {
        base.SetPosition(pos);
        Level.RayManager.RedoIntersections(this.transform.position);
        if (_placedByUser)
        {
            // User-placed instances dispose each intersection child found at this position, then
            // attach an effect to every segment within the radius.
            foreach (var rs in Level.RayManager.IntersectionChilds(this.transform.position))
            {
                rs.Dispose();
            }
            foreach (var rs in Level.Instance.RayManager.SphereCast(transform.position, _radius))
            {
                Fx(rs);
            }
        }
    }

    protected override void OnEnable()
    {
        Level.RayManager.Deintersectors.Add(this);

        if (_placedByUser)
        {
            Level.MirrorsManager.SpendEffector(this);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Level.RayManager.Deintersectors.Remove(this);
        Level.RayManager.RedoIntersections(transform.position);

        if (_placedByUser)
        {
            Level.MirrorsManager.RetreiveEffector(this);
        }
    }

    #region Implementation of IInputSlot

    public EffectorTypeEnum EffectorType()
    {
        return EffectorTypeEnum.Deintersector;
    }

    public void ReturnToPool()
    {
        if (_placedByUser)
        {
            Destroy(gameObject);
        }
    }

    #endregion

    #region Implementation of IRayEffector

    public void Process(EndPoint e)
    {
        // Only user-placed instances show an effect when a ray reaches them.
        if (!_placedByUser) return;
        Fx(e.Segment);
    }

    private void Fx(RaySegment rs)
    {
        var pfx = Instantiate(ResourceManager.Objects.DeintersectorFx);
        pfx.Init(rs, this);
    }

    #endregion
}
