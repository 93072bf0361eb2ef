/*
 * Button targets that either end the current level at once, or mark the tutorial passed and load
 * the player's current level.
 */
using UnityEngine;

public class LevelEndCallback : MonoBehaviour
{
    public void ForceNext()
    {
        Level.Instance.EndLevel();
    }

    public void SkipTutorial()
    {
        GameCore.Instance.PlayerState.Set(s =>
        {
            s.TutorialPassed = true;
        });

        
        // With the flag set, LoadCurrent picks the saved or next level instead of the tutorial
        // scene.
        GameCore.Instance.LevelLoader.LoadCurrent();
    }
}
