// Stand-in for UnityEngine.Time: each frame of Engine.Step moves time on by fixedDeltaTime times timeScale.
namespace UnityEngine;

public static class Time
{
    public static float fixedDeltaTime = 0.02f;
    public static float timeScale = 1f;

    public static float time { get; private set; }
    public static float deltaTime { get; private set; }
    /// <summary>
    /// Here this is simply the last deltaTime, unlike Unity, which smooths it over several frames.
    /// </summary>
    public static float smoothDeltaTime => deltaTime;
    public static float unscaledTime { get; private set; }
    public static float realtimeSinceStartup { get; private set; }
    public static int frameCount { get; private set; }

    internal static void Advance()
    {
        deltaTime = fixedDeltaTime * timeScale;
        time += deltaTime;
        unscaledTime += fixedDeltaTime;
        realtimeSinceStartup += fixedDeltaTime;
        frameCount++;
    }

    internal static void Clear()
    {
        timeScale = 1f;
        time = deltaTime = unscaledTime = 0;
    }
}
