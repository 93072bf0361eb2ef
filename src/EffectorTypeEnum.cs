/// <summary>
/// The order must match ResourceManager's element paths.
/// </summary>
public enum EffectorTypeEnum
{
    Mirror,
    Deintersector
}
