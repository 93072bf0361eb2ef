using System;
using UnityEngine;

/// <summary>
/// The look of one ray colour: its beam, particles and the materials of what it lights.
/// </summary>
[Serializable]
public class RayViewSettings
{
    public RayColor Color;
    public Color ParticleColor;
    public Color DeintersectorParticleColor;
    public Material RayMaterial;
    public Material DeintersectorMaterial;
    public Material ReceiverMaterial;
}
