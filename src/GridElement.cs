/*
 * Base for pieces that live on the grid. Enabling registers the GameObject with the current
 * level's Grid and disabling deregisters it, so grid occupancy follows the object's active state.
 * It also drives IN and OUT animations on child animators that define both states on layer 0.
 */
using System.Linq;
using UnityEngine;

public abstract class GridElement : MonoBehaviour
{
    Animator[] _animators;
    private static readonly int _outStateHash = Animator.StringToHash("OUT");
    private static readonly int _inStateHash = Animator.StringToHash("IN");

    protected void Awake()
    {
        Init();
    }

    /// <summary>
    /// Also runs lazily from the animation methods, which may be called on an object whose Awake
    /// has not run yet; animators lacking either state are skipped.
    /// </summary>
    void Init()
    {
        if (_animators == null)
        {
            _animators = gameObject.GetComponentsInChildren<Animator>().Where(a => 
                a.HasState(0, _outStateHash) &&
                a.HasState(0, _inStateHash)).ToArray();
        }
    }

    protected virtual void OnEnable()
    {
        Level.Instance.Grid.Register(gameObject);
    }

    /// <summary>
    /// Register finds the tile from transform.position, so it must come after the move, while
    /// Deregister clears the object from wherever it was.
    /// </summary>
    public virtual void SetPosition(Vector3 pos)
    {
        Level.Instance.Grid.Deregister(gameObject);
        transform.position = pos;
        Level.Instance.Grid.Register(gameObject);
    }

    protected virtual void OnDisable()
    {
        Level.Instance.Grid.Deregister(gameObject);
    }

    public virtual void OutAnimation()
    {
        Init();
        foreach (var animator in _animators)
        {
            animator.Play(_outStateHash);
        }
    }

    public virtual void InAnimation()
    {
        Init();
        foreach (var animator in _animators)
        {
            animator.Play(_inStateHash);
        }
    }

    /// <summary>
    /// Unity calls Reset when the component is added in the editor; it snaps x and z to whole tile
    /// coordinates.
    /// </summary>
    protected void Reset()
    {
        var pos = transform.position;
        pos.x = Mathf.RoundToInt(pos.x);
        pos.z = Mathf.RoundToInt(pos.z);
        transform.position = pos;
    }
}
