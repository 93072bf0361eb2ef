/*
 * A target that holds one ray of its color, or any ray when RayColor is Any. When that ray is
 * cleared, it counts down DelaySeconds. The countdown coroutine re-reads Check once per frame,
 * publishes the remaining seconds through SetTimerText, and raises OnTimeRanOut when the time
 * reaches zero.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider))]
public class Timer : RayEffector
{
    public int DelaySeconds = 60;
    public string TimerTextMask = "F1";
    public TimerEvent SetTimerText = new TimerEvent();
    public RayColor RayColor;

    [Serializable]
    public class TimerEvent : UnityEvent<string> { }
    float _startTimer;

    public RaySegment Ray;
    public UnityEvent OnHit = new UnityEvent();
    public UnityEvent OnTimerStart = new UnityEvent();
    public UnityEvent OnTimeRanOut = new UnityEvent();

    IEnumerator RunTimer(float delay)
    {
        _startTimer = Time.realtimeSinceStartup;
        OnTimerStart.Invoke();
        while (Check)
        {
            yield return new WaitForEndOfFrame();
        }
        OnTimeRanOut.Invoke();
    }

    /// <summary>
    /// Returns true, if still waiting
    /// </summary>
    private bool Check
    {
        get
        {
            // Remaining time is the delay minus the real time elapsed since the start. For
            // example, a delay of 60 started at 100 s and read at 130 s gives 30, shown as "30.0"
            // with mask F1.
            var ts = TimeSpan.FromSeconds(DelaySeconds - Time.realtimeSinceStartup + _startTimer);
            SetTimerText.Invoke( ts.TotalSeconds.ToString(TimerTextMask));
            return ts.TotalSeconds > 0;
        }
    }
    #region Implementation of IRayEffector

    public override bool Process(EndPoint rs)
    {
        // Ignore wrong rays or lock the target for full timer duration
        if (RayColor != global::RayColor.Any && rs.Segment.Color != RayColor)
        {
            return true;
        }
        // While a ray is held, any other ray is ignored until the held one is cleared.
        if (Ray)
        {
            return true;
        }
        OnHit.Invoke();
        Ray = rs.Segment;
        rs.Segment.End = transform.position;
        return true;
    }

    public override void Clear(RaySegment rs)
    {
        if (Ray == rs)
        {
            Ray = null;
            // Any running countdown is stopped first, so losing the ray again restarts the full
            // delay.
            StopAllCoroutines();
            StartCoroutine(RunTimer(DelaySeconds));
        }
	}
    #endregion
}
