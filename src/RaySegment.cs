using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class RaySegment : MonoBehaviour
{
    public SourceTypeEnum SourceType;
    public UnityEvent OnRefresh = new UnityEvent();
    public UnityEvent OnDestroy = new UnityEvent();
    public EndPoint EndHit;
    public List<EndPoint> Parents = new List<EndPoint>();
    public RayColor Color;
    public RayEffector[] IgnoreEffectors = new RayEffector[0];
    public RayView View;
    public long Id;
    public Ray Ray;

    #region Point accessors
    /// <summary>
    /// Used by char objects, to gather data from source
    /// </summary>
    public Vector3 Start
    {
        get { return transform.position; }
    }
    /// <summary>
    /// Used by ray tracing, to check last batch of the ray
    /// </summary>

    public Vector3 RayMarchStart
    {
        get { return Ray.origin; }
        set { Ray.origin = value; }
    }

    /// <summary>
    /// Real point of ray, when it hits something, used by char objects
    /// </summary>
    public Vector3 End
    {
        // Scale Z equals Length, so the local point (0,0,1) maps to the tip of the segment.
        get { return transform.TransformPoint(Vector3.forward); }
        set
        {
            var localPos = Quaternion.Inverse(transform.rotation) * (value - transform.position);
            // Points behind or at the start are ignored, so the length never becomes zero or
            // negative.
            if (localPos.z <= 0) return;
            Length = localPos.z;
        }
    }

    public float Length
    {
        get { return transform.localScale.z; }
        set
        {
            transform.localScale = transform.localScale.OverrideAtIndex(2, value);
            UpdateRayMarchStart();
        }
    }

    private void UpdateRayMarchStart()
    {
        // Ray marching starts one tick's travel behind the tip. For example, with speed 5 and a
        // step of 0.02, it starts 0.1 back, clamped to Start when the segment is shorter.
        var offset = Speed * Time.fixedDeltaTime;
        var toEnd = Mathf.Clamp01(Mathf.InverseLerp(0, Length, Length - offset));
        RayMarchStart = Vector3.Lerp(Start, End, toEnd);
    }
    #endregion

    #region Utility
    private static Level Level
    {
        get { return global::Level.Instance; }
    }

    protected void OnDisable()
    {
        Level.RayManager.ScheduleFx(transform.position, End, Ray.direction, this);
        EndHit.Dispose();
        // Parents that still have an effector are left to that effector to manage.
        foreach (var rayParent in Parents.Where(p => !p.Effector))
        {
            rayParent.Dispose();
        }
        OnDestroy.Invoke();
    }

    /// <summary>
    /// Intersects segment with another one and creates new segment in between
    /// </summary>
    /// <param name="s1"></param>
    /// <param name="pos"></param>
    public void FrontHit(RaySegment s1, Vector3 pos)
    {
        // Create new ray segment with double-angle bisecting
        var rs = IntersectBisector(s1, pos);
        // Two incoming rays meet at a single output - init bounce from them
        rs.EndHit.EndAt(pos);
        // The intersection output starts from almost zero length and grows from the merge point.
        rs.Length = float.Epsilon;
        rs.SourceType = SourceTypeEnum.FrontHit;
    }

    public RaySegment IntersectBisector(RaySegment s1, Vector3 pos)
    {
        // Cut rays
        IntersectWith(s1, pos);
        var newDir = VectorExtensions.BisectorDir(transform.position, pos, s1.transform.position);
        // Create new second segment and end start point there -
        var rs = Create(RayManager.Recipes.ResultColor(new[] { Color, s1.Color }), pos, newDir, EndHit);
        rs.Parents.Add(s1.EndHit);
        // Writing to EndHit.ChildRay rather than rs.Parents automatically adds the parents to the child 
        s1.EndHit.ChildRay = rs;
        EndHit.ChildRay = rs;
        rs.SourceType = SourceTypeEnum.Intersection;
        return rs;
    }

    void IntersectWith(RaySegment s1, Vector3 pos)
    {
        s1.EndHit.EndAt(pos);
        EndHit.EndAt(pos);
    }

    public static float Speed
    {
        get { return Level.Settings.Speed; }
    }
    #endregion

    #region Factory

    private static Transform _root;

    public static Transform Root
    {
        get { return _root ? _root : (_root = new GameObject("Rays").transform); }
    }

    private static int _counter;

    public static RaySegment Create(RayColor color, Vector3 pos, Vector3 globalDir, EndPoint parent)
    {
        var go = Root.InstantiateAsChild(ResourceManager.Objects.Laser).gameObject;
        var tr = go.transform;
        if (parent != null && parent.Segment)
        {
            // The child is placed at its parent's height so that all beams stay on one plane.
            pos = pos.OverrideAtIndex(1, parent.Segment.transform.position[1]);
        }
        tr.position = pos;

        if (globalDir != Vector3.zero)
        {
            tr.forward = globalDir;
        }
        var rs = go.AddComponent<RaySegment>();
        rs.Color = color;
        rs.Ray = new Ray(pos, globalDir);
        rs.Id = _counter++;
        rs.name = rs.Id.ToString();
        rs.View = go.AddComponent<RayView>().Init(rs);
        if (parent != null && parent.Segment)
        {
            rs.Parents.Add(parent);
            parent.ChildRay = rs;
        }
        // A zero length would make FX unable to locate the segment's end.
        rs.Length = 0.01f; // Must not be zero, otherwise FX know where to spawn
        rs.EndHit = new EndPoint(rs);
        return rs;
    }
    #endregion

    #region Traversal

    public void Tick()
    {
        // An active end point has stopped; the segment grows no further until it is disposed.
        if (EndHit.Active)
        {
            return;
        }
        if (Length > Level.Settings.MaxSegmentLength)
        {
            // end this segment early, there's nothing here
            EndHit.Active = true;
            return;
        }

        var speed = Speed * Time.fixedDeltaTime;
        // The length grows by one step per tick, and the raycast only covers that newest slice.
        Length += speed;

        // Hits beyond the capacity of the cached array are silently dropped.
        var hitCount = Physics.RaycastNonAlloc(Ray, _raycastResults, speed, LayerMask);
        for (int i = 0; i < hitCount; i++)
        {
            var hit = _raycastResults[i];
            var effector = hit.transform.GetComponent<RayEffector>();
            var deintersector = hit.transform.GetComponent<Deintersector>();
            if (deintersector)
            {
                // make it process self synchronously
                deintersector.Process(EndHit);
            }
            // No effector, or effector is the effector of this segment
            if (!effector || effector == this || IgnoreEffectors.Contains(effector)) continue;
            EndHit.Effector = effector;
            // With several hits in one step, the last processed effector wins the end point.
            EndHit.Active = effector.Process(EndHit);
        }
    }

    // Cache the array for non-alloc to reduce garbage collection
    private RaycastHit[] _raycastResults = new RaycastHit[ResourceManager.Toolbox.LevelSettings.RaycastNonAllocCount];
    private static readonly int LayerMask = UnityEngine.LayerMask.GetMask("RayEffectors");
    #endregion
}
