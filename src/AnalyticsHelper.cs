/// <summary>
/// Names of the custom analytics events.
/// </summary>
public static class AnalyticsHelper
{
    public const string LevelPassed = "LevelPassed";
    public const string BoxUnlocked = "BoxUnlocked";
    public const string Exception = "Exception";
}
