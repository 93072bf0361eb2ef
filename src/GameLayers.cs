/*
 * Gives the bit mask of the Rays layer, looked up on each read.
 */
using UnityEngine;

public static class GameLayers
{
    public static int Rays => LayerMask.GetMask("Rays");
}
