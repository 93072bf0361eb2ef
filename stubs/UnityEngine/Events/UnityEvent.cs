// Stand-in for UnityEngine.Events: events with listeners added at run time (no persistent, inspector-made calls).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();

public delegate void UnityAction<T0>(T0 arg0);

public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

[Serializable]
public abstract class UnityEventBase
{
    // Not serialized, so a clone made by Instantiate starts with no listeners, as in Unity.
    [NonSerialized] List<Delegate> _calls;

    List<Delegate> Calls => _calls ??= new List<Delegate>();

    public void RemoveAllListeners() => Calls.Clear();

    private protected void Add(Delegate call) => Calls.Add(call);

    private protected void Remove(Delegate call) => Calls.RemoveAll(c => c.Equals(call));

    // A copy, so listeners may add or remove listeners while the event runs; calls whose target object was destroyed are skipped,
    // as Unity skips them.
    private protected IEnumerable<T> Live<T>() where T : Delegate
    {
        foreach (var call in Calls.ToArray())
        {
            if (!(call.Target is Object o) || o != null) yield return (T)call;
        }
    }
}

[Serializable]
public class UnityEvent : UnityEventBase
{
    public void AddListener(UnityAction call) => Add(call);
    public void RemoveListener(UnityAction call) => Remove(call);

    public void Invoke()
    {
        foreach (var call in Live<UnityAction>()) call();
    }
}

[Serializable]
public class UnityEvent<T0> : UnityEventBase
{
    public void AddListener(UnityAction<T0> call) => Add(call);
    public void RemoveListener(UnityAction<T0> call) => Remove(call);

    public void Invoke(T0 arg0)
    {
        foreach (var call in Live<UnityAction<T0>>()) call(arg0);
    }
}
