/// <summary>
/// Switches shared by the input code: camera drag (set by EnableCameraDrag), zoom lock and mirror rotation.
/// </summary>
public static class GameInputModifier
{
    public static bool CameraDrag = false;
    public static bool ZoomLocked = false;
    public static bool Rotate = true;
}
