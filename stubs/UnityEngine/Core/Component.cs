// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Component : Object
{
    GameObject _gameObject;

    internal void Attach(GameObject go)
    {
        _gameObject = go;
    }

    public GameObject gameObject => _gameObject;

    public Transform transform => _gameObject.transform;

    public override string name
    {
        get { return _gameObject.name; }
        set { _gameObject.name = value; }
    }

    public T GetComponent<T>() => _gameObject.GetComponent<T>();

    public T[] GetComponents<T>() => _gameObject.GetComponents<T>();

    public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);

    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);

    public T[] GetComponentsInParent<T>() => _gameObject.GetComponentsInParent<T>();
}

public class Behaviour : Component
{
    [SerializeField]
    bool m_Enabled = true;

    public bool enabled
    {
        get { return m_Enabled; }
        set
        {
            m_Enabled = value;
            Engine.Sync(gameObject);
        }
    }
}

public class MonoBehaviour : Behaviour
{
    internal bool Awoken, OnEnableCalled, Started;
    internal readonly List<Coroutine> Coroutines = new List<Coroutine>();

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (!gameObject.activeInHierarchy)
        {
            Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
            return null;
        }
        var c = new Coroutine(this, routine);
        Coroutines.Add(c);
        c.MoveNext();
        return c;
    }

    public void StopAllCoroutines()
    {
        foreach (var c in Coroutines.ToArray())
        {
            c.Stop();
        }
    }
}

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject
    {
        return (T)CreateInstance(typeof(T));
    }

    public static ScriptableObject CreateInstance(Type type)
    {
        // The instance gets no Awake or OnEnable call here, whereas Unity's CreateInstance calls
        // both on the new ScriptableObject.
        return (ScriptableObject)Activator.CreateInstance(type, true);
    }
}
