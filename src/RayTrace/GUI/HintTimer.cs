/*
 * Gates two hint buttons behind a cooldown that ends ResourceManager.Toolbox.HintTimeoutSeconds
 * after the hint timestamp stored in the player state. OnEnable caches that end time and, unless
 * hints are already allowed, starts two coroutines. One shows the remaining time as mm:ss text
 * once a second, and the other shows it as a radial fill every frame. UseHint records the current
 * level and the time, then refreshes the timestamp once when the next level load starts, so the
 * cooldown restarts from that moment. A zero stored timestamp reads as DateTime.MinValue, which
 * puts the end time in the past and leaves the timer inactive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RayTrace.GUI
{
    public class HintTimer : MonoBehaviour
    {
        public Button HintBtn0;
        public Button HintBtn1;
        public Image CountdownTimer;
        public GameObject Root;
        public Text _timerText;
        private DateTime _endTime;
        /// <summary>
        /// Inverted sense: true hides Root and makes both buttons clickable, while false shows Root
        /// (the countdown) and locks the buttons.
        /// </summary>
        public bool VisualsEnabled
        {
            set
            {
                Root.SetActive(!value);
                HintBtn0.interactable = value;
                HintBtn1.interactable = value;
            }
        }
        private void OnEnable()
        {
            CacheEndTime();
            // Stopping earlier coroutines keeps a re-enable from running two countdowns that write
            // the same text and fill.
            StopAllCoroutines();
            VisualsEnabled = true;
            if (HintEnabled())
            {
                return;
            }
            StartCoroutine(Countdown());
            StartCoroutine(SmoothRadialCoundown());
        }
        IEnumerator SmoothRadialCoundown()
        {
            int total = ResourceManager.Toolbox.HintTimeoutSeconds;
            while (TimerActive)
            {
                // Remaining time over total: with a 300 s timeout and 200 s left, the fill is
                // about 0.67.
                CountdownTimer.fillAmount = (float)(Subtracted.TotalSeconds / total);
                yield return new WaitForEndOfFrame();
            }
        }
        private IEnumerator Countdown()
        {
            VisualsEnabled = false;
            while (TimerActive)
            {
                var s = Subtracted;
                _timerText.text = $"{s.Minutes.ToString("D2")}:{s.Seconds.ToString("D2")}";
                yield return new WaitForSeconds(1);
            }
            VisualsEnabled = true;
        }
        public bool HintEnabled()
        {
            if (string.IsNullOrEmpty(CurrentLevelPathId))
            {
                return false;
            }
            var hintId = GameCore.Instance.PlayerState.Get(d => d.HintLevelId);
            // A hint already taken on this level stays available; on any other level, hints open
            // only after the cooldown has run out.
            if (StringComparer.InvariantCultureIgnoreCase.Compare(hintId, CurrentLevelPathId) == 0)
            {
                return true;
            }
            return !TimerActive;
        }
        static string CurrentLevelPathId => GameCore.Instance.LevelLoader.CurrentLevel == null ? null : GameCore.Instance.LevelLoader.CurrentLevel.PathId;
        public void UseHint()
        {
            var hintId = GameCore.Instance.PlayerState.Get(d => d.HintLevelId);
            if (StringComparer.InvariantCultureIgnoreCase.Compare(GameCore.Instance.LevelLoader.CurrentLevel.PathId, 
                hintId) == 0)
            {
                return;
            }

            GameCore.Instance.PlayerState.Set(d =>
            {
                d.HintLevelId = CurrentLevelPathId;
                d.HintTimeStamp = DateTime.UtcNow;
            });

            // The listener removes itself on its first call, so the timestamp is refreshed for one
            // load only.
            GameCore.Instance.LevelLoader.OnLevelLoadStarted.AddListener(UpdateTimeAndUnsubscribe);
        }
        void UpdateTimeAndUnsubscribe()
        {
            GameCore.Instance.PlayerState.Set(d => d.HintTimeStamp = DateTime.UtcNow);
            GameCore.Instance.LevelLoader.OnLevelLoadStarted.RemoveListener(UpdateTimeAndUnsubscribe);
            CacheEndTime();
        }
        private bool TimerActive => Subtracted.TotalSeconds > 0;
        private TimeSpan Subtracted => _endTime.Subtract(DateTime.UtcNow);
        void CacheEndTime()
        {
            var time = GameCore.Instance.PlayerState.Get(d => d.HintTimeStamp);
            _endTime = time.AddSeconds(ResourceManager.Toolbox.HintTimeoutSeconds);
        }
    }
}
