using UnityEngine;

public class RayView : MonoBehaviour
{
    /// <summary>
    /// Gives the beam's renderer the material of the segment's colour.
    /// </summary>
    public RayView Init(RaySegment rs)
    {
        GetComponent<Renderer>().sharedMaterial = ResourceManager.RayRecipes.Settings(rs.Color).RayMaterial;
        return this;
    }
}
