/// <summary>
/// How a segment came to be: from a starter or an effector, from a crossing, or from two beams meeting head-on.
/// </summary>
public enum SourceTypeEnum
{
    Default,
    Intersection,
    FrontHit
}
