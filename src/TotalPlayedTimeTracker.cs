/*
 * Measures real time in spans: Flush returns the seconds since construction or the last Flush and
 * restarts the count.
 */
using System;
using UnityEngine;

public class TotalPlayedTimeTracker
{
    private float _start;

    public TotalPlayedTimeTracker()
    {
        _start = Time.realtimeSinceStartup;
    }

    public TimeSpan Flush()
    {
        float now = Time.realtimeSinceStartup;
        float delta = now - _start;
        _start = Time.realtimeSinceStartup;
        return TimeSpan.FromSeconds(delta);
    }
}
