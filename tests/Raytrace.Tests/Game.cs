using System;
using System.IO;
using RayTrace.GUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine with its own save folder, and plays through the example's scenes.
/// </summary>
public abstract class Game : IDisposable
{
    protected Game()
    {
        Engine.Reset();
        GameCore.PerLevelMode = false;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "raytrace-test-" + Guid.NewGuid().ToString("N"));
        Scenes.Add();
    }

    public void Dispose()
    {
        Directory.Delete(Application.persistentDataPath, true);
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
        Assert.True(Program.WaitForLevel());
        return Level.Instance;
    }

    /// <summary>
    /// Solves the example's level with a mirror on (0, 0) and waits for its end.
    /// </summary>
    protected static void Solve()
    {
        Assert.True(Program.Solve());
    }

    protected static Button Button(string name)
    {
        return Program.Button(name);
    }

    protected static PlayerState State => GameCore.Instance.PlayerState;

    /// <summary>
    /// Plays Box1/Level01 (tutorial passed) built as the example's level plus what extra adds.
    /// </summary>
    protected static Level PlayLevel(Action extra)
    {
        SceneManager.AddScene(3, "Box1/Level01", () => { Scenes.BuildLevel(false); extra(); });
        Start();
        State.Set(s => s.TutorialPassed = true);
        Host.Click(Button("Play"));
        return WaitForLevel();
    }

    /// <summary>
    /// An effector at beam height on tile (x, z), turned yaw degrees, with its collider.
    /// </summary>
    protected static T Put<T>(float x, float z, float yaw = 0) where T : Component
    {
        var go = new GameObject(typeof(T).Name) { layer = LayerMask.NameToLayer("RayEffectors") };
        go.transform.position = new Vector3(x, 0.5f, z);
        go.transform.eulerAngles = new Vector3(0, yaw, 0);
        go.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
        return go.AddComponent<T>();
    }
}
