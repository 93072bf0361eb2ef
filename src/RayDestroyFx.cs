using System;
using UnityEngine;

/// <summary>
/// The burst played over a piece of beam that was cut off.
/// </summary>
public class RayDestroyFx : MonoBehaviour
{
    [Serializable]
    public class Data
    {
        public Vector3 DebugDir;
        public Vector3 Start;
        public Vector3 End;
        public long Id;
        public RayColor RayColor;
    }

    public float Lifetime = 1f;

    /// <summary>
    /// Stretches the effect from Start to End (scale Z is the length), tints it and lets it live for Lifetime seconds.
    /// </summary>
    public static void Play(Data data)
    {
        var fx = Instantiate(ResourceManager.Objects.LaserDestroy, data.Start, Quaternion.identity);
        var piece = data.End - data.Start;
        if (piece != Vector3.zero)
        {
            fx.transform.forward = piece;
        }
        fx.transform.localScale = fx.transform.localScale.OverrideAtIndex(2, piece.magnitude);

        var color = ResourceManager.RayRecipes.Settings(data.RayColor).ParticleColor;
        foreach (var particleSystem in fx.GetComponentsInChildren<ParticleSystem>(true))
        {
            var main = particleSystem.main;
            main.startColor = new ParticleSystem.MinMaxGradient(color);
        }
        Destroy(fx.gameObject, fx.Lifetime);
    }
}
