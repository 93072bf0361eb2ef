/*
 * Maintains a level's laser rays as chains of RaySegment objects that begin at StartSegments and
 * continue through the child ray of each active end hit. Each Tick plays queued destruction
 * effects, ticks the segments and resolves crossings pairwise, by joining rays into a shared
 * child, cutting one back or passing a front hit on. It ends the level once every receiver holds a
 * ray. Refresh and RedoIntersections sphere-cast around a changed position, and all casts share
 * one hit buffer, so each result must be copied out before the next cast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RayManager : IDisposable
{
    public List<Receiver> Receivers = new List<Receiver>();
    public List<Deintersector> Deintersectors = new List<Deintersector>();
    public List<RaySegment> StartSegments = new List<RaySegment>();

    public const float SpherecastRadius = 0.6f;
    private readonly RaycastHit[] _hits = new RaycastHit[ResourceManager.Toolbox.LevelSettings.RaycastNonAllocCount];
    /// <summary>
    /// Effects wait here, at most one per segment Id, until the start of the next Tick.
    /// </summary>
    private readonly Queue<RayDestroyFx.Data> _bangFx = new Queue<RayDestroyFx.Data>();

    public static RaySettings Recipes { get { return ResourceManager.RayRecipes; } }
    public bool LevelEnded { get; private set; }

    public void Init()
    {
        // Clears all lists before gathering the scene's receivers, so deintersectors and start
        // segments must be added again after each call.
        Dispose();
        Receivers = UnityEngine.Object.FindObjectsOfType<Receiver>().ToList();
        LevelEnded = false;
    }

    public IEnumerable<RaySegment> AllSegments
    {
        get
        {
            // Deferred, so each enumeration re-walks the chains and sees earlier changes; the
            // Where drops null or destroyed segments through Unity's object test.
            return StartSegments
                .SelectMany(s => s.Traverse(ss => ss.EndHit.Active ? ss.EndHit.ChildRay : null))
                .Where(s => s);
        }
    }

    public IEnumerable<RaySegment> SphereCast(Vector3 center, float radius)
    {
        int count = Physics.SphereCastNonAlloc(center.OverrideAtIndex(1, -2), radius, Vector3.up, _hits, 4, GameLayers.Rays);
        return _hits.Take(count).Select(r => r.transform.GetComponent<RaySegment>()).Where(s => s);
    }

    public void Refresh(Vector3 pos, bool deintersector)
    {
        int count = Physics.SphereCastNonAlloc(pos.OverrideAtIndex(1, -2), SpherecastRadius, Vector3.up, _hits, 4, GameLayers.Rays);
        var segments = _hits.Take(count).Select(r => r.transform.GetComponent<RaySegment>()).Where(s => s);

        // A lone hit under a deintersector is left as it is; with two or more hits, every one is
        // cut back.
        if (count == 1 && deintersector)
        {
            return;
        }

        foreach (var s in segments.OrderBy(s => s.Id))
        {
            Vector3 oldEnd = s.End;
            if (s.EndHit.Active)
            {
                s.EndHit.Dispose();
            }
            // Pulls the end back from pos by the cast radius along the ray: pos (5,0,0) with
            // direction (1,0,0) gives (4.4,0,0).
            s.End = pos - s.Ray.direction * SpherecastRadius;
            s.OnRefresh.Invoke();
            Level.Instance.RayManager.ScheduleFx(s.End, oldEnd, s.Ray.direction, s);
        }
    }

    public void RedoIntersections(Vector3 pos)
    {
        var colliding = SphereCast(pos, SpherecastRadius).ToList();
        foreach (var s0 in colliding)
        {
            // The cast is repeated per s0; both calls share the _hits buffer, so each result is
            // copied out before the next cast.
            var closeEnough = SphereCast(pos, SpherecastRadius).Where(s => s != s0).ToList();

            foreach (RaySegment s1 in closeEnough)
            {
                if (!CheckIntersections(s0, s1, false))
                {
                    continue;
                }

                // A crossing checked without modification drops both end hits, so the next Tick's
                // Intersect can compute the pair again.
                s0.EndHit.Dispose();
                s1.EndHit.Dispose();
            }
        }
    }

    public IEnumerable<EndPoint> IntersectionChilds(Vector3 pos)
    {
        // Finds end points whose child ray starts within the cast radius of pos on the XZ plane.
        return AllSegments
            .Where(s => s.EndHit.Active && s.EndHit.ChildRay)
            .Where(segment => (segment.EndHit.ChildRay.transform.position - pos).ForcePlaneXZ().sqrMagnitude < SpherecastRadius * SpherecastRadius)
            .Select(segment => segment.EndHit);
    }

    public void ScheduleFx(Vector3 start, Vector3 end, Vector3 dir, RaySegment rs)
    {
        long id = rs.Id;

        // Keeps one queued effect per segment when it is refreshed several times in one frame.
        if (_bangFx.Any(b => b.Id == id))
        {
            return;
        }

        _bangFx.Enqueue(new RayDestroyFx.Data
        {
            DebugDir = dir,
            Start = start,
            End = end,
            Id = id,
            RayColor = rs.Color
        });
    }

    public void Tick()
    {
        // Runs before the LevelEnded check, so effects queued just before the end still play.
        PlayFx();

        if (LevelEnded)
        {
            return;
        }

        foreach (RaySegment segment in AllSegments.Distinct())
        {
            segment.Tick();
        }

        Intersect();

        // Needs at least one receiver, each holding a ray; setting LevelEnded afterwards stops
        // further ticking and a second EndLevel call.
        if (!Receivers.Any() || !Receivers.All(r => r.Rays.Any()))
        {
            return;
        }

        Level.Instance.EndLevel();
        LevelEnded = true;
    }

    private void PlayFx()
    {
        while (_bangFx.Any())
        {
            RayDestroyFx.Play(_bangFx.Dequeue());
        }
    }

    private void Intersect()
    {
        foreach (RaySegment s0 in AllSegments)
        {
            // Every ordered pair is checked, and the inner set is re-enumerated for each s0, so it
            // reflects earlier changes; segments of length 0.1 or less never act as s1.
            foreach (RaySegment s1 in AllSegments.Where(s => s != s0 && s.Length > 0.1f))
            {
                CheckIntersections(s0, s1, true);
            }
        }
    }

    private bool CheckIntersections(RaySegment s0, RaySegment s1, bool modify)
    {
        Vector3 intersection;
        bool lineLineIntersection = 
            VectorExtensions.LineLineIntersection(
                out intersection, 
                s0.transform.position, 
                s0.End, 
                s1.transform.position, 
                s1.End
            );

        // Deintersector regions, an already shared child or a parent-child pair suppress the
        // crossing; with modify false it is only reported.
        if (lineLineIntersection)
        {
            if (Deintersectors.Any(d => d.Contains(intersection)))
            {
                return false;
            }
            if (AlreadyIntersected(s1, s0))
            {
                return false;
            }
            if (FinalizeParentCollision(s0, s1, intersection, modify))
            {
                return false;
            }
            if (FinalizeParentCollision(s1, s0, intersection, modify))
            {
                return false;
            }
            if (!modify)
            {
                return true;
            }
            // When one segment already ends at the crossing with a child, the other joins that
            // child instead of IntersectBisector being called.
            if (MoreThan2Intersection(s1, s0, intersection))
            {
                return true;
            }
            if (MoreThan2Intersection(s0, s1, intersection))
            {
                return true;
            }

            s1.IntersectBisector(s0, intersection);
            return true;
        }

        bool sideIntersection =
            VectorExtensions.FrontHit(
                out intersection,
                s0.transform.position, 
                s0.End, 
                s1.transform.position, 
                s1.End
            );
        if (sideIntersection)
        {
            if (Deintersectors.Any(d => d.Contains(intersection)))
            {
                return false;
            }

            if (modify)
            {
                s0.FrontHit(s1, intersection);
            }
            return true;
        }

        return false;
    }

    private static bool MoreThan2Intersection(RaySegment s0, RaySegment s1, Vector3 intersection)
    {
        if (!s0.EndHit.Active)
        {
            return false;
        }
        if (!s0.EndHit.ChildRay)
        {
            return false;
        }
        // Squared XZ distance 0.1, about 0.32 units: an end at (1,0,1) and a crossing at (1.2,0,1)
        // give 0.04 and merge.
        if ((s0.End - intersection).ForcePlaneXZ().sqrMagnitude > 0.1f)
        {
            return false;
        }

        s1.EndHit.EndAt(intersection);
        s1.EndHit.ChildRay = s0.EndHit.ChildRay;
        // The shared child records s1's end hit as an extra parent, which AlreadyIntersected later
        // detects.
        s0.EndHit.ChildRay.Parents.Add(s1.EndHit);
        return true;
    }

    private static bool AlreadyIntersected(RaySegment s1, RaySegment s0)
    {
        if (!s0.EndHit.Active || !s1.EndHit.Active || !s0.EndHit.ChildRay || !s1.EndHit.ChildRay)
        {
            return false;
        }

        return s1.EndHit.ChildRay.Parents.Contains(s0.EndHit) || s0.EndHit.ChildRay.Parents.Contains(s1.EndHit);
    }

    private static bool FinalizeParentCollision(RaySegment maybeChild, RaySegment maybeParent, Vector3 intersection, bool modify)
    {
        // Walks parent end hits upward from maybeChild; reaching maybeParent means the child is
        // cut at the crossing.
        bool isChild = maybeChild
            .Traverse(s => s.Parents.Select(p => p.Segment))
            .Contains(maybeParent);

        if (!isChild)
        {
            return false;
        }

        if (modify)
        {
            maybeChild.EndHit.EndAt(intersection);
        }
        return true;
    }

    public void Dispose()
    {
        Receivers.Clear();
        Deintersectors.Clear();
        StartSegments.Clear();
    }
}
