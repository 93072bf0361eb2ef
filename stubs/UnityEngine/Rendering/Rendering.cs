// Stand-in for UnityEngine's rendering and audio side: renderers and materials (blank assets), particle colours, fonts, the audio
// listener's volume and gizmos. Nothing is drawn or played; the values are only kept.
using System;

namespace UnityEngine;

public class Renderer : Component
{
    [SerializeField] Material m_Material;

    public Material sharedMaterial { get => m_Material; set => m_Material = value; }
}

public class MeshRenderer : Renderer
{
}

public class Material : Object
{
}

public class Font : Object
{
}

public enum FontStyle
{
    Bold = 1,
}

public class ParticleSystem : Component
{
    [SerializeField] MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);

    public MainModule main => new MainModule(this);

    // A view onto its particle system, so `var main = ps.main; main.startColor = c;` takes effect, as in Unity.
    public struct MainModule
    {
        readonly ParticleSystem _system;

        internal MainModule(ParticleSystem system) { _system = system; }

        public MinMaxGradient startColor { get => _system.m_StartColor; set => _system.m_StartColor = value; }
    }

    [Serializable]
    public struct MinMaxGradient
    {
        [SerializeField] Color m_Color;

        public MinMaxGradient(Color color) { m_Color = color; }
    }
}

public class AudioListener : Behaviour
{
    public static float volume { get; set; } = 1;
}

public static class Gizmos
{
    public static Color color { get; set; } = Color.white;

    public static void DrawLine(Vector3 from, Vector3 to) { }
    public static void DrawWireCube(Vector3 center, Vector3 size) { }
    public static void DrawCube(Vector3 center, Vector3 size) { }
    public static void DrawSphere(Vector3 center, float radius) { }
}
