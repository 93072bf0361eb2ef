/*
 * A serialized entry for one level: its scene identity and the number shown for it in menus.
 */
using System;
using UnityEngine;

namespace RayTrace.GUI
{
	[Serializable]
	public class LevelScene
	{
		[HideInInspector]
		public string SerializedName;
		[HideInInspector]
		public string PathId;
		[HideInInspector]
		public int BuildIndex;

		public int MenuIndex;
	}
}
