/*
 * Checks the game flow from the intro through the levels. PlayAt marks the tutorial passed, stores
 * a last-played level id and presses Play. Load clicks a button, steps once and waits for the new
 * level, and other test classes use both helpers. The tests cover the order of tutorial and saved
 * level, saving and the level-end panel, and Next across boxes with the box-unlock and box-locked
 * popups. They also cover skip, restart, force-next and pausing.
 */
using System.IO;
using System.Linq;
using RayTrace.GUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlowTests : Game
{
    // Passes the tutorial and plays the level given from the intro.
    public static Level PlayAt(string id)
    {
        // Setting TutorialPassed first stops Play from opening the tutorial, which a fresh state
        // gives, as PlayLoadsTutorialThenSavedLevel shows.
        State.Set(s => s.TutorialPassed = true);
        GameCore.PlayerPrefsHelper.LastLevelId = id;
        return Load(Button("Play"));
    }

    public static Level Load(Component button)
    {
        Host.Click(button);
        Engine.Step(1);
        return WaitForLevel();
    }

    /// <summary>
    /// The path id of the level the loader now holds, such as "Box1/Level02".
    /// </summary>
    static string LevelId => GameCore.Instance.LevelLoader.CurrentLevel.PathId;

    [Fact]
    public void PlayLoadsTutorialThenSavedLevel()
    {
        Assert.True(Play().IsTutorial);
        Solve();
        Assert.True(State.Get(s => s.TutorialPassed));

        // After the reset and re-adding the scenes, the passed tutorial is expected to persist, so
        // Play opens the stored level instead.
        Engine.Reset();
        Scenes.Add();
        GameCore.PlayerPrefsHelper.LastLevelId = "Box1/Level02";
        Assert.False(Play().IsTutorial);
        Assert.Equal("Box1/Level02", LevelId);
    }

    [Fact]
    public void LitReceiverSavesLevelAndShowsLevelEnd()
    {
        Start();
        PlayAt("Box1/Level01");
        Solve();

        // Reads the state file straight from disk, so the check covers what was written and not
        // only the state in memory.
        var saved = JsonUtility.FromJson<PlayerState.Data>(File.ReadAllText(PlayerState.Path));
        Assert.Equal(new[] { "Box1/Level01" }, saved.LevelsDone);
        // After a solve, StatePanels index 1 is shown and index 0 is hidden.
        Assert.True(GameCore.Instance.GuiManager.StatePanels[1].activeSelf);
        Assert.False(GameCore.Instance.GuiManager.StatePanels[0].activeSelf);
    }

    [Fact]
    public void NextLoadsNextLevelAndUnlocksBox()
    {
        Start();
        PlayAt("Box1/Level01");
        Solve();
        Load(Button("Next"));
        Assert.Equal("Box1/Level02", LevelId);
        var popup = GameCore.Instance.GuiManager.BoxUnlocked;
        // Box1/Level02 is still in box 1, so no unlock popup appears.
        Assert.False(popup.gameObject.activeSelf);

        Solve();
        // Solving Box1/Level02 unlocks Box2, and the popup names box 2.
        Assert.Contains("Box2", State.Get(s => s.BoxesUnlocked));
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("2", popup.BoxNumber.text);

        // A box already open is not announced again.
        Host.Click(popup.transform.Find("Close"));
        Load(Button("Next"));
        Solve();
        // Solving Box1/Level03 adds nothing, because each box is listed once, in unlock order.
        Assert.Equal(new[] { "Box1", "Box2" }, State.Get(s => s.BoxesUnlocked));
        Assert.False(popup.gameObject.activeSelf);

        // The last level is its own next level.
        Load(Button("Next"));
        Solve();
        Load(Button("Next"));
        // Box1/Level03 leads to Box2/Level01 and then Box2/Level02.
        Assert.Equal("Box2/Level02", LevelId);
        Solve();
        Assert.Contains("Box2/Level02", State.Get(s => s.LevelsDone));
        Assert.True(GameCore.Instance.GuiManager.StatePanels[1].activeSelf);
        Load(Button("Next"));
        Assert.Equal("Box2/Level02", LevelId);
    }

    [Fact]
    public void NextIntoLockedBoxShowsLevelsLeft()
    {
        Start();
        PlayAt("Box1/Level01");
        Host.Click(Button("Levels"));
        // Slot index 2 opens Box1/Level03 and leaves Level02 unplayed.
        Load(GameCore.Instance.GuiManager.LevelSlots[2]);
        Assert.Equal("Box1/Level03", LevelId);
        Solve();

        Host.Click(Button("Next"));
        // Next loads no level here, so the test steps instead of waiting for one.
        Engine.Step(100);
        var popup = GameCore.Instance.LevelLoader.NextBoxLockedPopup;
        Assert.True(popup.gameObject.activeSelf);
        // Box1/Level01 and Level03 are done, so of box 1's three levels only Level02 is left, and
        // the popup shows 1.
        Assert.Equal("1", popup.LevelsLeft.text);
        Assert.Equal("Box1/Level03", LevelId);
        Assert.DoesNotContain("Box2", State.Get(s => s.BoxesUnlocked));
    }

    [Fact]
    public void SkipTutorialRestartAndForceNext()
    {
        Assert.True(Play().IsTutorial);
        Assert.False(GameCore.Instance.GuiManager.GameMenu.activeSelf);
        var level = Load(Button("Skip"));
        Assert.True(State.Get(s => s.TutorialPassed));
        Assert.Equal("Box1/Level01", LevelId);

        // The placed mirror's refund goes to the old level, so the restarted one keeps its own stock.
        Host.Tap(Vector3.zero);
        // Restart makes a new Level, and the old one is destroyed, so Unity's bool conversion of
        // it gives false.
        Assert.NotSame(level, Load(Button("Restart")));
        Assert.False(level);
        Assert.Equal("Box1/Level01", LevelId);
        var stock = Level.Instance.MirrorsManager.Effectors[0];
        var view = GameCore.Instance.GuiManager.Mirrors.GetComponentsInChildren<EffectorCountView>().First(v => v.Data == stock);
        // Both the toolbar text and the stock read 1 again.
        Assert.Equal(("1", 1), (view.GetComponentInChildren<Text>(true).text, stock.Count));

        // ForceNext marks the level done and shows the end panel without any solve.
        Host.Click(Button("ForceNext"));
        Assert.Contains("Box1/Level01", State.Get(s => s.LevelsDone));
        Assert.True(GameCore.Instance.GuiManager.StatePanels[1].activeSelf);
    }

    [Fact]
    public void PauseAndBlurStopsRaysAndPlaysBlur()
    {
        Start();
        PlayAt("Box1/Level01");
        var ray = Object.FindObjectOfType<RayStarter>().Ray;
        var blur = GameCore.Instance.GuiManager.BlurEffect.Animator;
        var pause = Object.FindObjectsOfType<Toggle>().First(t => t.name == "Pause");
        Engine.Step(5);
        // Before the pause, the blur animator rests in its OUT state.
        Assert.Equal(Animator.StringToHash("OUT"), blur.GetCurrentAnimatorStateInfo(0).shortNameHash);

        Host.Click(pause);
        var length = ray.Length;
        Engine.Step(5);
        // Pausing sets timeScale to 0.001 rather than 0, and the ray's length does not change over
        // 5 steps.
        Assert.Equal(0.001f, Time.timeScale);
        Assert.Equal(Animator.StringToHash("IN"), blur.GetCurrentAnimatorStateInfo(0).shortNameHash);
        Assert.Equal(length, ray.Length);

        Host.Click(pause);
        Engine.Step(5);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Animator.StringToHash("OUT"), blur.GetCurrentAnimatorStateInfo(0).shortNameHash);
        // After unpausing, time runs at 1 again and the ray grows past its paused length.
        Assert.True(ray.Length > length);
    }
}
