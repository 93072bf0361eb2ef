// Stand-in for UnityEngine.GameObject: components, activation, layer, tag and the scene it belongs to.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> Components = new List<Component>();
    internal SceneData OwnScene;
    internal bool IsAsset;
    internal bool ActiveSelf = true;

    public int layer;
    /// <summary>
    /// Any string is accepted as a tag here, while Unity throws for a tag its tag manager does not
    /// define.
    /// </summary>
    public string tag = "Untagged";

    public GameObject(string name)
    {
        this.name = name;
        Engine.Adopt(this);
        transform = AddComponentQuiet(typeof(Transform)) as Transform;
    }

    public Transform transform { get; }

    public bool activeSelf => ActiveSelf;

    /// <summary>
    /// Active itself and all its parents; assets loaded from Resources are never active in a hierarchy.
    /// </summary>
    public bool activeInHierarchy => ActiveChain && !Root.IsAsset && !Destroyed;

    internal bool ActiveChain => ActiveSelf && (!transform.parent || transform.parent.gameObject.ActiveChain);

    internal GameObject Root => transform.root.gameObject;

    public Scene scene => new Scene(Root.OwnScene);

    public void SetActive(bool value)
    {
        if (ActiveSelf == value)
        {
            return;
        }
        ActiveSelf = value;
        Engine.SyncHierarchy(this);
    }

    public T AddComponent<T>() where T : Component
    {
        return (T)AddComponent(typeof(T));
    }

    public Component AddComponent(Type type)
    {
        // Components named by RequireComponent are not added here, unlike Unity's AddComponent,
        // which adds them too.
        var c = AddComponentQuiet(type);
        Engine.Sync(this);
        return c;
    }

    internal Component AddComponentQuiet(Type type)
    {
        var c = (Component)Activator.CreateInstance(type, true);
        c.Attach(this);
        Components.Add(c);
        return c;
    }

    public T GetComponent<T>()
    {
        return GetComponents<T>().FirstOrDefault();
    }

    public Component GetComponent(Type type)
    {
        return Components.FirstOrDefault(c => c && type.IsInstanceOfType(c));
    }

    public T[] GetComponents<T>()
    {
        return Components.Where(c => c).OfType<T>().ToArray();
    }

    public T GetComponentInChildren<T>(bool includeInactive = false)
    {
        return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
    }

    /// <summary>
    /// Pre-order: this object's components, then each child's subtree.
    /// </summary>
    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        var result = new List<T>();
        Collect(this, includeInactive, result);
        return result.ToArray();
    }

    static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
    {
        if (!includeInactive && !go.ActiveChain)
        {
            return;
        }
        result.AddRange(go.GetComponents<T>());
        foreach (var child in go.transform.Children.ToArray())
        {
            Collect(child.gameObject, includeInactive, result);
        }
    }

    public T[] GetComponentsInParent<T>()
    {
        var result = new List<T>();
        for (var t = transform; t; t = t.parent)
        {
            if (t.gameObject.ActiveChain)
            {
                result.AddRange(t.gameObject.GetComponents<T>());
            }
        }
        return result.ToArray();
    }
}
