/*
 * Marks one grid tile as floor that can hold pieces. Enabling binds the slot to the tile under it
 * and snaps the slot onto that tile; disabling unbinds it; both raise the grid's change event.
 * Grid.Register ignores tiles with no slot, and Grid raises OnOccupied and OnFreed as pieces
 * arrive and leave.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Events;

public class FloorSlot : GridElement
{
    public UnityEvent OnOccupied = new UnityEvent();

    public UnityEvent OnFreed = new UnityEvent();

    public Tile Tile;

    public void ClearEvents()
    {
        OnOccupied.RemoveAllListeners();
        OnFreed.RemoveAllListeners();
    }

    /// <summary>
    /// Does not call the base, so the slot never registers itself as a tile occupant; the tile
    /// lookup throws if the position lies outside the grid.
    /// </summary>
    protected override void OnEnable()
    {
        var pos = transform.position;
        var grid = Level.Instance.Grid;
        Tile = grid.Tiles[pos];
        Tile.FloorSlot = this;
        transform.position = Tile.Pos.OverrideAtIndex(1, pos.y);
        grid.OnGridChanged.Invoke();
    }

    /// <summary>
    /// Also plays the OUT animation on every GridElement of each object standing on this tile.
    /// </summary>
    public override void OutAnimation()
    {
        base.OutAnimation();
        var tile = Level.Instance.Grid.Tiles[transform.position];
        foreach (var element in tile.Values.SelectMany(g => g.GetComponents<GridElement>()))
        {
            element.OutAnimation();
        }
    }

    protected override void OnDisable()
    {
        var grid = Level.Instance.Grid;
        var tile = grid.Tiles[transform.position];
        tile.FloorSlot = null;
        grid.OnGridChanged.Invoke();
    }
}
