// Stand-in for UnityEngine.EventSystems: the pointer event data and handler interfaces, and ExecuteEvents, with which the host
// delivers taps and drags to the objects under the pointer (the host does the input module's and raycaster's part).
using System.Linq;

namespace UnityEngine.EventSystems;

public abstract class UIBehaviour : MonoBehaviour
{
    protected virtual void OnEnable() { }
    protected virtual void OnDisable() { }

    public virtual bool IsActive() => enabled && gameObject.activeInHierarchy;
}

public class EventSystem : UIBehaviour
{
    [SerializeField] int m_DragThreshold = 10;

    public static EventSystem current { get; set; }

    public int pixelDragThreshold { get => m_DragThreshold; set => m_DragThreshold = value; }

    protected override void OnEnable() => current = this;

    protected override void OnDisable()
    {
        if (current == this) current = null;
    }
}

public abstract class BaseRaycaster : UIBehaviour
{
}

public class PhysicsRaycaster : BaseRaycaster
{
}

public class BaseEventData
{
    public BaseEventData(EventSystem eventSystem) { }
}

public class PointerEventData : BaseEventData
{
    public enum InputButton
    {
        Left,
    }

    public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

    public Vector2 position { get; set; }
    public InputButton button { get; }
    public RaycastResult pointerCurrentRaycast { get; set; }
}

public struct RaycastResult
{
    public GameObject gameObject { get; set; }
    public float distance;
    public Vector3 worldPosition;
}

public interface IEventSystemHandler { }
public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

public static class ExecuteEvents
{
    public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

    public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);
    public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag((PointerEventData)d);
    public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag((PointerEventData)d);
    public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag((PointerEventData)d);

    // Calls functor on each component of target that implements T and, if a Behaviour, is active and enabled; true if any did.
    // Unlike Unity, a handler's exception is not caught and logged: it reaches the host, so no fault goes unseen.
    public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
    {
        var handlers = target.GetComponents<Component>()
            .Where(c => c is T && (!(c is Behaviour b) || b.enabled && b.gameObject.activeInHierarchy)).Cast<T>().ToList();
        foreach (var handler in handlers) functor(handler, eventData);
        return handlers.Count > 0;
    }
}
