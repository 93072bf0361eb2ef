/*
 * Checks that a red beam passes through an obstacle set to ignore red and is recorded on it, and
 * stops at a second obstacle two tiles further along x.
 */
using UnityEngine;
using Xunit;

public class BeamTests : Game
{
    [Fact]
    public void BeamGrowsThroughAnObstacleOfItsColourAndStopsAtAnother()
    {
        Obstacle glass = null, wall = null;
        var level = PlayLevel(() =>
        {
            glass = Put<Obstacle>(0, 0);
            glass.IgnoreColor = RayColor.Red;
            wall = Put<Obstacle>(2, 0);
        });
        var beam = level.RayManager.StartSegments[0];

        Assert.True(Host.StepUntil(() => beam.EndHit.Active, 300));
        Engine.Step(20);
        Assert.Same(wall, beam.EndHit.Effector);
        // The end must lie between 1.5 and the wall's x of 2, so the beam stops at or before the
        // wall rather than passing it.
        Assert.InRange(beam.End.x, 1.5f, 2f);
        Assert.Contains(beam, glass.Rays);
    }
}
