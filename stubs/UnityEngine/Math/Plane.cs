// Stand-in for UnityEngine.Plane: a normal and a distance from the origin.
namespace UnityEngine;

public struct Plane
{
    public Vector3 normal;
    public float distance;

    public Plane(Vector3 inNormal, Vector3 inPoint)
    {
        normal = inNormal.normalized;
        distance = -Vector3.Dot(normal, inPoint);
    }

    // As Unity: false and enter 0 for a parallel ray; a negative enter and false behind the origin.
    public bool Raycast(Ray ray, out float enter)
    {
        float vdot = Vector3.Dot(ray.direction, normal);
        float ndot = -Vector3.Dot(ray.origin, normal) - distance;
        if (Mathf.Approximately(vdot, 0))
        {
            enter = 0;
            return false;
        }
        enter = ndot / vdot;
        return enter > 0;
    }
}
