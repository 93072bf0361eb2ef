/*
 * Holds the play area as a fixed 32 by 32 set of unit tiles keyed by world position, and tracks
 * which GameObjects stand on each tile. Register and Deregister update a tile's occupants and
 * raise the floor slot's events. They also ask the level's RayManager to recompute rays through
 * that tile. Lookups ignore height, so any position maps to the tile under it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Object = System.Object;

public class Grid
{
    /// <summary>
    /// Positions whose x and z round to the same whole numbers match, and y plays no part, so (2.3,
    /// 5, -0.8) finds tile (2, 0, -1).
    /// </summary>
    internal class Vector3Comparer : IEqualityComparer<Vector3>
    {
        public bool Equals(Vector3 x, Vector3 y)
        {
            return GetHashCode(x) == GetHashCode(y);
        }

        public int GetHashCode(Vector3 v)
        {
            int[] hashes = {Mathf.RoundToInt(v.x).GetHashCode(), 0, Mathf.RoundToInt(v.z).GetHashCode()};
            return hashes.GenerateHashCode();
        }
    }

    public const int TileSize = 1;

    public const int Width = 32;

    public readonly Dictionary<Vector3, Tile> Tiles;

    public UnityEvent OnGridChanged = new UnityEvent();
    public static Vector3 DefaultPos;

    /// <summary>
    /// Creates tiles at height 0 with x and z from -16 to 15, 1024 in all; DefaultPos ends as the
    /// last one, (15, 0, 15). Positions outside this range have no key, and the Tiles indexer
    /// throws for them.
    /// </summary>
    public Grid()
    {
        Tiles = new Dictionary<Vector3, Tile>(new Vector3Comparer());
        foreach (var pos in GenerateTilePositionsAtHeight(0))
        {
            DefaultPos = pos;
            Tiles.Add(pos, new Tile(pos));
        }
    }

    /// <summary>
    /// Only occupied tiles are scanned, so the check below fires exactly when removing g leaves the
    /// tile empty; every copy of g is removed.
    /// </summary>
    public void Deregister(GameObject g)
    {
        var directionRayDirty = g.GetComponentsInChildren<Deintersector>().Any(d => d._placedByUser);

        foreach (var tile in Tiles.Values.Where(t => t.State == Tile.StateEnum.Occupied))
        {
            var wasOccupied = tile.Values.Any();
            tile.Values.RemoveAll(gg => gg == g);
            if (wasOccupied != tile.Values.Any())
            {
                tile.FloorSlot.OnFreed.Invoke();
                Level.Instance.RayManager.Refresh(tile.Pos, directionRayDirty);
            }
        }
    }

    public void Register(GameObject g)
    {
        // Objects on tiles without a floor slot are not recorded and cause no ray refresh.
        // Otherwise the object is rebuilt at the tile position, with index 1 set to its own y.
        // Registering the same object twice lists it twice in Values.
        var tile = Tiles[g.transform.position];
        if (!tile.FloorSlot)
            return;

        g.transform.position = tile.Pos.OverrideAtIndex(1, g.transform.position.y);
        tile.Values.Add(g);
        tile.FloorSlot.OnOccupied.Invoke();
        var directionRayDirty = g.GetComponentsInChildren<Deintersector>().Any(d => d._placedByUser);

        Level.Instance.RayManager.Refresh(tile.Pos, directionRayDirty);
    }

    static IEnumerable<Vector3> GenerateTilePositionsAtHeight(int height)
    {
        for (float x = -Width/2; x < Width/2; x += TileSize)
        {
            for (float z = -Width/2; z < Width/2; z += TileSize)
            {
                yield return new Vector3(x, height, z);
            }
        }
    }
}
