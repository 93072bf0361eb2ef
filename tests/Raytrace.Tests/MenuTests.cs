/*
 * Checks the level menu, the rate prompt, the sound toggle and the window stack by driving the
 * game through the Game base's Start, Play and Solve helpers and FlowTests' click-and-load
 * helpers. Each test sets up saved state or prefs first, then acts, then reads scene objects back.
 * The window test works on bare WindowBase objects and empties the static open list before it
 * starts.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenuTests : Game
{
    [Fact]
    public void LevelSlotsShowNumbersMarksAndLoad()
    {
        Start();
        // Level01 is marked done before play starts, so slot 0 should show the Complete mark.
        State.Set(s => s.LevelsDone.Add("Box1/Level01"));
        // Playing Level02 makes slot 1 the Current slot.
        FlowTests.PlayAt("Box1/Level02");
        Host.Click(Button("Levels"));
        var gui = GameCore.Instance.GuiManager;
        var slots = gui.LevelSlots;
        // Opening Levels should leave the panel at index 2 active.
        Assert.True(gui.StatePanels[2].activeSelf);

        Assert.Equal(new[] { "1", "2", "3", "1", "2" }, slots.Take(5).Select(s => s.Texts[0].text));
        Assert.Equal(new[] { false, true, false, false, false }, slots.Take(5).Select(s => Mark(s, "Current")));
        Assert.Equal(new[] { true, false, false, false, false }, slots.Take(5).Select(s => Mark(s, "Complete")));
        // Slot 5 has no level behind it, so it stays inactive.
        Assert.False(slots[5].gameObject.activeSelf);

        FlowTests.Load(slots[3]);
        Assert.Equal("Box2/Level01", GameCore.Instance.LevelLoader.CurrentLevel.PathId);
    }

    /// <summary>
    /// Reads whether the named child of the slot is active. Transform.Find returns null for a
    /// missing child, so a missing mark throws here rather than reading as false.
    /// </summary>
    static bool Mark(Component slot, string name) => slot.transform.Find(name).gameObject.activeSelf;

    [Fact]
    public void RatePromptAfterEnoughPassesUntilDontAsk()
    {
        Play();
        // Seeds the tracker's pass total at 1 before the first solve, so the count the prompt
        // depends on starts from there.
        Object.FindObjectOfType<ProgressTracker>().PassedTotal = 1;
        Solve();
        FlowTests.Load(Button("Next"));
        Solve();
        Assert.Equal(0, RateUsCount());

        GameCore.PlayerPrefsHelper.DontAskToRate = true;
        FlowTests.Load(Button("Next"));
        Solve();
        Assert.Equal(1, RateUsCount());

        FlowTests.Load(Button("Next"));
        Solve();
        // A further pass adds no second RateUs window, so the count stays at 1.
        Assert.Equal(1, RateUsCount());
    }

    /// <summary>
    /// Windows are matched by the "(Clone)" suffix that Unity gives to instantiated copies.
    /// </summary>
    static int RateUsCount() => Object.FindObjectsOfType<WindowBase>().Count(w => w.name == "RateUs(Clone)");

    [Fact]
    public void SoundToggleMutesAndIsRestoredOnStart()
    {
        Start();
        var sound = Object.FindObjectOfType<SoundCallback>();
        Host.Click(sound.Toggle);
        // Muting sets the listener volume to 0 and also writes SoundOff=1 to PlayerPrefs.
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("SoundOff"));

        // The scene is rebuilt while PlayerPrefs is kept, so the second Start can only learn the
        // mute from the stored flag.
        Engine.Reset();
        Scenes.Add();
        AudioListener.volume = 1;
        Start();
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(Object.FindObjectOfType<SoundCallback>().Toggle.isOn);
    }

    [Fact]
    public void WindowsStackHideAndCloseOthers()
    {
        // The open list is static and outlives earlier tests' objects.
        ((IList)typeof(WindowBase).GetField("_allOpened", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        var w = Enumerable.Range(0, 4).Select(i => new GameObject("W" + i).AddComponent<WindowBase>()).ToArray();

        w[0].Show();
        w[1].Show();
        w[0].Close();
        // w1 was shown while w0 was open, so it is stacked on w0 and closes along with it.
        Assert.False(w[1].Active);

        w[2].Show();
        // HideOthers hides w2 rather than closing it, and closing w3 brings w2 back.
        w[3].Show(WindowBase.ShowOptions.HideOthers);
        Assert.False(w[2].Active);
        w[3].Close();
        Assert.True(w[2].Active);

        w[1].Show();
        // CloseOthers closes every other open window; it does not just hide them.
        w[0].Show(WindowBase.ShowOptions.CloseOthers);
        Assert.False(w[2].Active || w[1].Active);
        Assert.True(w[0].Active);

        // Stacked, closed and shown again on its own, a window stays when its old parent closes.
        w[1].Show();
        w[1].Close();
        w[1].Show(WindowBase.ShowOptions.CloseOthers);
        Assert.True(w[1].Active && !w[0].Active);

        // A window shown twice and closed once, or hidden and then closed, is not shown again by a later close.
        w[2].Show();
        w[2].Show();
        w[2].Close();
        w[3].Show(WindowBase.ShowOptions.HideOthers);
        w[3].Close();
        Assert.True(w[1].Active && !w[2].Active);
        w[1].Close();
        w[3].Show();
        w[3].Close();
        Assert.False(w[1].Active);

        // Two windows stacked on each other close together.
        w[0].Show();
        w[1].Show();
        w[0].Show();
        w[0].Close();
        Assert.False(w[0].Active || w[1].Active);
    }
}
