/*
 * Steps through a panel's child objects whose names start with Hint, showing one at a time. Init
 * must run before the other methods: it finds the hints, inactive ones included, and prepares the
 * enumerator that ResetState rewinds and EnableNext advances.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelHint : MonoBehaviour
{
    public GameObject[] Hints;

    /// <summary>
    /// Kept as the interface type so the boxed list enumerator keeps its position between calls.
    /// </summary>
    public IEnumerator<GameObject> _enumerator;

    private Animator _animator;
    private TimerInvoker _timer;

    void Awake()
    {
        gameObject.SetActive(false);
    }

    public bool EnableAnimated
    {
        set
        {
            // Does nothing if the panel is already in the requested state; the panel is activated
            // before IN plays so its animator can run.
            if (value == gameObject.activeInHierarchy)
                return;

            if (value)
                gameObject.SetActive(true);
            
            _animator.Play(value ? "IN" : "OUT");

            if (!value)
                _timer.PlayStopAll();
        }
    }
    
    public void Init()
    {
        _animator = GetComponent<Animator>();
        _timer = GetComponent<TimerInvoker>();
        // Skip(1) drops this object's own transform, which GetComponentsInChildren returns first.
        Hints = GetComponentsInChildren<Transform>(true).Skip(1).Where(t => t.name.StartsWith("Hint")).Select(t => t.gameObject).ToArray();
        // A list's enumerator gives null before the first hint and after the last.
        _enumerator = Hints.ToList().GetEnumerator();
    }

    public void CloseAnimated()
    {
        if (!gameObject.activeInHierarchy)
            return;

        _animator.Play("OUT");

        _timer.PlayStopAll();
    }

    /// <summary>
    /// Hides every hint and shows the first; expects at least one hint, since Current is null
    /// otherwise.
    /// </summary>
    public bool ResetState()
    {
        foreach (var h in Hints)
        {
            h.SetActive(false);
        }

        _enumerator.Reset();
        var good = _enumerator.MoveNext();

        _enumerator.Current.SetActive(true);

        return good;
    }

    public bool EnableNext()
    {
        // Current is null before the first MoveNext and after the last, hence the check.
        if (_enumerator.Current)
            _enumerator.Current.SetActive(false);

        var next = _enumerator.MoveNext();

        if (!next)
            return false;

        _enumerator.Current.SetActive(true);

        // Plays the Switch state starting halfway through its length.
        _animator.Play("Switch", 0, 0.5f);

        return next;
    }
}
