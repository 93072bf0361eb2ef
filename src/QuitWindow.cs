/// <summary>
/// Has no behaviour of its own; the window is shown and closed through WindowBase.
/// </summary>
public class QuitWindow : WindowBase
{
}
