// Stand-in for Unity's coroutines and yield instructions: null, WaitForSeconds, WaitForEndOfFrame, AsyncOperation, nested IEnumerator.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class YieldInstruction
{
}

public sealed class WaitForEndOfFrame : YieldInstruction
{
}

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float Seconds;

    public WaitForSeconds(float seconds)
    {
        Seconds = seconds;
    }
}

public class AsyncOperation : YieldInstruction
{
    public bool isDone { get; internal set; }
    /// <summary>
    /// progress is 0.9 until done and 1 after, unlike Unity, where it climbs from 0 as the load
    /// goes on.
    /// </summary>
    public float progress => isDone ? 1f : 0.9f;
}

public sealed class Coroutine : YieldInstruction
{
    internal static readonly List<Coroutine> All = new List<Coroutine>();
    readonly MonoBehaviour _owner;
    readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
    object _waitFor;
    float _resumeAt;
    int _yieldFrame;
    internal bool Done;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        _owner = owner;
        _stack.Push(routine);
        All.Add(this);
    }

    internal void Stop()
    {
        Done = true;
        All.Remove(this);
        _owner.Coroutines.Remove(this);
    }

    /// <summary>
    /// Runs the routine to its next yield and notes what it waits for.
    /// </summary>
    internal void MoveNext()
    {
        while (!Done)
        {
            var top = _stack.Peek();
            if (!top.MoveNext())
            {
                _stack.Pop();
                if (_stack.Count == 0)
                {
                    Stop();
                }
                continue;
            }
            _waitFor = top.Current;
            _yieldFrame = Time.frameCount;
            if (_waitFor is IEnumerator nested)
            {
                _stack.Push(nested);
                continue;
            }
            if (_waitFor is WaitForSeconds w)
            {
                _resumeAt = Time.time + w.Seconds;
            }
            return;
        }
    }

    bool Ready(bool endOfFrame)
    {
        if (!endOfFrame && Time.frameCount == _yieldFrame)
        {
            return false;
        }
        switch (_waitFor)
        {
            case WaitForEndOfFrame _:
                return endOfFrame;
            case WaitForSeconds _:
                return !endOfFrame && Time.time >= _resumeAt;
            case AsyncOperation op:
                return !endOfFrame && op.isDone;
            // A yielded Coroutine lands here and resumes on the next frame, whereas Unity waits
            // until that coroutine has finished.
            default:
                return !endOfFrame;
        }
    }

    internal static void Resume(bool endOfFrame)
    {
        foreach (var c in All.ToArray().Where(c => !c.Done && c.Ready(endOfFrame)))
        {
            if (!c.Done)
            {
                c.MoveNext();
            }
        }
    }
}
