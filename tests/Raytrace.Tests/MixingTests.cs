/*
 * Plays small beam scenes and checks where RaySegments start, end and mix: crossing beams, a
 * deintersector at the crossing, beams meeting head-on, and a beam looped back by mirrors. Each
 * scene is built inside PlayLevel, and the test steps the engine until the expected segment
 * appears or a step limit runs out. The last test checks the RayRecipes mixing and split results
 * directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MixingTests : Game
{
    static RaySegment Beam(RayColor color)
    {
        // Returns the first live segment of that colour, or null if there is none.
        return Level.Instance.RayManager.AllSegments.FirstOrDefault(s => s.Color == color);
    }

    static bool Near(Vector3 a, float x, float z)
    {
        // Compares against a point on the y = 0.5 beam plane, with a tolerance of 0.01.
        return Vector3.Distance(a, new Vector3(x, 0.5f, z)) < 0.01f;
    }

    [Fact]
    public void CrossingBeamsMakeTheirMixUnlessADeintersectorStandsThere()
    {
        // A green beam starts at (1, -3) heading +z and crosses the level's red beam at (1, 0).
        PlayLevel(() => Scenes.Starter(new Vector3(1, 0.5f, -3), Vector3.forward, RayColor.Green));

        Assert.True(Host.StepUntil(() => Beam(RayColor.Yellow), 300));
        var yellow = Beam(RayColor.Yellow);
        Assert.True(Near(yellow.Start, 1, 0));
        Engine.Step(10);
        // The yellow mix leaves the crossing diagonally: its end satisfies x - 1 = z, for example
        // (3, 2).
        Assert.True(yellow.End.x > 2 && Mathf.Abs(yellow.End.x - 1 - yellow.End.z) < 0.01f);

        var tile = new Vector3(1, 0, 0);
        var deintersector = Object.Instantiate(ResourceManager.Objects.UserElement(EffectorTypeEnum.Deintersector), tile, Quaternion.identity);
        // The deintersector is placed on the floor tile under the crossing, at y = 0.
        deintersector.SetPosition(tile);
        Engine.Step(30);
        // The old yellow segment is destroyed, so its bool conversion is false.
        Assert.False(yellow);
        Assert.Null(Beam(RayColor.Yellow));
        // Red and green now run on past the crossing unmixed.
        Assert.True(Beam(RayColor.Red).End.x > 3 && Beam(RayColor.Green).End.z > 2);
    }

    [Fact]
    public void ALevelDeintersectorTakenAwayLetsTheBeamsMixAtTheNextTick()
    {
        // Captured from the setup lambda so the test can take it away later.
        Deintersector deintersector = null;
        PlayLevel(() =>
        {
            Scenes.Starter(new Vector3(3, 0.5f, -3), Vector3.forward, RayColor.Green);
            deintersector = Put<Deintersector>(3, 0);
        });
        // Waits until both beams have passed the crossing at (3, 0).
        Assert.True(Host.StepUntil(() => Beam(RayColor.Red).End.x > 4 && Beam(RayColor.Green).End.z > 1, 300));
        Assert.Null(Beam(RayColor.Yellow));

        // The crossing is checked, not solved, as the deintersector goes; the next tick makes the mix.
        deintersector.gameObject.SetActive(false);
        // Straight after deactivation only the red and green segments exist.
        Assert.Equal(2, Object.FindObjectsOfType<RaySegment>().Length);
        Assert.True(Host.StepUntil(() => Beam(RayColor.Yellow), 10));
        Assert.True(Near(Beam(RayColor.Yellow).Start, 3, 0));
    }

    [Fact]
    public void HeadOnBeamsMeetInABeamOfTheirMix()
    {
        // A blue beam fires left from (3, 0) toward the red one.
        PlayLevel(() => Scenes.Starter(new Vector3(3, 0.5f, 0), Vector3.left, RayColor.Blue));

        Assert.True(Host.StepUntil(() => Beam(RayColor.Magenta), 300));
        var mix = Beam(RayColor.Magenta);
        Assert.Equal(SourceTypeEnum.FrontHit, mix.SourceType);
        // The magenta segment starts where both beams end, at the origin.
        Assert.True(Near(mix.Start, 0, 0) && Near(Beam(RayColor.Red).End, 0, 0) && Near(Beam(RayColor.Blue).End, 0, 0));
    }

    [Fact]
    public void BeamsTouchingAtEndsDontCrossAndAChildMeetingItsParentEndsThere()
    {
        // Three mirrors lead the beam round and back across its own start.
        PlayLevel(() =>
        {
            // Mirrors stand at (1, 0) turned -90°, at (1, -2), and at (-1, -2) turned -90°.
            Put<Mirror>(1, 0, -90);
            Put<Mirror>(1, -2);
            Put<Mirror>(-1, -2, -90);
        });
        var segments = Level.Instance.RayManager.AllSegments;

        // Waits for four segments, with the last one ending on a hit.
        Assert.True(Host.StepUntil(() => segments.Count() == 4 && segments.Last().EndHit.Active, 300));
        // Ten more steps show that no extra segment appears from a crossing.
        Engine.Step(10);
        Assert.Equal(4, segments.Count());
        Assert.True(Near(segments.First().End, 1, 0));
        // The last segment stops at (-1, 0), on the first segment's path, rather than crossing it.
        Assert.True(Near(segments.Last().End, -1, 0));
    }

    [Fact]
    public void RecipesMixInAnyOrderAndSplitsReflectAllOrFail()
    {
        var recipes = ResourceManager.RayRecipes;
        // Order and repeats don't matter: Blue, Red, Red still gives Magenta.
        Assert.Equal(RayColor.Magenta, recipes.ResultColor(new[] { RayColor.Blue, RayColor.Red, RayColor.Red }));
        Assert.Equal(RayColor.White, recipes.ResultColor(new[] { RayColor.Green, RayColor.Blue, RayColor.Red }));
        Assert.Equal(RayColor.Green, recipes.ResultColor(new[] { RayColor.Green, RayColor.Green }));
        // A mix colour combined with its missing primary gives White.
        Assert.Equal(RayColor.White, recipes.ResultColor(new[] { RayColor.Yellow, RayColor.Blue }));

        RayColor absorbed, reflected;
        Assert.True(recipes.TrySolveSplit(RayColor.Red, RayColor.Red, out absorbed, out reflected));
        // Red with Red reflects all of it and absorbs nothing.
        Assert.Equal((RayColor.None, RayColor.Red), (absorbed, reflected));
        Assert.True(recipes.TrySolveSplit(RayColor.Cyan, RayColor.White, out absorbed, out reflected));
        Assert.Equal((RayColor.None, RayColor.Cyan), (absorbed, reflected));
        // Red with Blue fails, and both out values are set to None.
        Assert.False(recipes.TrySolveSplit(RayColor.Red, RayColor.Blue, out absorbed, out reflected));
        Assert.Equal((RayColor.None, RayColor.None), (absorbed, reflected));
    }
}
