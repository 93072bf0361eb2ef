using System.IO;
using RayTrace.GUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests : Game
{
    [Fact]
    public void StartLoadsIntroAndCreatesPlayerState()
    {
        Start();

        Assert.True(GameCore.Instance);
        Assert.True(File.Exists(PlayerState.Path));
        Assert.Equal("Box1/Level01", GameCore.PlayerPrefsHelper.LastLevelId);
        Assert.Equal("Play", Assert.Single(Object.FindObjectsOfType<Button>()).name);

        // A second main scene's GameCore goes at once, and loads no second intro.
        var core = GameCore.Instance;
        SceneManager.LoadSceneAsync(0, LoadSceneMode.Additive);
        Engine.Step(3);
        Assert.Same(core, GameCore.Instance);
        Assert.Single(Object.FindObjectsOfType<Button>());

        // On a later start, a last level that names no level (one removed since) goes back to the first.
        Engine.Reset();
        Scenes.Add();
        GameCore.PlayerPrefsHelper.LastLevelId = "Box9/Level01";
        Start();
        Assert.Equal("Box1/Level01", GameCore.PlayerPrefsHelper.LastLevelId);
    }
}
