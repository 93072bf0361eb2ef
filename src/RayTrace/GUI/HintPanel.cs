using System;
using UnityEngine;

namespace RayTrace.GUI
{
    /// <summary>
    /// Shows the current level's LevelHint; hidden when the level has none.
    /// </summary>
    public class HintPanel : MonoBehaviour
    {
        public HintTimer HintTimer;
        LevelHint _hint;

        public void Init(LevelHint hint)
        {
            _hint = hint;
            gameObject.SetActive(hint);
            if (hint)
            {
                hint.Init();
            }
        }

        public void ShowHint()
        {
            if (!HintTimer.HintEnabled())
            {
                return;
            }
            var hintId = GameCore.Instance.PlayerState.Get(d => d.HintLevelId);
            // Compared as HintTimer does; must run before UseHint stores this level's id.
            if (StringComparer.InvariantCultureIgnoreCase.Compare(hintId, GameCore.Instance.LevelLoader.CurrentLevel.PathId) != 0)
            {
                GameCore.Instance.OnNewHintUsed.Invoke();
            }
            HintTimer.UseHint();
            _hint.EnableAnimated = true;
            _hint.ResetState();
        }

        public void NextHint()
        {
            if (!_hint.EnableNext())
            {
                _hint.CloseAnimated();
            }
        }
    }
}
