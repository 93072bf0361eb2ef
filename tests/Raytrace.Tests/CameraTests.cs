/*
 * Drives the game camera with simulated input. Frame sets the mouse position, sends one drag or
 * end-drag event to the level's input object, and then advances one engine step. Pinch places two
 * touches a given distance apart around the screen point (640, 360) and runs a frame. The tests
 * check that panning follows the pointer and is held by elastic and strict borders. They also
 * check that pinch zoom is bounded and eases back, and that the borders' size and centre follow
 * the floor slots.
 */
using Raytrace.GameInput;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class CameraTests : Game
{
    /// <summary>
    /// One frame of a drag over the floor: the pointer at screen point, the event to the level's GestureDrag.
    /// </summary>
    static void Frame(Vector3 screen, bool end = false)
    {
        Input.mousePosition = screen;
        var target = Level.Instance.GameInput.gameObject;
        var pointer = new PointerEventData(EventSystem.current) { position = screen };
        if (end)
        {
            ExecuteEvents.Execute(target, pointer, ExecuteEvents.endDragHandler);
        }
        else
        {
            ExecuteEvents.Execute(target, pointer, ExecuteEvents.dragHandler);
        }
        Engine.Step(1);
    }

    static void Pinch(float distance)
    {
        // The touches sit symmetrically about x 640, so only their spacing changes between calls;
        // for example, 40 puts them at x 620 and 660.
        Input.SetTouches(new Touch { position = new Vector2(640 - distance / 2, 360) }, new Touch { position = new Vector2(640 + distance / 2, 360) });
        // Keeps the pointer where it was, so only the touch spacing differs from the previous
        // frame.
        Frame(Input.mousePosition);
    }

    [Fact]
    public void DragPansTheRigAndBordersPullItBack()
    {
        var rig = Play().GameInput.GameCamera.CameraRig;
        // Screen points of world x 0 to 12 on the floor line, all taken before the drag moves the
        // camera, so each one still marks the original world position.
        var screen = new Vector3[13];
        for (int x = 0; x < screen.Length; x++)
        {
            screen[x] = Camera.main.WorldToScreenPoint(new Vector3(x, 0, 0));
        }
        Input.SetMouseButton(0, true);
        for (int x = 0; x <= 5; x++)
        {
            Frame(screen[x]);
        }
        // Dragging from where world x 0 appeared to where x 5 appeared moves the rig 5 the
        // opposite way, to -5.
        Assert.Equal(-5, rig.position.x, 2);

        // The elastic box reaches 7 from the board's centre, the strict one 9.
        for (int x = 6; x < screen.Length; x++)
        {
            Frame(screen[x]);
        }
        // Twelve units of drag would reach -12, but the rig is held at -9.
        Assert.Equal(-9, rig.position.x, 2);

        Input.SetMouseButton(0, false);
        Frame(Input.mousePosition, true);
        // After release, 150 steps are expected to let the elastic border pull the rig back to
        // about -7.
        Engine.Step(150);
        Assert.InRange(rig.position.x, -7.02f, -6.8f);
    }

    [Fact]
    public void PinchZoomsAndZoomBordersEaseItBack()
    {
        var camera = Play().GameInput.GameCamera;
        Assert.Equal(10, camera.CurrentZoom, 3);

        Pinch(40);
        Pinch(80);
        // Widening the touches from 40 to 80 apart leaves zoom at 8, and it stays there for 20
        // more steps while the touches remain down.
        Assert.Equal(8, camera.CurrentZoom, 3);
        Engine.Step(20);
        Assert.Equal(8, camera.CurrentZoom, 3);

        Input.SetTouches();
        Frame(Input.mousePosition, true);
        Engine.Step(150);
        // Once the touches lift and the drag ends, zoom is expected back at 10 within 150 steps.
        Assert.Equal(10, camera.CurrentZoom, 1);
    }

    [Fact]
    public void AGridChangeMovesTheBorders()
    {
        var borders = Play().GameInput.CameraBorders;
        // The starting board gives a 14 by 14 box centred on the origin.
        Assert.True(borders.Size == new Vector2(14, 14) && borders.transform.position == Vector3.zero);

        // A step before each change makes it the first change in its frame.
        Engine.Step(1);
        var slot = new GameObject("FloorSlot");
        slot.transform.position = new Vector3(6, 0, 0);
        slot.AddComponent<FloorSlot>();
        // The slot at x 6 grows the box on x to 18 while its left edge stays at -7, so its centre
        // moves to 2 (2 - 9 = -7, 2 + 9 = 11).
        Assert.True(borders.Size == new Vector2(18, 14) && borders.transform.position == new Vector3(2, 0, 0));

        Engine.Step(1);
        slot.SetActive(false);
        // Deactivating the slot restores the original box at once.
        Assert.True(borders.Size == new Vector2(14, 14) && borders.transform.position == Vector3.zero);

        // A second change in the same frame is taken in the next.
        Engine.Step(1);
        slot.SetActive(true);
        Object.Instantiate(slot, new Vector3(0, 0, 6), Quaternion.identity);
        Engine.Step(1);
        // Both slots now count: x and z each grow to 18, and the centre moves 2 along each of
        // those axes.
        Assert.True(borders.Size == new Vector2(18, 18) && borders.transform.position == new Vector3(2, 0, 2));
    }

    [Fact]
    public void ZoomBordersAreElasticInsideAndStrictOutside()
    {
        var input = Play().GameInput;
        float elastic, strict;
        // Each row holds a zoom, the clamp type expected there, and the elastic and strict deltas
        // from ZoomBorderDelta. Zoom 3 lies 7 under 10 and 2 under 5, and zoom 22 lies 7 over 15
        // and 2 over 20. So the elastic range is 10 to 15 and the strict range is 5 to 20.
        foreach (var (zoom, type, e, s) in new[]
        {
            (12f, CameraBorders.ClampTypeEnum.None, 0f, 0f),
            (8f, CameraBorders.ClampTypeEnum.Elastic, -2f, 0f),
            (3f, CameraBorders.ClampTypeEnum.Strict, -7f, -2f),
            (22f, CameraBorders.ClampTypeEnum.Strict, 7f, 2f)
        })
        {
            input.GameCamera.SetCameraZoom(zoom);
            Assert.Equal((type, e, s), (input.CameraBorders.ZoomBorderDelta(out elastic, out strict), elastic, strict));
        }
        // Zoom is still 22 from the last row, and a strict clamp is expected to bring it to 20,
        // which is 22 minus the strict delta of 2.
        input.CameraBorders.TryClamp(true);
        Assert.Equal(20, input.GameCamera.CurrentZoom);
    }
}
