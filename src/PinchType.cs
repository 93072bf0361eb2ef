/// <summary>
/// Pinch gesture kinds: none, or zoom.
/// </summary>
public enum PinchType
{
    None,
    Zoom
}
