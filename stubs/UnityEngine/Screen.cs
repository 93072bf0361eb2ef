// Stand-in for UnityEngine.Screen: a 1280x720 screen of unknown dpi.
namespace UnityEngine;

public static class Screen
{
    public static int width => 1280;
    public static int height => 720;
    public static float dpi => 0;
    public static int sleepTimeout { get; set; }
}
