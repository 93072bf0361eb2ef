/*
 * Counts calls to Inc and raises OnCountReached on every RepeatEvery-th call: with RepeatEvery 3
 * it fires at 3 and 6, and zero disables it.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class RepeatedEvent
{
    private int _count;
    public UnityEvent OnCountReached = new UnityEvent();
    public int RepeatEvery = 1;

    public void Inc()
    {
        _count++;
        if (CheckTrigger(_count))
        {
            OnCountReached.Invoke();
        }
    }

    private bool CheckTrigger(int count)
    {
        if (RepeatEvery == 0)
        {
            return false;
        }

        return count % RepeatEvery == 0;
    }

    /// <summary>
    /// Also true before any Inc, since 0 is a multiple of any nonzero RepeatEvery.
    /// </summary>
    public bool IsTrigger
    {
        get { return CheckTrigger(_count); }
    }
}
