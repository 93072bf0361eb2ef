/*
 * Checks placing elements by input. A tap on a floor tile places the selected stock element, or
 * rotates one already placed there. A level with no stock or no toolbar still loads. Dragging a
 * toolbar entry onto a tile places that element, and returning the element to the pool refunds its
 * count.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InputTests : Game
{
    [Fact]
    public void TapPlacesAMirrorThatTurnsTheBeamAndASecondTapRotatesIt()
    {
        // A second receiver, out of reach, keeps the level going.
        var level = PlayLevel(() => Scenes.Receiver(new Vector3(-2, 0.5f, 2), RayColor.Green));
        var receiver = Object.FindObjectsOfType<Receiver>().First(r => r.RayColor == RayColor.Red);
        var stock = level.MirrorsManager.Effectors[0];
        Assert.Equal(1, stock.Count);

        Host.Tap(Vector3.zero);
        // The tap takes the only mirror from stock, and the mirror turns the beam into the red
        // receiver.
        Assert.Equal(0, stock.Count);
        Assert.True(Host.StepUntil(() => receiver.Rays.Any(), 300));

        Host.Tap(Vector3.zero);
        Engine.Step(30);
        // A second tap on the same tile turns the mirror instead of placing another. The beam now
        // runs below z -2, away from the receiver, and the stock stays 0.
        Assert.Empty(receiver.Rays);
        Assert.Equal(0, stock.Count);
        Assert.True(level.RayManager.StartSegments[0].EndHit.ChildRay.End.z < -2);

        // The selection moved on to the deintersector; once it is spent too, a tap places nothing.
        Host.Tap(new Vector3(1, 0, -1));
        Host.Tap(new Vector3(2, 0, -1));
        Assert.Single(Object.FindObjectsOfType<Deintersector>());
        // The first tap places the deintersector; the second finds its stock spent, so tile (2, 0,
        // -1) stays empty.
        Assert.Empty(level.Grid.Tiles[new Vector3(2, 0, -1)].Values);
    }

    [Fact]
    public void ALevelWithNoStockOrNoToolbarLoadsAndATapPlacesNothing()
    {
        // An empty Effectors array leaves nothing to place.
        var level = PlayLevel(() => Object.FindObjectOfType<MirrorsManager>().Effectors = new UiMirrorData[0]);
        Host.Tap(Vector3.zero);
        Assert.Empty(level.Grid.Tiles[Vector3.zero].Values);

        Engine.Reset();
        Scenes.Add();
        Start();
        // The toolbar is removed before Play; the test passes if the level still loads.
        GameCore.Instance.GuiManager.Mirrors = null;
        Host.Click(Button("Play"));
        WaitForLevel();
    }

    [Fact]
    public void DragFromTheToolbarPlacesAnElementAndRemovingItRefundsTheStock()
    {
        var level = Play();
        var view = GameCore.Instance.GuiManager.Mirrors.GetComponentsInChildren<EffectorCountView>()
            .First(v => v.Data.Type == EffectorTypeEnum.Deintersector);
        var count = view.GetComponentInChildren<Text>(true);
        Assert.Equal("1", count.text);

        var tile = new Vector3(1, 0, 1);
        Host.Drag(view.gameObject, tile);
        var placed = Object.FindObjectOfType<Deintersector>();
        Assert.True(placed.transform.position == tile);
        Assert.Contains(placed.gameObject, level.Grid.Tiles[tile].Values);
        // The toolbar text and the stock count both drop to 0.
        Assert.Equal(("0", 0), (count.text, view.Data.Count));

        placed.ReturnToPool();
        // The refund shows after one step, in both the count and the text, and the tile no longer
        // holds the element.
        Engine.Step(1);
        Assert.Equal(("1", 1), (count.text, view.Data.Count));
        Assert.DoesNotContain(placed.gameObject, level.Grid.Tiles[tile].Values);
    }
}
