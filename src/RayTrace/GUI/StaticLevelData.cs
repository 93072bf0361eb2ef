/*
 * Holds the ordered list of level groups (boxes) as an asset and answers progress questions about
 * it. LevelData builds a SearchData snapshot from the player state: the current level, the level
 * after it in play order, and the box that holds it. The snapshot also gives the first box not yet
 * unlocked and how many completions are still needed to unlock it. Lock and open checks compare
 * PathIds ordinally, so they rely on the ids sorting in play order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RayTrace.GUI
{
	[CreateAssetMenu]
	public class StaticLevelData : ScriptableObject
	{
		const string ScenesRoot = "Assets/Scenes/";
		public static StaticLevelData Instance => ResourceManager.StaticLevelData;

		[SerializeField] public List<LevelGroup> LevelGroups = new List<LevelGroup>();

		public static LevelScene SceneById(string id)
		{
			// Null if no level has this id. The match is exact and case-sensitive.
			return Instance.LevelGroups.SelectMany(g => g.Levels).FirstOrDefault(l => string.CompareOrdinal(l.PathId, id) == 0);
		}

		public void ValidateLastLevel()
		{
			var last = GameCore.PlayerPrefsHelper.LastLevelId;
			// A LastLevelId that matches no level leaves CurrentBox null, so Exists is false and
			// the first level is used.
			if (string.IsNullOrEmpty(last) || !LevelData(last).Exists)
			{
				GameCore.PlayerPrefsHelper.LastLevelId = Instance.LevelGroups.First().Levels.First().PathId;
			}
		}

		public class SearchData
		{
			public ReadOnlyCollection<string> Completed;
			public ReadOnlyCollection<string> BoxesUnlocked;
			public LevelGroup CurrentBox;
			public LevelGroup NextBox;
			public int NextBoxCounter;
			public LevelScene Cur;
			public LevelScene NextLevel;

			public bool Locked(LevelScene lvl)
			{
				return string.CompareOrdinal(lvl.PathId, Cur.PathId) > 0;
			}

			public bool Current(LevelScene lvl)
			{
				return lvl == GameCore.Instance.LevelLoader.CurrentLevel;
			}

			public bool Locked(LevelGroup box)
			{
				// Index 0 never counts as locked, so the first box is always open.
				return box != CurrentBox && !BoxesUnlocked.Contains(box.FolderNameId) && BoxNumber(box) != 0;
			}
			public bool Current(LevelGroup box)
			{
				// Substring test: a level counts as being in the box when its PathId contains the
				// box's FolderNameId.
				return GameCore.Instance.LevelLoader.CurrentLevel.PathId.Contains(box.FolderNameId);
			}

			public bool Complete(LevelScene level)
			{
				return Completed.Contains(level.PathId);
			}

			public bool Opened(LevelScene level)
			{
				return (string.CompareOrdinal(level.PathId, Cur.PathId) <= 0);
			}

			public int BoxNumber(LevelGroup box)
			{
				return Instance.LevelGroups.IndexOf(box);
			}

			public bool NextLevelIsFromBoxThatIsLocked
			{
				get
				{
					if (CurrentBox == null)
					{
						return false;
					}
					var lastLevel = CurrentBox.Levels.Last();
					if (lastLevel != Cur)
					{
						return false;
					}
					if (!NextLevel.PathId.Contains(NextBox.FolderNameId))
					{
						return false;
					}
					return !BoxesUnlocked.Contains(NextBox.FolderNameId);
				}
			}
			public bool Exists => CurrentBox != null;
		}

		public static SearchData LevelData(string curLevelId = null)
		{
			var playerData = GameCore.Instance.PlayerState.Get(s => s);
			var comletedLevels = playerData.LevelsDone;
			SearchData result = new SearchData();
			result.BoxesUnlocked = playerData.BoxesUnlocked.AsReadOnly();
			if (string.IsNullOrEmpty(curLevelId))
			{
				// LevelsDone is kept sorted, so this is the highest completed id; LastLevelId is
				// the fallback before any level is done.
				curLevelId = comletedLevels.LastOrDefault();
				if (string.IsNullOrEmpty(curLevelId))
				{
					curLevelId = GameCore.PlayerPrefsHelper.LastLevelId;
				}
			}
			result.Cur = SceneById(curLevelId);
			result.Completed = comletedLevels.AsReadOnly();
			// If the id matches no level, Cur is null, and because prevLvl also starts null, the
			// very first level becomes NextLevel.
			LevelScene prevLvl = null;
			foreach (var box in Instance.LevelGroups)
			{
				if (result.NextLevel != null)
				{
					break;
				}
				foreach (var lvl in box.Levels)
				{
					// NextLevel is the level that follows Cur, even across a box boundary; the last level
					// is its own next level.
					if (prevLvl == result.Cur)
					{
						result.NextLevel = lvl;
						break;
					}

					prevLvl = lvl;
					// CurrentBox is the box that holds Cur.
					if (string.CompareOrdinal(lvl.PathId, curLevelId) != 0)
					{
						continue;
					}
					result.CurrentBox = box;
				}
			}

			result.NextLevel = result.NextLevel ?? result.Cur;

			var lastBox = Instance.LevelGroups.First();
			foreach (var box in Instance.LevelGroups)
			{
				// The loop stops at the first box not unlocked, and the counter measures
				// completions in the box before it. Example: with the first box unlocked, a target
				// of 20 and 15 of its levels done, NextBox is the second box and NextBoxCounter is
				// 5. With every box unlocked, NextBox is the last box and the counter stays 0.
				result.NextBox = box;
				if (!playerData.BoxesUnlocked.Contains(box.FolderNameId))
				{
					result.NextBoxCounter = lastBox.CountToUnlockNextBox - 
											comletedLevels.Count(l => l.Contains(lastBox.FolderNameId));
					break;
				}
				lastBox = box;
			}

			return result;
		}
	}
}
