/*
 * Fires OnEnd in each frame in which layer 0 of the Animator is transitioning from StateA into
 * StateB, so one transition can raise it many times. Awake hashes both names once and must run
 * before Update. A null or empty state name matches any state, so with both names empty every
 * transitioning frame fires.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class AnimatorTransitionListener : MonoBehaviour
{
    public string StateA;
    public string StateB;
    private int _hashA;
    private int _hashB;
    private bool useA;
    private bool useB;
    private Animator _animatorController;
    public UnityEngine.Events.UnityEvent OnEnd = new UnityEngine.Events.UnityEvent();
    private void Awake()
    {
        useA = !string.IsNullOrEmpty(StateA);
        useB = !string.IsNullOrEmpty(StateB);
        _hashA = Animator.StringToHash(StateA);
        _hashB = Animator.StringToHash(StateB);
        _animatorController = GetComponent<Animator>();
    }
    // Update is called once per frame
    public void Update()
    {
        if(!_animatorController.IsInTransition(0))
        {
            return;
        }
        
        var stateAMatch = (!useA ||
            (useA && _animatorController.GetCurrentAnimatorStateInfo(0).shortNameHash == _hashA));
        var stateBMatch = (!useB ||
            (useB && _animatorController.GetNextAnimatorStateInfo(0).shortNameHash == _hashB));

        if (stateAMatch && stateBMatch)
        {
            OnEnd.Invoke();
        }
    }
}
