// Stand-in for UnityEngine.Transform: the hierarchy, local values, and world values derived from them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    Vector3 _localPosition;
    Quaternion _localRotation = Quaternion.identity;
    Vector3 _localScale = Vector3.one;
    Transform _parent;
    internal readonly List<Transform> Children = new List<Transform>();

    public Vector3 localPosition
    {
        get { return _localPosition; }
        set { _localPosition = value; }
    }

    public Quaternion localRotation
    {
        get { return _localRotation; }
        set { _localRotation = value; }
    }

    public Vector3 localScale
    {
        get { return _localScale; }
        set { _localScale = value; }
    }

    public Vector3 position
    {
        get { return _parent ? _parent.TransformPoint(_localPosition) : _localPosition; }
        set { _localPosition = _parent ? _parent.InverseTransformPoint(value) : value; }
    }

    public Quaternion rotation
    {
        get { return _parent ? _parent.rotation * _localRotation : _localRotation; }
        set { _localRotation = _parent ? Quaternion.Inverse(_parent.rotation) * value : value; }
    }

    public Vector3 lossyScale => _parent ? Scale(_parent.lossyScale, _localScale) : _localScale;

    public Vector3 eulerAngles
    {
        get { return rotation.eulerAngles; }
        set { rotation = Quaternion.Euler(value); }
    }

    public Vector3 localEulerAngles
    {
        get { return _localRotation.eulerAngles; }
        set { _localRotation = Quaternion.Euler(value); }
    }

    public Vector3 forward
    {
        get { return rotation * Vector3.forward; }
        set { rotation = Quaternion.LookRotation(value); }
    }

    public Transform parent
    {
        get { return _parent; }
    }

    public Transform root => _parent ? _parent.root : this;

    public void SetParent(Transform p)
    {
        SetParent(p, true);
    }

    public void SetParent(Transform p, bool worldPositionStays)
    {
        Vector3 pos = position, scale = lossyScale;
        Quaternion rot = rotation;
        var oldScene = gameObject.Root.OwnScene;
        if (_parent)
        {
            _parent.Children.Remove(this);
        }
        _parent = p;
        if (p)
        {
            p.Children.Add(this);
        }
        else
        {
            gameObject.OwnScene = oldScene;
        }
        if (worldPositionStays)
        {
            position = pos;
            rotation = rot;
            _localScale = p ? Divide(scale, p.lossyScale) : scale;
        }
        Engine.SyncHierarchy(gameObject);
    }

    public void SetSiblingIndex(int index)
    {
        // A root transform keeps its place here, unlike Unity, where this call also reorders the
        // root objects of the scene.
        if (!_parent)
        {
            return;
        }
        _parent.Children.Remove(this);
        _parent.Children.Insert(Mathf.Clamp(index, 0, _parent.Children.Count), this);
    }

    public Vector3 TransformPoint(Vector3 p)
    {
        var q = _localPosition + _localRotation * Scale(_localScale, p);
        return _parent ? _parent.TransformPoint(q) : q;
    }

    public Vector3 InverseTransformPoint(Vector3 p)
    {
        var q = _parent ? _parent.InverseTransformPoint(p) : p;
        return Divide(Quaternion.Inverse(_localRotation) * (q - _localPosition), _localScale);
    }

    public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

    public void Rotate(Vector3 axis, float angle)
    {
        _localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
    }

    /// <summary>
    /// Finds a descendant by a path of names, such as "View/WrongColorFX".
    /// </summary>
    public Transform Find(string path)
    {
        var t = this;
        foreach (var part in path.Split('/'))
        {
            t = t.Children.FirstOrDefault(c => c.name == part);
            if (!t)
            {
                return null;
            }
        }
        return t;
    }

    public Transform FindChild(string path) => Find(path);

    public IEnumerator GetEnumerator()
    {
        return Children.ToList().GetEnumerator();
    }

    static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

    static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

    static float Div(float a, float b) => b == 0 ? 0 : a / b;
}
