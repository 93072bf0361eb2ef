/*
 * A visual effect bound to one ray segment and one deintersector. Init places it at the
 * deintersector, points it along the ray, and colors its particles and material from that ray
 * color's settings. On each physics step, Check decides whether it survives. It destroys itself
 * once either object is gone, the deintersector leaves the tile it started on, or the segment no
 * longer lies within 0.5 units of the effect.
 */
using System.Linq;
using UnityEngine;

public class DeintersectorFx2 : MonoBehaviour
{
    public RaySegment Seg;
    public Deintersector D;
    private Tile _tile;
    [SerializeField]
    private ParticleSystem[] _startParticle1;
    [SerializeField]
    private ParticleSystem _startParticle2;
    [SerializeField]
    private Renderer _renderer;

    public void Init(RaySegment rs, Deintersector d)
    {
        Seg = rs;
        D = d;

        transform.position = d.transform.position;
        transform.rotation = Quaternion.LookRotation(rs.transform.forward);

        // Deintersector may be placed to the edge of a tile
        _tile = Level.Instance.Grid.Tiles[transform.position];

        var settings = ResourceManager.RayRecipes.Settings(rs.Color);

        foreach (var particleSystem in _startParticle1)
        {
            var main = particleSystem.main;
            main.startColor = new ParticleSystem.MinMaxGradient(settings.ParticleColor);
        }

        var main2 = _startParticle2.main;
        main2.startColor = new ParticleSystem.MinMaxGradient(settings.DeintersectorParticleColor);
        _renderer.sharedMaterial = settings.DeintersectorMaterial;
    }

    private void FixedUpdate()
    {
        if (!Check())
        {
            Destroy(gameObject);
        }
    }

    public bool Check()
    {
        var level = Level.Instance;
        // All four conditions must hold. A destroyed D or Seg converts to false through Unity's
        // object bool check, so later conditions are never reached.
        return D && Seg 
            && level.Grid.Tiles[D.transform.position] == _tile 
            && level.RayManager.SphereCast(transform.position, 0.5f).Any(s => s == Seg);
    }

    private bool Intersects(RaySegment rs)
    {
        return Vector3.Dot(
            (rs.Start - transform.position).ForcePlaneXZ().normalized,
            (rs.End - transform.position).ForcePlaneXZ().normalized) < -0.7f;
    }
}
