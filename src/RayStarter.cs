using System.Linq;
using UnityEngine;

public class RayStarter : MonoBehaviour
{
    public RayColor Color;
    /// <summary>
    /// Turn this on, to spawn a beam, turn off to stop
    /// </summary>
    private bool _on;
    /// <summary>
    /// The first segment of the spawned beam
    /// </summary>
    public RaySegment Ray;

    protected void OnDisable()
    {
        On = false;
    }

    /// <summary>
    /// Switches this beam on off
    /// </summary>
    public bool On
    {
        get { return _on; }
        set
        {
            // Repeated assignments of the same value are ignored, so beams are never created
            // twice.
            if (_on == value) return;
            _on = value;
            if (value)
            {
                Ray = RaySegment.Create(Color, transform.position, transform.forward,
                    new EndPoint(null));
                // The beam ignores obstacles on the starter's own object and its parents so it can
                // leave its housing.
                Ray.IgnoreEffectors = Ray.IgnoreEffectors.Union(GetComponentsInParent<Obstacle>()).ToArray();
                Level.Instance.RayManager.StartSegments.Add(Ray);
            }
            else if (Ray)
            {
                Level.Instance.RayManager.StartSegments.Remove(Ray);
                // The end point is disposed before Destroy, so downstream rays are torn down right
                // away.
                Ray.EndHit.Dispose();
                Destroy(Ray.gameObject);
            }
        }
    }
}
