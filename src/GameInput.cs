/*
 * Wires the gesture components, camera and camera borders together and drives them each frame.
 * Drag gestures only raise a flag; LateUpdate then runs any pending border rebuild, camera input
 * for flagged frames, inertia and border clamping, in that order. Border bounds follow the level
 * grid, rebuilt whenever it reports a change.
 */
using System.Linq;
using Raytrace.GameInput;
using UnityEngine;

public class GameInput : MonoBehaviour
{
    public CameraStuff     CameraStuff;
    public GameCamera      GameCamera;
    public CameraBorders   CameraBorders;
    public GestureDrag     Drag;
    public GestureTap      Tap;
    private BoxCollider    _boxCollider;
    private int            _lastFrameUpdated;
    private bool           _input;
    private bool           _bordersPending;

    /// <summary>
    /// Removes every listener on both drag events, not only the ones Init added.
    /// </summary>
    protected void OnDisable()
    {
        Drag.OnDragEvent.RemoveAllListeners();
        Drag.OnDragEnd.RemoveAllListeners();
        GameCore.Instance.CurrentLevel.Grid.OnGridChanged.RemoveListener(UpdateBorders);
    }

    /// <summary>
    /// Order matters: GameCamera must exist before CameraBorders.Init looks it up, and the rig Init
    /// creates must exist before the shadow projector is parented to it, after which the projector
    /// follows the rig.
    /// </summary>
    public GameInput Init()
    {
        GameCore.Instance.CurrentLevel.Grid.OnGridChanged.AddListener(UpdateBorders);
        Drag = gameObject.GetOrAddComponent<GestureDrag>();
        Tap = gameObject.GetOrAddComponent<GestureTap>();

        CameraStuff = FindObjectOfType<CameraStuff>();
        GameCamera = CameraStuff.gameObject.GetOrAddComponent<GameCamera>();

        Drag.OnDragEvent.AddListener(PostponeInput);
        Drag.OnDragEnd.AddListener(PostponeInput);
        
        CameraBorders = gameObject.GetOrAddComponent<CameraBorders>().Init();

        CameraStuff.ShadowProjector.transform.SetParent(CameraBorders.RigGroundPoint.transform);
        CameraStuff.ShadowProjector.transform.localPosition = Vector3.zero;

        UpdateBorders();
        gameObject.layer = LayerMask.NameToLayer("FloorCollider");

        _boxCollider = gameObject.GetOrAddComponent<BoxCollider>();
        // A flat 500 by 500 collider on the FloorCollider layer gives physics pointer raycasts a
        // surface to hit on this object.
        _boxCollider.size = new Vector3(500, 0.1f, 500);

        return this;
    }

    void PostponeInput(UnityEngine.EventSystems.PointerEventData a)
    {
        _input = true;
    }

    public void UpdateBorders()
    {
        if (!GameInputModifier.CameraDrag)
        {
            return;
        }

        // At most one bounds rebuild per frame, however many grid changes occur; a later change is
        // rebuilt in the next frame's LateUpdate.
        if (_lastFrameUpdated == Time.frameCount)
        {
            _bordersPending = true;
            return;
        }

        _lastFrameUpdated = Time.frameCount;
        _bordersPending = false;

        // A default Bounds is a zero-size box at the world origin, so the origin always ends up
        // inside; only tiles whose State is not None widen it.
        Bounds b = new Bounds();
        foreach (var t in Level.Instance.Grid.Tiles.Where(t => t.Value.State != Tile.StateEnum.None))
        {
            b.Encapsulate(t.Key);
        }

        b.Expand(Level.Instance.Settings.BoundsExpandDelta);
        CameraBorders.transform.position = b.center;
        CameraBorders.Size = new Vector2(b.size.x, b.size.z);
        CameraBorders.InitBounds();
    }

    void LateUpdate()
    {
        if (_bordersPending)
        {
            UpdateBorders();
        }
        if (_input)
        {
            GameCamera.ProcessInput();
            _input = false;
        }
        GameCamera.ProcessStandaloneZoom();
        PostprocessInput();
    }

    private void PostprocessInput()
    {
        GameCamera.ApplyIntertia();

        if (GameInputModifier.CameraDrag)
        {
            // Any touch or held mouse button counts as pressed, which holds back elastic
            // spring-back until release.
            CameraBorders.TryClamp(Input.touchCount > 0 || Input.GetMouseButton(0));
        }
    }
}
