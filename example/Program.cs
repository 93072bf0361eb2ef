using System;
using System.IO;
using System.Linq;
using RayTrace.GUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: loads the main scene, presses Play, solves the tutorial and the first level with a mirror,
/// and prints what happened.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Application.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "raytrace-" + Guid.NewGuid().ToString("N"));
        Console.WriteLine("Saving to " + Application.persistentDataPath);
        Scenes.Add();
        SceneManager.LoadScene(0);
        Engine.Step(3);

        Host.Click(Button("Play"));
        Play();
        Host.Click(Button("Next"));
        Play();
        Host.Click(Button("Next"));
        WaitForLevel();
        Console.WriteLine("Now playing " + GameCore.Instance.LevelLoader.CurrentLevel.PathId);

        var state = GameCore.Instance.PlayerState;
        Console.WriteLine("Levels passed: " + string.Join(", ", state.Get(d => d.LevelsDone)));
        Console.WriteLine("Saved state: " + File.ReadAllText(PlayerState.Path));
    }

    static void Play()
    {
        if (!WaitForLevel())
        {
            throw new Exception("The level did not load");
        }
        var name = Level.Instance.IsTutorial ? "the tutorial" : GameCore.Instance.LevelLoader.CurrentLevel.PathId;
        if (!Solve())
        {
            throw new Exception(name + " was not passed");
        }
        Console.WriteLine("Passed " + name);
        Engine.Step(5);
    }

    /// <summary>
    /// Steps until a level has loaded and started; false if none did.
    /// </summary>
    public static bool WaitForLevel()
    {
        return Host.StepUntil(() => Level.Instance && !Level.Instance.RayManager.LevelEnded && Level.Instance.GameInput);
    }

    /// <summary>
    /// Taps (0, 0), where a mirror solves the example's levels; false if the level did not end.
    /// </summary>
    public static bool Solve()
    {
        Host.Tap(Vector3.zero);
        return Host.StepUntil(() => Level.Instance.RayManager.LevelEnded);
    }

    public static Button Button(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.name == name);
    }
}
