/*
 * One grid cell: its position, the floor slot bound to it and the GameObjects standing on it, with
 * State derived from those.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class Tile
{
    public enum StateEnum
    {
        None,
        Free,
        Occupied
    }

	public List<GameObject> Values;

    public FloorSlot FloorSlot;

    public Vector3 Pos;

    public Tile(Vector3 pos)
    {
        Pos = pos;
        Values = new List<GameObject>();
    }

    public void Draw()
    {
        switch (State)
        {
            case StateEnum.None:
                return;
        }
    }

    static readonly Quaternion CircleCapRotation = Quaternion.AngleAxis(90, Vector3.right);

    /// <summary>
    /// None without a floor slot, Occupied when any object is recorded, otherwise Free.
    /// </summary>
    public StateEnum State =>
         !FloorSlot
            ? StateEnum.None
            : Values.Any() 
                ? StateEnum.Occupied
                : StateEnum.Free;
}
