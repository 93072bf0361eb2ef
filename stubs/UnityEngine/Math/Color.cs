// Stand-in for UnityEngine.Color: RGBA floats with Unity's named colours.
namespace UnityEngine;

/// <summary>
/// Channels are floats, with alpha 1 unless given; == holds while the summed squared channel gap is
/// under about 1e-10.
/// </summary>
public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1) { }

    public static Color red => new Color(1, 0, 0);
    public static Color green => new Color(0, 1, 0);
    public static Color blue => new Color(0, 0, 1);
    public static Color white => new Color(1, 1, 1);
    public static Color magenta => new Color(1, 0, 1);

    public static bool operator ==(Color x, Color y) =>
        (x.r - y.r) * (x.r - y.r) + (x.g - y.g) * (x.g - y.g) + (x.b - y.b) * (x.b - y.b) + (x.a - y.a) * (x.a - y.a) < 9.99999944e-11f;
    public static bool operator !=(Color x, Color y) => !(x == y);

    public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
}
