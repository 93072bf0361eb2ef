namespace Raytrace.GameInput
{
    /// <summary>
    /// A user-placed element, given back when its level is unloaded.
    /// </summary>
    public interface IUserPoolable
    {
        void ReturnToPool();
    }
}
