/*
 * Toolbar toggle for one element kind. Init fills it from its data and joins it to the toolbar's
 * toggle group. InitDrag makes a hidden drag view. A drag then turns the toggle on, shows the view
 * and moves it with the pointer. On release it places an element on the free tile under the
 * pointer. InitDrag must run before any drag, because all three drag handlers use that view.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A toolbar toggle for one kind of user element: shows its stock and places one when dragged onto
/// a free tile. Sits on the same object as its Toggle.
/// </summary>
public class EffectorCountView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Toggle Toggle;
    [SerializeField]
    private Text _count;
    private DraggingView _dragView;

    public UiMirrorData Data { get; private set; }

    public string CountText
    {
        set { _count.text = value; }
    }

    public EffectorCountView Init(UiMirrorData data, ToggleGroup group, bool glow)
    {
        Data = data;
        Toggle.group = group;
        CountText = data.Count.ToString();
        _count.gameObject.SetActive(glow);
        return this;
    }

    public void InitDrag()
    {
        _dragView = this.InstantiateAsChild(ResourceManager.UI.DragView);
        _dragView.gameObject.SetActive(false);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Toggle.isOn = true;
        _dragView.gameObject.SetActive(true);
        _dragView.UpdatePos(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        _dragView.UpdatePos(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _dragView.gameObject.SetActive(false);
        var level = Level.Instance;
        Tile tile;
        // A drop off the grid, or onto a tile that isn't Free, places nothing.
        if (!level.Grid.Tiles.TryGetValue(eventData.pointerCurrentRaycast.worldPosition, out tile)
            || tile.State != Tile.StateEnum.Free)
        {
            return;
        }
        var element = level.MirrorsManager.PlaceUserElementDrag(tile.Pos);
        // A null result from the manager leaves nothing to position.
        if (element)
        {
            element.SetPosition(tile.Pos);
        }
    }
}
