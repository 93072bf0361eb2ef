/*
 * Counts Inc calls and checks the running count against serialized target counts.
 */
using System.Linq;
using UnityEngine;
using System;

[Serializable]
public class CountedEvent
{
	int _count;

	public int[] TargetCounts;

	public void Inc()
	{
		_count++;
	}

	/// <summary>
	/// Needs a non-empty TargetCounts; only the first entry is compared, and the result turns true
	/// once the count goes past it.
	/// </summary>
	public bool TargetCountPassed => TargetCounts.First() < _count;
	
	public bool CheckTrigger(int count) => TargetCounts.Contains(count);

	public bool IsTrigger => TargetCounts.Contains(_count);
}
