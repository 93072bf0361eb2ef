/// <summary>
/// Base for grid elements that react when a ray reaches them.
/// </summary>
public abstract class RayEffector : GridElement
{
    public abstract bool Process(EndPoint rs);

    public virtual void Clear(RaySegment rs)
    {
    }
}
