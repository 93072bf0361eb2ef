using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Invokes each event once its delay has passed after the component is enabled.
/// </summary>
public class TimerInvoker : MonoBehaviour
{
    [Serializable]
    public class DelayedEvent
    {
        public float Delay;
        public UnityEvent Event = new UnityEvent();
    }

    public List<DelayedEvent> Events = new List<DelayedEvent>();

    void OnEnable()
    {
        foreach (var e in Events)
        {
            StartCoroutine(Extensions.DelayedAction(e.Delay, () => e.Event.Invoke()));
        }
    }

    /// <summary>
    /// Stops the events still waiting for their delay.
    /// </summary>
    public void PlayStopAll()
    {
        StopAllCoroutines();
    }
}
