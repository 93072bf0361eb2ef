// Stand-in for the Unity player loop: messages, frames, coroutines, Destroy, and the host's Step and Reset.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

/// <summary>
/// The host's handle on the loop: Step runs frames as Unity would, Reset starts a fresh player between tests (everything
/// destroyed, the console's log handler back).
/// </summary>
public static class Engine
{
    internal static readonly List<GameObject> Live = new List<GameObject>();
    static readonly List<(Object obj, float time)> PendingDestroy = new List<(Object, float)>();
    static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();

    /// <summary>
    /// Objects made while a scene builder runs or a hierarchy is cloned; messages wait until it is done.
    /// </summary>
    internal static List<GameObject> Deferred;

    public static void Step(int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            Frame();
        }
    }

    static void Frame()
    {
        Time.Advance();
        // Destroys and unloads asked for between frames go before the loads asked for after them.
        ProcessDestroy();
        SceneManager.ProcessUnloads();
        SceneManager.ProcessLoads();
        Broadcast("FixedUpdate");
        Broadcast("Update");
        Coroutine.Resume(false);
        Broadcast("LateUpdate");
        Coroutine.Resume(true);
        ProcessDestroy();
        SceneManager.ProcessUnloads();
    }

    public static void Reset()
    {
        foreach (var go in Live.ToArray())
        {
            foreach (var c in go.Components)
            {
                c.Destroyed = true;
            }
            go.Destroyed = true;
        }
        Live.Clear();
        PendingDestroy.Clear();
        Deferred = null;
        Coroutine.All.Clear();
        SceneManager.Clear();
        Time.Clear();
        Debug.unityLogger.logHandler = Debug.ConsoleHandler;
    }

    internal static void Adopt(GameObject go)
    {
        Live.Add(go);
        go.OwnScene = SceneManager.Building ?? SceneManager.Active;
        Deferred?.Add(go);
    }

    static void Broadcast(string message)
    {
        foreach (var mb in Behaviours().ToArray())
        {
            if (mb.OnEnableCalled && !mb.Started)
            {
                mb.Started = true;
                Send(mb, "Start");
            }
        }
        foreach (var mb in Behaviours().ToArray())
        {
            if (mb.OnEnableCalled && mb.Started)
            {
                Send(mb, message);
            }
        }
    }

    static IEnumerable<MonoBehaviour> Behaviours()
    {
        return Live.SelectMany(go => go.Components).OfType<MonoBehaviour>();
    }

    internal static void Send(MonoBehaviour mb, string message)
    {
        var key = (mb.GetType(), message);
        if (!Messages.TryGetValue(key, out var method))
        {
            for (var t = mb.GetType(); t != null && method == null; t = t.BaseType)
            {
                method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
            }
            Messages[key] = method;
        }
        method?.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    /// <summary>
    /// Brings one object's behaviours in line with its state: Awake once it is active, OnEnable and OnDisable as
    /// it and the behaviour turn on and off.
    /// </summary>
    internal static void Sync(GameObject go)
    {
        if (Deferred != null)
        {
            return;
        }
        foreach (var mb in go.Components.OfType<MonoBehaviour>().ToArray())
        {
            if (!mb.Destroyed && go.activeInHierarchy && !mb.Awoken)
            {
                mb.Awoken = true;
                Send(mb, "Awake");
            }
            bool on = !mb.Destroyed && mb.enabled && go.activeInHierarchy;
            if (on && !mb.OnEnableCalled)
            {
                mb.OnEnableCalled = true;
                Send(mb, "OnEnable");
            }
            else if (!on && mb.OnEnableCalled)
            {
                mb.OnEnableCalled = false;
                if (!go.activeInHierarchy)
                {
                    mb.StopAllCoroutines();
                }
                Send(mb, "OnDisable");
            }
        }
    }

    /// <summary>
    /// Runs make with messages held back, then sends them to what it made, in the order made; inside a scene
    /// builder they wait for the builder instead.
    /// </summary>
    internal static T Hold<T>(Func<T> make, bool asset = false)
    {
        var outer = Deferred;
        var made = Deferred = new List<GameObject>();
        T result;
        try
        {
            result = make();
        }
        finally
        {
            Deferred = outer;
        }
        if (asset)
        {
            Live.RemoveAll(made.Contains);
        }
        else if (outer != null)
        {
            outer.AddRange(made);
        }
        else
        {
            foreach (var go in made.Where(g => g))
            {
                Sync(go);
            }
        }
        return result;
    }

    internal static void SyncHierarchy(GameObject go)
    {
        Sync(go);
        foreach (var child in go.transform.Children.ToArray())
        {
            SyncHierarchy(child.gameObject);
        }
    }

    internal static void ScheduleDestroy(Object obj, float t)
    {
        if (obj)
        {
            PendingDestroy.Add((obj, Time.time + t));
        }
    }

    static void ProcessDestroy()
    {
        while (true)
        {
            var due = PendingDestroy.FindIndex(p => p.time <= Time.time);
            if (due < 0)
            {
                return;
            }
            var obj = PendingDestroy[due].obj;
            PendingDestroy.RemoveAt(due);
            DestroyNow(obj);
        }
    }

    internal static void DestroyNow(Object obj)
    {
        if (!obj)
        {
            return;
        }
        if (obj is Transform t)
        {
            obj = t.gameObject;
        }
        if (obj is GameObject go)
        {
            // The object's own OnDestroy goes before its children's, as in Unity (it may unparent a child to keep it); its
            // Transform ends last, so the children still have their world places.
            foreach (var c in go.Components.Where(c => !(c is Transform)).ToArray())
            {
                DestroyComponent(c);
            }
            foreach (var child in go.transform.Children.ToArray())
            {
                DestroyNow(child.gameObject);
            }
            DestroyComponent(go.transform);
            if (go.transform.parent)
            {
                go.transform.parent.Children.Remove(go.transform);
            }
            go.Destroyed = true;
            Live.Remove(go);
        }
        else if (obj is Component c)
        {
            DestroyComponent(c);
            c.gameObject.Components.Remove(c);
        }
        else
        {
            obj.Destroyed = true;
        }
    }

    static void DestroyComponent(Component c)
    {
        if (c is MonoBehaviour mb)
        {
            mb.StopAllCoroutines();
            if (mb.OnEnableCalled)
            {
                mb.OnEnableCalled = false;
                Send(mb, "OnDisable");
            }
            if (mb.Awoken)
            {
                Send(mb, "OnDestroy");
            }
        }
        c.Destroyed = true;
    }
}
