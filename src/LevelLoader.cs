/*
 * Loads level scenes additively, one at a time. Load records the level and its id in PlayerPrefs;
 * a coroutine then unloads the previous scene and reports progress each frame until the new one is
 * in. LoadCurrent, LoadNext and LoadIntro choose which scene to load from tutorial state, saved
 * progress and level data. Next waits for the scene's out animation, when there is one, before
 * saving and moving on.
 */
using System.Collections;
using System.Linq;
using RayTrace.GUI;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

[DisallowMultipleComponent]
public class LevelLoader : MonoBehaviour
{
    public BoolEvent OnSceneLoadingProgress = new BoolEvent();
    public FloatEvent OnProgressChanged = new FloatEvent();

    public UnityEvent OnLevelLoaded = new UnityEvent(), OnLevelLoadStarted = new UnityEvent();

    public CheatNextBoxPopup NextBoxLockedPopup;

    public SceneCallback CurrentScene;

    static bool PerLevelMode => GameCore.PerLevelMode;

    bool _loading;

    public LevelScene CurrentLevel { get; set; }

    public void Load(LevelScene scene)
    {
        // Requests made while a load runs are dropped, not queued.
        if (_loading)
            return;

        CurrentLevel = scene;

        GameCore.PlayerPrefsHelper.LastLevelId = scene.PathId;

        OnSceneLoadingProgress.Invoke(true);
        StartCoroutine(LoadAsync(scene.BuildIndex));
    }

    IEnumerator LoadAsync(int buildIndex)
    {
        OnLevelLoadStarted.Invoke();
        
        if(CurrentScene)
            CurrentScene.Unload();

        OnSceneLoadingProgress.Invoke(true);

        // Set before the first yield, so it is already true when Load returns.
        _loading = true;
        // Additive mode keeps this loader's scene loaded alongside the level.
        var op = SceneManager.LoadSceneAsync(buildIndex, LoadSceneMode.Additive);
        while (!op.isDone)
        {
            OnProgressChanged.Invoke(op.progress);
            yield return new WaitForEndOfFrame();
        }

        OnSceneLoadingProgress.Invoke(false);
        OnLevelLoaded.Invoke();
        _loading = false;
    }

    public void LoadCurrent()
    {
        // An unfinished tutorial loads build index 2; otherwise the last saved level loads, or,
        // when none is saved, the next level the level data gives for no current level.
        if (!GameCore.Instance.PlayerState.Get(s => s.TutorialPassed))
        {
            StartCoroutine(LoadAsync(2));

            return;
        }

        var current = GameCore.PlayerPrefsHelper.LastLevelId;
        if (!string.IsNullOrEmpty(current))
        {
            Load(StaticLevelData.SceneById(current));
            return;
        }

        var data = StaticLevelData.LevelData(null);
        Load(data.NextLevel);
    }

    public void LoadNext()
    {
        // After a tutorial, the first level of the first group follows. Otherwise the next level
        // comes from the data for the current path, and a locked next box shows the popup instead
        // of loading.
        if (GameCore.Instance.CurrentLevel.IsTutorial)
        {
            var first = StaticLevelData.Instance.LevelGroups.First();
            var firstLevel = first.Levels.First();
            Load(firstLevel);
            return;
        }

        var currentName = CurrentLevel.PathId;
        var data = StaticLevelData.LevelData(currentName);

        if (data.NextLevelIsFromBoxThatIsLocked)
        {
            NextBoxLockedPopup.Init(data.CurrentBox);
        }
        else
        {
            Load(data.NextLevel);
        }
    }

    public void LoadLevel(bool restart)
    {
        GameCore.Instance.PlayerState.SaveToDisk();
        GameCore.Instance.SocialManager.TrySaveToCloud();

        if(CurrentScene)
            CurrentScene.Unload();

        LoadNext();
    }

    public void Next()
    {
        // Ignored until the ray manager reports the level ended; this loader's running coroutines,
        // including an unfinished load, are stopped.
        if (!GameCore.Instance.CurrentLevel.RayManager.LevelEnded) return;

        StopAllCoroutines();

        var enabler = FindObjectOfType<ObjectEnabler>();

        if (enabler)
        {
            enabler.InOut = false;

            // A listener is added on every call; the load waits until the out animation completes.
            enabler.OnOutCompleted.AddListener(() => { LoadLevel(false); });
        }
        else
        {
            LoadLevel(false);
        }
    }

    public void Restart()
    {
        // Reloads through Load, so it is ignored while a load is running.
        Load(CurrentLevel);
    }

    public void LoadIntro()
    {
        StartCoroutine(LoadAsync(1));
    }
}
