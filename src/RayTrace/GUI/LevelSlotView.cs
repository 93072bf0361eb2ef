/*
 * Shows one level slot. Init stores the level, reports through two BoolEvents whether it is the
 * loaded level and whether it is completed, and writes its menu number into every text. Load
 * starts that level.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RayTrace.GUI
{
    public class LevelSlotView : MonoBehaviour
    {
		public Text[] Texts;
		LevelScene _data;

		public BoolEvent CurrentLevel = new BoolEvent();
		public BoolEvent LevelComplete = new BoolEvent();

		public void Init(LevelScene boxLevel, StaticLevelData.SearchData searchData)
		{
			_data = boxLevel;
			CurrentLevel.Invoke(GameCore.Instance.LevelLoader.CurrentLevel == _data);
			LevelComplete.Invoke(searchData.Complete(_data));
			foreach (var text in Texts)
			{
				text.text = boxLevel.MenuIndex.ToString();
			}
		}

		public void Load()
		{
			GameCore.Instance.LevelLoader.Load(_data);
			GameCore.Instance.GuiManager.State = GuiManager.StateEnum.ChooseLevels;
		}
    }
}
