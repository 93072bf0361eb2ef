/*
 * A target that lights up for rays of its own color and flags rays of the wrong color. Awake
 * colors the receive particles and hooks Wrong to show or hide the wrong-color effect. OnEnable
 * sets the material and registers the receiver with the ray manager. Process sorts each ray into
 * the matching or wrong list, Clear removes it, and Check re-evaluates the warning after either.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider))]
public class Receiver : RayEffector
{
    public RayColor RayColor;
    public UnityEvent On = new UnityEvent();
    public UnityEvent Off = new UnityEvent();
    public List<RaySegment> Rays = new List<RaySegment>();
    public BoolEvent Wrong = new BoolEvent();
    [SerializeField]
    private Renderer _renderer;
    private List<RaySegment> _wrongRays = new List<RaySegment>();
    private GameObject _wrongRoot;

    private static Level Level
    {
        get { return global::Level.Instance; }
    }

    protected new void Awake()
    {
        base.Awake();

        var settings = ResourceManager.RayRecipes.Settings(RayColor);

        var particleSystems = transform.FindChild("View/ReceiveFXWhite").GetComponentsInChildren<ParticleSystem>(true);
        foreach (var particleSystem in particleSystems)
        {
            var main = particleSystem.main;
            main.startColor = new ParticleSystem.MinMaxGradient(settings.ParticleColor);
        }

        _wrongRoot = transform.FindChild("View/WrongColorFX").gameObject;
        Wrong.AddListener(b => { _wrongRoot.SetActive(b); });
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        var settings = RayManager.Recipes.Settings(RayColor);
        _renderer.sharedMaterial = settings.ReceiverMaterial;

        Level.RayManager.Receivers.Add(this);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Level.RayManager.Receivers.Remove(this);
    }

    #region Implementation of IRayEffector

    public override bool Process(EndPoint rs)
    {
        if (rs.Segment.Color != RayColor)
        {
            _wrongRays.Add(rs.Segment);
            Check();
            return true;
        }
        Rays.Add(rs.Segment);
        On.Invoke();
        // A matching ray is cut to end at the receiver's center.
        rs.Segment.End = transform.position;
        Check();
        return true;
    }

    private void Check()
    {
        // The warning shows only when wrong rays are present and no matching ray is. For example,
        // one red and one blue ray into a blue receiver show no warning.
        Wrong.Invoke(!Rays.Any() && _wrongRays.Any());
    }

    public override void Clear(RaySegment rs)
    {
        _wrongRays.Remove(rs);
        // A destroyed segment is removed too, so it can't keep the receiver lit.
        if (!Rays.Contains(rs))
        {
            Check();
            return;
        }
        // Off fires only when the last matching ray leaves, not on every removal.
        Rays.Remove(rs);
        if (!Rays.Any())
        {
            Off.Invoke();
        }
        Check();
    }

    #endregion
}
