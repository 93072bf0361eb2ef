/*
 * Checks the hint panel. The first hint shown in a level raises OnNewHintUsed once, and later Show
 * and Next presses step through that level's hint pages. A hint used in one level starts a
 * cooldown that blocks the hint button in the next level. Hint finds the LevelHint among the level
 * scene's root objects.
 */
using System;
using System.Linq;
using RayTrace.GUI;
using UnityEngine;
using Xunit;

public class HintTests : Game
{
    [Fact]
    public void HintShowsOncePerLevelAndStartsCooldown()
    {
        Start();
        FlowTests.PlayAt("Box1/Level01");
        var used = 0;
        GameCore.Instance.OnNewHintUsed.AddListener(() => used++);
        var hint = Hint;
        // Next before any hint shows the first; Show starts again from it.
        Host.Click(Button("NextHint"));
        Host.Click(Button("ShowHint"));
        Host.Click(Button("ShowHint"));
        Assert.Equal(1, used);
        Assert.True(hint.gameObject.activeSelf);
        // The level has two hint pages, and only the first is visible.
        Assert.Equal(new[] { true, false }, Array.ConvertAll(hint.Hints, h => h.activeSelf));

        Host.Click(Button("NextHint"));
        Assert.Equal(new[] { false, true }, Array.ConvertAll(hint.Hints, h => h.activeSelf));
        Host.Click(Button("NextHint"));
        // Next past the last page plays the OUT animation; one more Next hides every page.
        Assert.Equal(Animator.StringToHash("OUT"), hint.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).shortNameHash);
        Host.Click(Button("NextHint"));
        Assert.DoesNotContain(hint.Hints, h => h.activeSelf);

        Solve();
        FlowTests.Load(Button("Next"));
        var timer = GameCore.Instance.GuiManager.HintPanel.HintTimer;
        Assert.False(timer.HintBtn0.interactable);
        Assert.True(timer.Root.activeSelf);
        // During the cooldown a direct ShowHint call shows nothing and counts no new hint.
        GameCore.Instance.GuiManager.HintPanel.ShowHint();
        Assert.False(Hint.gameObject.activeSelf);
        Assert.Equal(1, used);
    }

    static LevelHint Hint => Level.Instance.gameObject.scene.GetRootGameObjects().Select(g => g.GetComponent<LevelHint>()).First(h => h);

    [Fact]
    public void HintEnabledByLevelAndCooldown()
    {
        Start();
        var panel = GameCore.Instance.GuiManager.HintPanel;
        Assert.False(panel.HintTimer.HintEnabled());

        State.Set(s =>
        {
            s.HintLevelId = "Box1/Level02";
            s.HintTimeStamp = DateTime.UtcNow.AddSeconds(-10);
        });
        FlowTests.PlayAt("Box1/Level01");
        // A hint used 10 seconds ago on another level keeps hints off here.
        Assert.False(panel.HintTimer.HintEnabled());
        // The level id is compared without case, so the lower-case id for this level turns hints
        // on.
        State.Set(s => s.HintLevelId = "box1/level01");
        Assert.True(panel.HintTimer.HintEnabled());

        State.Set(s =>
        {
            s.HintLevelId = "Box1/Level02";
            s.HintTimeStamp = DateTime.UtcNow.AddSeconds(-301);
        });
        // Toggling the panel off and on precedes the check, which expects the 301-second-old stamp
        // to have ended the cooldown.
        panel.gameObject.SetActive(false);
        panel.gameObject.SetActive(true);
        Assert.True(panel.HintTimer.HintEnabled());
    }
}
