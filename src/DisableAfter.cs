/*
 * Deactivates the animator's whole GameObject as soon as the animator leaves the state this
 * behaviour sits on.
 */
using UnityEngine;

public class DisableAfter : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.SetActive(false);
    }
}
