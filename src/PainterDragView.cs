using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Debug = UnityEngine.Debug;

public class PainterDragView : MonoBehaviour
{
    /// <summary>
    /// The step to which the angle is rounded to
    /// </summary>
    public float StepEuler = 45;
    /// <summary>
    /// Fires when view is being disabled
    /// </summary>
    public FloatEvent OnEnd;

    protected void OnEnable()
    {
        transform.eulerAngles = Vector3.zero;
    }

    public void UpdatePos(PointerEventData p)
    {
        // Get ray hit, assumed to be on the floor
        Vector3 hit = p.pointerCurrentRaycast.worldPosition;
        // The pointer hit is assumed to lie on the floor, level with this view.
        Vector3 dirV = Quaternion.LookRotation(hit - transform.position).eulerAngles;
        // Round to increments of stepEuler
        float stepAngle = (Mathf.RoundToInt((dirV.y) / StepEuler) * StepEuler);
        transform.eulerAngles = transform.localEulerAngles.OverrideAtIndex(1, stepAngle);
        float distance = Vector3.Dot(transform.forward, hit - transform.position);
        // Length must be positive, to prevent Z flip
        transform.localScale = transform.localScale.OverrideAtIndex(2,Mathf.Abs(distance));
    }

    protected void OnDisable()
    {
        // Only notify subscribers, if other position is chosen
        float angleDiff = Mathf.DeltaAngle(0, transform.eulerAngles.y);
        // Rotation is reset to zero on enable, so a final yaw of zero counts as no change and
        // raises no event.
        if (Mathf.Abs(angleDiff) > 0)
        {
            OnEnd.Invoke(transform.eulerAngles.y);
        }
    }
}
