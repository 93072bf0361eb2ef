/*
 * Counts passed levels through a RepeatedEvent wired to GameCore's level-passed event while
 * enabled. Once enough levels are done and the counter sits on a trigger count, it arms a one-shot
 * rate prompt for the next passed level.
 */
using UnityEngine;

public class ProgressTracker : MonoBehaviour
{
    public RepeatedEvent LevelsPassed = new RepeatedEvent();
    public int PassedTotal = 26;

    [ContextMenu("TryRate")]
    public void TryRate()
    {
        if (GameCore.PlayerPrefsHelper.DontAskToRate)
        {
            return;
        }

        // Declared as null first so the lambda can capture the variable and remove itself after
        // its first run, showing the prompt once per TryRate call.
        UnityEngine.Events.UnityAction unityAction = null;
        unityAction = () =>
        {
            Instantiate(ResourceManager.UI.RateUs);
            GameCore.Instance.OnLevelPassed.RemoveListener(unityAction);
        };
        GameCore.Instance.OnLevelPassed.AddListener(unityAction);
    }

    public void CheckConditions()
    {
        int count = GameCore.Instance.PlayerState.Get(d => d.LevelsDone.Count);

        if (count < PassedTotal)
        {
            return;
        }

        if (LevelsPassed.IsTrigger)
        {
            TryRate();
        }
    }

    private void OnEnable()
    {
        GameCore.Instance.OnLevelPassed.AddListener(LevelsPassed.Inc);
    }

    private void OnDisable()
    {
        GameCore.Instance.OnLevelPassed.RemoveListener(LevelsPassed.Inc);
    }
}
