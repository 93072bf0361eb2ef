using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The marker that follows the pointer while an element is dragged from the toolbar.
/// </summary>
public class DraggingView : MonoBehaviour
{
    public void UpdatePos(PointerEventData pointer)
    {
        transform.position = pointer.pointerCurrentRaycast.worldPosition;
    }
}
