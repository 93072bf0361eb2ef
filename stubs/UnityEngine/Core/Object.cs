// Stand-in for UnityEngine.Object: instance ids, Unity's null semantics, Instantiate, Destroy and the object queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    static int _nextId;
    internal static readonly Dictionary<int, Object> Registry = new Dictionary<int, Object>();

    int _id;
    string _name;
    internal bool Destroyed;

    public Object()
    {
        _id = ++_nextId;
        Registry[_id] = this;
    }

    public virtual string name
    {
        get { return _name; }
        set { _name = value; }
    }

    public HideFlags hideFlags { get; set; }

    public int GetInstanceID()
    {
        return _id;
    }

    public override string ToString()
    {
        // Gives the short type name, as in "Cube (GameObject)", where Unity's gives the full one,
        // "Cube (UnityEngine.GameObject)".
        return $"{name} ({GetType().Name})";
    }

    public static implicit operator bool(Object o)
    {
        return !ReferenceEquals(o, null) && !o.Destroyed;
    }

    public static bool operator ==(Object a, Object b)
    {
        bool aLive = a, bLive = b;
        if (!aLive || !bLive)
        {
            return aLive == bLive;
        }
        return ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b)
    {
        return !(a == b);
    }

    public override bool Equals(object other)
    {
        return other is Object o ? this == o : other == null && !this;
    }

    public override int GetHashCode()
    {
        return _id;
    }

    public static void Destroy(Object obj, float t = 0)
    {
        Engine.ScheduleDestroy(obj, t);
    }

    public static T Instantiate<T>(T original) where T : Object
    {
        return (T)Cloner.Clone(original, null, null, null);
    }

    public static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        return (T)Cloner.Clone(original, null, null, parent);
    }

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        return (T)Cloner.Clone(original, position, rotation, null);
    }

    public static T FindObjectOfType<T>() where T : Object
    {
        return FindObjectsOfType<T>().FirstOrDefault();
    }

    public static T[] FindObjectsOfType<T>() where T : Object
    {
        return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    }

    /// <summary>
    /// Active objects of loaded scenes only, in the order they were made.
    /// </summary>
    public static Object[] FindObjectsOfType(Type type)
    {
        var result = new List<Object>();
        foreach (var go in Engine.Live.ToArray())
        {
            if (!go || !go.activeInHierarchy)
            {
                continue;
            }
            if (type.IsInstanceOfType(go))
            {
                result.Add(go);
            }
            result.AddRange(go.Components.Where(c => c && type.IsInstanceOfType(c)));
        }
        return result.ToArray();
    }
}
