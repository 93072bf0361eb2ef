/*
 * A serialized box of levels; completing CountToUnlockNextBox of them lets the next box unlock,
 * which raises OnOpen on that box.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace RayTrace.GUI
{
	[Serializable]
    public class LevelGroup
    {
	    [HideInInspector]
	    public string FolderNameId;
	    
	    public List<LevelScene> Levels;

	    public int CountToUnlockNextBox = 20;
	    public UnityEvent OnOpen = new UnityEvent();
    }
}
