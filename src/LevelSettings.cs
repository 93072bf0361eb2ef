/*
 * Tunable per-level values with their defaults; Level.Init copies ScreenSleepsAfterSeconds into
 * Screen.sleepTimeout.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelSettings
{
	public int ScreenSleepsAfterSeconds = 300;
	public float ClickTime = 0.2f;
	public float Speed = 8.5f;
	public float TileTolerance = 0.5f;
	public float DirectionDotTolerance = 0.1f;
	public float MaxSegmentLength = 30;
	public float BoundsExpandDelta = 10;
	public int RaycastNonAllocCount = 100;
}
