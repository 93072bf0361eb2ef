/// <summary>
/// Colours a ray or receiver can have, with None and Any beside the seven colours.
/// </summary>
public enum RayColor
{
    None,
    Red,
    Green,
    Blue,
    Yellow,
    Magenta,
    Cyan,
    White,
    Any
}
