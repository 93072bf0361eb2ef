/*
 * Checks how placed effectors act on beams in levels built through PlayLevel's callback. A painter
 * recolours the beam it emits, and a director merges beams, turns through a drag and raises an
 * event when its last ray leaves. A receiver of the wrong colour shows a warning without ending
 * the level, and a timer counts down after its ray leaves. Each test waits for the beam with
 * Host.StepUntil, giving up after 300 steps, before it asserts anything.
 */
using System.Collections.Generic;
using System.Linq;
using Raytrace.GameInput;
using UnityEngine;
using Xunit;

public class EffectorTests : Game
{
    [Fact]
    public void PainterRecoloursTheBeamAfterIt()
    {
        var level = PlayLevel(() => Put<Painter>(0, 0).OutColor = RayColor.Blue);
        var beam = level.RayManager.StartSegments[0];

        // The child ray must exist and have grown past x 2 before its colour is read.
        Assert.True(Host.StepUntil(() => beam.EndHit.ChildRay && beam.EndHit.ChildRay.End.x > 2, 300));
        Assert.Equal(RayColor.Blue, beam.EndHit.ChildRay.Color);
        // The incoming beam stays red; only the ray after the painter takes blue.
        Assert.Equal(RayColor.Red, beam.Color);
    }

    [Fact]
    public void DirectorMergesBeamsTurnsByDragAndTellsWhenItsLastRayLeaves()
    {
        Director director = null;
        Receiver diagonal = null;
        PlayLevel(() =>
        {
            // A green starter at z -3 shooting along +z gives the director a second incoming beam.
            Scenes.Starter(new Vector3(0, 0.5f, -3), Vector3.forward, RayColor.Green);
            diagonal = Scenes.Receiver(new Vector3(2, 0.5f, 2), RayColor.Yellow);
            director = Put<Director>(0, 0, 90);
            // Joined as the scene's inspector would: drags steer the view, its end turns the director.
            var view = Host.Child(director.gameObject, "DragView").AddComponent<PainterDragView>();
            view.OnEnd = new FloatEvent();
            view.OnEnd.AddListener(y => director.Rotation = y);
            var drag = director.gameObject.AddComponent<GestureDrag>();
            drag.OnDragEvent.AddListener(view.UpdatePos);
            drag.OnDragEnd.AddListener(p => view.gameObject.SetActive(false));
        });

        // The director must hold both rays, with its output grown past x 4, before the merged
        // colour and direction are checked.
        Assert.True(Host.StepUntil(() => director.Rays.Count == 2 && director.ChildRay.End.x > 4, 300));
        Assert.Equal(RayColor.Yellow, director.ChildRay.Color);
        Assert.True(director.ChildRay.Ray.direction == Vector3.right);

        Host.Drag(director.gameObject, new Vector3(1, 0, 1.3f));
        // The drag to (1, 0, 1.3) is expected to leave the director at a yaw of 45 degrees, so the
        // output points along (1, 0, 1) normalised.
        Assert.Equal(45, director.transform.eulerAngles.y, 3);
        Assert.True(director.ChildRay.Ray.direction == new Vector3(1, 0, 1).normalized);
        // The output regrows from the director along its new line until the receiver there takes it.
        Assert.True(Host.StepUntil(() => diagonal.Rays.Any(), 300));
        // The output's end lies within 0.5 of the diagonal receiver at (2, 0.5, 2).
        Assert.InRange(Vector3.Distance(director.ChildRay.End, diagonal.transform.position), 0, 0.5f);

        var outs = 0;
        director.OnLastRayOut.AddListener(() => outs++);
        var starters = Object.FindObjectsOfType<RayStarter>();
        // With one starter off, a ray still reaches the director, so no event fires; turning off
        // the second leaves none, and the event fires once.
        starters[0].On = false;
        Engine.Step(2);
        Assert.Equal(0, outs);
        starters[1].On = false;
        Engine.Step(2);
        Assert.Equal(1, outs);
    }

    [Fact]
    public void ReceiverOfAnotherColourWarnsAndTheLevelGoesOn()
    {
        var level = PlayLevel(() =>
        {
            var only = Object.FindObjectOfType<Receiver>();
            only.RayColor = RayColor.Green;
            only.transform.position = new Vector3(2, 0.5f, 0);
        });
        // The receiver's wrong-colour effect is a child of its view and starts hidden.
        var warning = Object.FindObjectOfType<Receiver>().transform.Find("View/WrongColorFX").gameObject;
        Assert.False(warning.activeSelf);

        // The red beam reaches the green receiver; ten more steps give the warning time to appear.
        Assert.True(Host.StepUntil(() => level.RayManager.StartSegments[0].EndHit.Active, 300));
        Engine.Step(10);
        Assert.True(warning.activeSelf);
        Assert.False(level.RayManager.LevelEnded);
    }

    [Fact]
    public void TimerCountsDownOnceItsRayLeavesAndRunsOut()
    {
        Timer timer = null;
        PlayLevel(() =>
        {
            timer = Put<Timer>(0, 0);
            timer.RayColor = RayColor.Red;
            timer.DelaySeconds = 1;
        });
        var texts = new List<string>();
        var ranOut = 0;
        timer.SetTimerText.AddListener(texts.Add);
        timer.OnTimeRanOut.AddListener(() => ranOut++);

        // Waits until the timer holds a ray; while it is lit, no countdown text is sent.
        Assert.True(Host.StepUntil(() => timer.Ray, 300));
        Engine.Step(10);
        Assert.Empty(texts);

        Object.FindObjectOfType<RayStarter>().On = false;
        Engine.Step(45);
        // With DelaySeconds 1, the texts sent over 45 steps run from 1.0 down to 0.1, and only the
        // first and last are compared, as doubles.
        Assert.Equal(new[] { 1.0, 0.1 }, new[] { texts.First(), texts.Last() }.Select(double.Parse));
        Assert.Equal(0, ranOut);
        Engine.Step(10);
        // The run-out event fires only in the ten steps after the count reaches 0.1.
        Assert.Equal(1, ranOut);
    }
}
