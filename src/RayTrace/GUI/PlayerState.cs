/*
 * Keeps the player's progress as one JSON file under Application.persistentDataPath, cached in
 * memory after the first Load. Get loads lazily and reads from the cache, while Set applies a
 * change and rewrites the whole file. PassCurrentLevel marks a level done and unlocks the next box
 * when enough levels in the previous box are completed. Byte export, import and merge handle state
 * coming from elsewhere, and ClearState wipes the file and PlayerPrefs before rebuilding the
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Analytics;

namespace RayTrace.GUI
{
	public class PlayerState
	{
		[Serializable]
		public class Data
		{
			[SerializeField]
			double _totalTimePlayedSeconds;
			public bool TutorialPassed;
			public string HintLevelId;
			[SerializeField]
			long _hintTimeStamp;
			public List<string> LevelsDone = new List<string>();

			public List<string> BoxesUnlocked = new List<string>();
			public List<string> PendingAchievements = new List<string>();

			/// <summary>
			/// Stored through DateTime.ToBinary; the zero default of a fresh Data reads back as
			/// DateTime.MinValue.
			/// </summary>
			public DateTime HintTimeStamp
			{
				get
				{
					if (_hintTimeStamp == 0)
					{
						return DateTime.MinValue;
					}
					return DateTime.FromBinary(_hintTimeStamp);
				}
				set { _hintTimeStamp = value.ToBinary(); }
			}

			public TimeSpan TotalTimePlayed
			{
				get { return TimeSpan.FromSeconds(_totalTimePlayedSeconds); }
				set
				{
					_totalTimePlayedSeconds = value.TotalSeconds;
				}
			}
			public byte[] ToBytes()
			{
				var json = JsonUtility.ToJson(this);
				return Encoding.Default.GetBytes(json);
			}
			public static Data FromBytes(byte[] bytes)
			{
				var json = Encoding.Default.GetString(bytes);
				return JsonUtility.FromJson<Data>(json);
			}
		}

		public const string LocalPath = "playerState.dat";
		Data _playerData;
		public StaticLevelData StaticLevelData => ResourceManager.StaticLevelData;

        public TotalPlayedTimeTracker TotalTimeTracker = new TotalPlayedTimeTracker();
		public PlayerState()
		{
			Load();
			if (string.IsNullOrEmpty(GameCore.PlayerPrefsHelper.LastLevelId))
			{
				GameCore.PlayerPrefsHelper.LastLevelId = StaticLevelData.LevelGroups.SelectMany(g => g.Levels).First().PathId;
			}
		}

		public void PassCurrentLevel()
		{
			if (Level.Instance.IsTutorial)
			{
				GameCore.Instance.PlayerState.Set(s => s.TutorialPassed = true);
				return;
			}
			var curLevelId = GameCore.Instance.LevelLoader.CurrentLevel.PathId;
			var data = StaticLevelData.LevelData(curLevelId);
			// This is checked before the level is recorded, which is why CheckNewBox accepts a
			// counter of 1: with a target of 20 and 19 levels done in the box, passing this level
			// makes 20.
			var newBox = CheckNewBox(data);
			Set(d =>
			{
				if (!d.LevelsDone.Contains(curLevelId))
				{
					d.LevelsDone.Add(curLevelId);
					// Kept sorted so that LevelsDone.LastOrDefault in StaticLevelData.LevelData
					// gives the highest id in sort order.
					d.LevelsDone.Sort();
				}
				if (newBox)
				{
					d.BoxesUnlocked.Add(data.NextBox.FolderNameId);
				}
			});

			// When the next level sits in a box that is still locked, the player is kept on the
			// current level.
			GameCore.PlayerPrefsHelper.LastLevelId = data.NextLevelIsFromBoxThatIsLocked
						? data.Cur.PathId : data.NextLevel.PathId;
			var boxNumber = data.BoxNumber(data.NextBox);
			// An index of 0 (the first box) or -1 (a box not in LevelGroups) skips the popup and
			// the analytics event.
			if (newBox && boxNumber > 0)
			{
				data.NextBox.OnOpen.Invoke();
				GameCore.Instance.GuiManager.BoxUnlocked.Show(data, boxNumber);
				Analytics.CustomEvent(AnalyticsHelper.BoxUnlocked, new Dictionary<string, object>
				{
					{"number", boxNumber}
				});
			}
		}

		public bool CheckNewBox(StaticLevelData.SearchData data)
		{
			return data.NextBoxCounter <= 1 &&
				   !Get(d =>
				   d.BoxesUnlocked.Contains(data.NextBox.FolderNameId));
		}

		public T Get<T>(Func<Data, T> getFunc)
		{
			// Load returns at once when data is cached, so reads after the first need no disk
			// access.
			Load();
			return getFunc.Invoke(_playerData);
		}

		public void Set(Action<Data> setAction)
		{
			if (_playerData == null)
			{
				Load();
			}
			setAction.Invoke(_playerData);
			SaveToDisk();
		}

		public void SaveToDisk()
		{
			// Each save adds whatever the tracker flushes, so play time is written out with any
			// change.
			_playerData.TotalTimePlayed += TotalTimeTracker.Flush();
			using (var writer = File.CreateText(Path))
			{
				var json = JsonUtility.ToJson(_playerData);
				writer.Write(json);
			}
		}
		public static string Path => $"{Application.persistentDataPath}/{LocalPath}";

		public static void ClearState()
		{
			// This runs only when the file exists; PlayerPrefs, the cache and the tracker's
			// pending time are discarded too, and Load then writes fresh defaults.
			if (!File.Exists(Path))
			{
				return;
			}
			File.Delete(Path);
			Debug.Log("Deleted " + Path);
			UnityEngine.PlayerPrefs.DeleteAll();
			GameCore.Instance.PlayerState.ClearCache();
			GameCore.Instance.PlayerState.Load();
		}
		public void ClearCache()
		{
			_playerData = null;
			// The time is flushed without being added to the data, so unsaved play time is
			// dropped.
			TotalTimeTracker.Flush();
		}
		public void Load()
		{
			if (_playerData != null)
			{
				return;
			}
			// A first run unlocks the first box and starts at its first level; the defaults are
			// saved and then read back through Deserialize.
			if (!File.Exists(Path))
			{
				var last = StaticLevelData.LevelGroups.SelectMany(g => g.Levels).First();
				_playerData = new Data();
				_playerData.BoxesUnlocked.Add(StaticLevelData.LevelGroups.First().FolderNameId);
				GameCore.PlayerPrefsHelper.LastLevelId = last.PathId;
				SaveToDisk();
			}
			_playerData = Deserialize(Path);
		}

		public static Data Deserialize(string path)
		{
			if (!File.Exists(path))
			{
				CreateNewFile();
			}
			try
			{
				using (var reader = File.OpenText(path))
				{
					var json = reader.ReadToEnd();
					return JsonUtility.FromJson<Data>(json);
				}
			}
			catch (Exception e)
			{
				// On a read or parse failure, the error goes to Analytics and the file is
				// overwritten with an empty Data; CreateNewFile always writes at Path, not at the
				// given path.
				Analytics.CustomEvent(AnalyticsHelper.Exception, new Dictionary<string, object>
				{
					{"Deserialize PlayerState", e.Message}
				});
				return CreateNewFile();
			}
		}

		public byte[] ToBytes()
		{
			return _playerData.ToBytes();
		}
		public void FromBytes(byte[] bytes)
		{
			_playerData = Data.FromBytes(bytes);
			SaveToDisk();
		}

		public void MergeWith(byte[] bytes)
		{
			var loadData = Data.FromBytes(bytes);
			_playerData = Merge(_playerData, loadData);
			SaveToDisk();
		}

		/// <summary>
		/// Merges two states: the union of levels, boxes and pending achievements, tutorial passed if passed in either,
		/// and the larger play time. Hint fields are reset.
		/// </summary>
		static Data Merge(Data state0, Data state1)
		{
			var result = new Data();
			result.LevelsDone = state0.LevelsDone.Union(state1.LevelsDone).Distinct().ToList();
			result.LevelsDone.Sort();
			result.BoxesUnlocked = state0.BoxesUnlocked.Union(state1.BoxesUnlocked).Distinct().ToList();
			result.BoxesUnlocked.Sort();
			result.PendingAchievements = state0.PendingAchievements.Union(state1.PendingAchievements).ToList();
			result.TutorialPassed = state0.TutorialPassed || state1.TutorialPassed;
			// When both play times are equal, the second state's value is kept.
			result.TotalTimePlayed = state0.TotalTimePlayed.TotalSeconds >
									 state1.TotalTimePlayed.TotalSeconds
				? state0.TotalTimePlayed
				: state1.TotalTimePlayed;
			return result;
		}

		static Data CreateNewFile()
		{
			Data result;
			using (var writer = File.CreateText(Path))
			{
				result = new Data();
				writer.Write(JsonUtility.ToJson(result));
			}
			return result;
		}
	}
}
