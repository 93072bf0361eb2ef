using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Plays the in and out transitions of every grid element.
/// </summary>
public class ObjectEnabler : MonoBehaviour
{
    public float Delay = 0.5f;
    public UnityEvent OnOutCompleted = new UnityEvent();

    public bool InOut
    {
        set
        {
            foreach (var element in FindObjectsOfType<GridElement>())
            {
                if (value)
                {
                    element.InAnimation();
                }
                else
                {
                    element.OutAnimation();
                }
            }
            // Delay is the length of the out transition.
            if (!value)
            {
                StartCoroutine(Extensions.DelayedAction(Delay, () => OnOutCompleted.Invoke()));
            }
        }
    }
}
