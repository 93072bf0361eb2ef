/*
 * Covers small runtime helpers: the logger's message lists, start-up localisation, reparenting on
 * destroy, animator transition listeners, the counted and repeated event thresholds, and the
 * played-time tracker. Most tests build bare GameObjects and advance the engine by hand with
 * Engine.Step. The localisation test rebuilds the scene and restores the system language
 * afterwards.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MiscTests : Game
{
    [Fact]
    public void LoggerKeepsMessagesAndExceptions()
    {
        Start();
        var logger = RaytraceLogger.Instance;
        Debug.Log("hello");
        // The format placeholder stays as written; the message is not formatted.
        Debug.LogError("bad {0}");
        Debug.LogException(new InvalidOperationException("boom"));
        Assert.Contains(logger.LogOnly, m => m.Message == "hello");
        // Exactly one error entry is expected. The logged exception lands in Exceptions, not in
        // ErrorsOnly.
        Assert.Equal("bad {0}", Assert.Single(logger.ErrorsOnly).Message);
        Assert.Equal("boom", Assert.Single(logger.Exceptions).Message);
    }

    [Fact]
    public void LocalisationReplacesTextOnlyInRussian()
    {
        Start();
        Assert.Equal("Play", Button("Play").GetComponentInChildren<Text>().text);

        Engine.Reset();
        Scenes.Add();
        // The language must be set before Start, because the text is replaced during start-up. The
        // finally block restores English even if Start throws, so later tests are not affected.
        Application.systemLanguage = SystemLanguage.Russian;
        try
        {
            Start();
        }
        finally
        {
            Application.systemLanguage = SystemLanguage.English;
        }
        Assert.Equal("Играть", Button("Play").GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void UnparentOnDestroyKeepsAndShowsTarget()
    {
        var parent = new GameObject("Parent");
        var target = Host.Child(parent, "Target");
        target.SetActive(false);
        parent.AddComponent<UnparentOnDestroy>().Unparent = target.transform;

        // Unity defers Destroy to the end of the frame, so one step is needed before checking.
        UnityEngine.Object.Destroy(parent);
        Engine.Step(1);
        // Unity's bool conversion is false for a destroyed object.
        Assert.False(parent);
        // The target survives, is switched back on and sits at the root of the scene.
        Assert.True(target && target.activeSelf);
        Assert.Null(target.transform.parent);
    }

    [Fact]
    public void TransitionListenerAndDisableAfter()
    {
        var go = new GameObject("Animated");
        // The object stays inactive until both listeners have their states and handlers set.
        go.SetActive(false);
        var animator = go.AddComponent<Animator>();
        animator.States = new[] { "A", "B", "C" };
        var exact = go.AddComponent<AnimatorTransitionListener>();
        // This listener has no StateA, so any transition that ends in B counts for it.
        var wildcard = go.AddComponent<AnimatorTransitionListener>();
        exact.StateA = "A";
        exact.StateB = wildcard.StateB = "B";
        int exactEnds = 0, wildcardEnds = 0;
        exact.OnEnd.AddListener(() => exactEnds++);
        wildcard.OnEnd.AddListener(() => wildcardEnds++);
        go.SetActive(true);

        animator.SetTransition("A", "B");
        Engine.Step(1);
        animator.SetTransition("C", "B");
        Engine.Step(1);
        animator.SetTransition("A", "C");
        Engine.Step(1);
        // A→B counts for both listeners, C→B only for the wildcard and A→C for neither, which
        // gives (1, 2).
        Assert.Equal((1, 2), (exactEnds, wildcardEnds));

        animator.Behaviours.Add(ScriptableObject.CreateInstance<DisableAfter>());
        animator.Play("B");
        // Entering B runs the DisableAfter behaviour, which deactivates the object.
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void CountedAndRepeatedEventThresholds()
    {
        var counted = new CountedEvent { TargetCounts = new[] { 2, 4 } };
        var seen = "";
        for (int i = 1; i <= 4; i++)
        {
            counted.Inc();
            // Trace: count 1 gives "--", count 2 gives "T-", count 3 gives "-P" and count 4 gives
            // "TP". IsTrigger is true only when the count equals a target; TargetCountPassed
            // becomes true once the count has gone past 2.
            seen += (counted.IsTrigger ? "T" : "-") + (counted.TargetCountPassed ? "P" : "-");
        }
        Assert.Equal("--T--PTP", seen);
        Assert.True(counted.CheckTrigger(4));

        var repeated = new RepeatedEvent { RepeatEvery = 2 };
        var reached = 0;
        repeated.OnCountReached.AddListener(() => reached++);
        for (int i = 0; i < 5; i++)
        {
            repeated.Inc();
        }
        // Five increments with RepeatEvery 2 fire at counts 2 and 4; count 5 is not a trigger.
        Assert.Equal(2, reached);
        Assert.False(repeated.IsTrigger);
        // With RepeatEvery 0 the event never triggers.
        var off = new RepeatedEvent { RepeatEvery = 0 };
        off.Inc();
        Assert.False(off.IsTrigger);
    }

    [Fact]
    public void PlayedTimeTrackerFlushesRealTime()
    {
        var tracker = new TotalPlayedTimeTracker();
        // At a time scale of 0.001, fifty steps still flush about one second, so the tracker must
        // count unscaled time.
        Time.timeScale = 0.001f;
        Engine.Step(50);
        Assert.Equal(1, tracker.Flush().TotalSeconds, 3);
        // A flush resets the tracker, so an immediate second flush is near zero.
        Assert.Equal(0, tracker.Flush().TotalSeconds, 3);
    }
}
