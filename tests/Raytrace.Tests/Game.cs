using System;
using System.IO;
using System.Linq;
using RayTrace.GUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine with its own save folder, and plays through the example's scenes.
/// </summary>
public abstract class Game
{
    protected Game()
    {
        Engine.Reset();
        GameCore.PerLevelMode = false;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "raytrace-test-" + Guid.NewGuid().ToString("N"));
        Scenes.Add();
    }

    /// <summary>
    /// Loads the main scene, and the intro after it.
    /// </summary>
    protected static void Start()
    {
        SceneManager.LoadScene(0);
        Engine.Step(3);
    }

    /// <summary>
    /// Starts the game and presses Play; the first level loaded is the tutorial, unless it was passed.
    /// </summary>
    protected static Level Play()
    {
        Start();
        Host.Click(Button("Play"));
        return WaitForLevel();
    }

    protected static Level WaitForLevel()
    {
        Assert.True(Host.StepUntil(() => Level.Instance && !Level.Instance.RayManager.LevelEnded && Level.Instance.GameInput));
        return Level.Instance;
    }

    /// <summary>
    /// Solves the example's level with a mirror on (0, 0) and waits for its end.
    /// </summary>
    protected static void Solve()
    {
        Host.Tap(Vector3.zero);
        Assert.True(Host.StepUntil(() => Level.Instance.RayManager.LevelEnded));
    }

    protected static Button Button(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.name == name);
    }

    protected static PlayerState State => GameCore.Instance.PlayerState;
}
