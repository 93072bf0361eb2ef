namespace Raytrace.GameInput
{
    /// <summary>
    /// An element the player places from the toolbar; its type picks the stock it is charged to.
    /// </summary>
    public interface IInputSlot
    {
        EffectorTypeEnum EffectorType();
    }
}
