/*
 * Turns pointer and touch input into camera motion: a one-finger or mouse drag pans the rig over a
 * horizontal plane, a two-finger pinch zooms the camera along the rig's local Z axis, and a
 * released drag coasts on with decaying inertia. ProcessInput moves the rig for the frame and
 * leaves its ray in _ray, which ApplyIntertia, called after it, reuses. The Reset methods
 * re-anchor a drag or pinch at the current pose so later frames measure from there.
 */
using RayTrace.GUI;
using UnityEngine;

[RequireComponent(typeof (Camera))]
public class GameCamera : MonoBehaviour
{
    const string MouseScrollwheel = "Mouse ScrollWheel";
    public float Elasticity = 0.05f;
    public float zElasticity = 0.2f;
    public float MaxSpeed = 20;
    public float zMaxSpeed = 8;
    public float LongTabPeriod = 0.5f;
    public float ZoomSpeed = 1;
    public float StandaloneZoomSpeed = 20;

    public bool Inertia = true;

    Vector3 _vCamRootPosOld = Vector3.zero;
    Vector3 _mousePosStart = Vector3.zero;
    bool _longTabCheck = true;
    private Ray _ray;

    public PinchType PinchType = PinchType.None;

    [HideInInspector]
    public Transform CameraRig;
    public Camera Camera;

    bool _bInTouch;
    bool _dragged;
    Vector3 _vPickStart;
    Vector3 _vPickOld;
    Vector3 _vCameraPanDir;
    bool _inertiaActive;
    /// <summary>
    /// Per-frame offset subtracted from the rig while coasting; _inertiaAge grows each coasting
    /// frame and serves as the Lerp factor that drains it.
    /// </summary>
    Vector3 _inertiaSpeed;
    float _inertiaAge;

    [HideInInspector]
    bool _camPanningUse = true, _inZoom;

    float _clickAfter;
    float _fCamPanLimit;

    bool _inPinch;
    readonly Vector2[] _vTouchPosStart = new Vector2[2];
    float _fPinchDistanceStart;
    float _zoomStart;

    /// <summary>
    /// Horizontal plane through the rig's starting position; static, so every instance shares the
    /// one built last.
    /// </summary>
    public static Plane XzPlane { get; private set; }

    public float CurrentZoom { get; private set; }

    private void Start()
    {
        Input.simulateMouseWithTouches = true;
        Camera = GetComponent<Camera>();
        XzPlane = new Plane(Vector3.up, CameraRig.position);
        Vector2 z = Toolbox.Instance.ZoomMinMax;
        Vector2 ze = Toolbox.Instance.ZoomElasticDelta;
        // Starts at the low edge of the elastic zoom range: ZoomMinMax (5, 20) with
        // ZoomElasticDelta (2, 3) clamps 5 into [7, 17], giving 7.
        SetCameraZoom(Mathf.Clamp(z.x, z.x + ze.x, z.y - ze.y));
    }

    /// <summary>
    /// Zeroes inertia only on axes the strict border clamp moved: a strictDelta of (0.5, 0, 0)
    /// stops coasting in X but lets Z go on.
    /// </summary>
    public void ResetInertia(Vector3 strictDelta)
    {
        for (int i = 0; i < 3; i++)
        {
            if (strictDelta[i] != 0)
            {
                _inertiaSpeed[i] = 0;
            }
        }
    }

    private void SetCameraPosition(Vector3 vPos)
	{
		if (!GameInputModifier.CameraDrag)
		{
			return;
		}

		CameraRig.position = vPos;
	}

	/// <summary>
	/// Zoom is the camera's distance behind the rig along local Z. Ignored, leaving CurrentZoom
	/// unchanged, while zoom is locked or CameraDrag is off.
	/// </summary>
	public void SetCameraZoom( float value )
	{
		if( GameInputModifier.ZoomLocked || !GameInputModifier.CameraDrag)
		{
			return;
		}

        CurrentZoom = value;

		Camera.transform.localPosition = new Vector3( 0 , 0 , -CurrentZoom );
	}

    /// <summary>
    /// While coasting, moves the rig by the stored speed, then Lerps the speed toward zero by a
    /// factor that starts at 0 and grows by the frame time, so decay speeds up until the speed
    /// falls to 0.01 and coasting ends.
    /// </summary>
    public void ApplyIntertia()
    {
        if (!Inertia)
        {
            return;
        }

        Vector3 mousePosition = Input.mousePosition;
        if (_inertiaActive && _inertiaSpeed.magnitude > 0.01f)
        {
            SetCameraPosition(CameraRig.position - _inertiaSpeed);
            _inertiaSpeed = Vector3.Lerp(_inertiaSpeed, Vector3.zero, _inertiaAge);
            _inertiaAge += Time.smoothDeltaTime;
        }
        else
        {
            _inertiaActive = false;
        }


        if (Input.GetMouseButton(0))
        {
            float distance;
            XzPlane.Raycast(_ray, out distance);

            if (_bInTouch)
            {
                if (Input.touchCount < 2)
                {
                    if (Vector3.Distance(mousePosition, _mousePosStart) > 0.01f)
                    {
                        if (!_dragged)
                        {
                            _dragged = true;
                        }

                        if (!_camPanningUse)
                        {
                            return;
                        }

                        Vector3 fingerPoint = _ray.GetPoint(distance) - CameraRig.position;
                        // Blends the latest finger step into the speed at 70 percent: an old speed
                        // of 1 and a step of 2 along X give 0.3 + 1.4 = 1.7.
                        _inertiaSpeed = 0.3f * _inertiaSpeed + 0.7f * (fingerPoint - _vPickOld);
                    }
                    else if (_dragged)
                    {
                        if (!_camPanningUse)
                        {
                            return;
                        }

                        Vector3 fingerPoint = _ray.GetPoint(distance) - CameraRig.position;
                        _inertiaSpeed = 0.3f * _inertiaSpeed + 0.7f * (fingerPoint - _vPickOld);
                        _vPickOld = fingerPoint;
                    }
                }
            }
            else
            {
                _inertiaActive = false;
                _inertiaAge = 0;
                _inertiaSpeed = Vector3.zero;
            }
        }
        else
        {
            if (_bInTouch)
            {
                _bInTouch = false;
                // On release, coasting starts only if the press became a drag and the smoothed
                // speed exceeds 0.01.
                if (_dragged)
                {
                    if ((Inertia) && (_inertiaSpeed.magnitude > 0.01f))
                    {
                        _inertiaActive = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// GameInput calls this only in frames after a drag gesture event. It handles a pinch ending,
    /// then single-pointer panning, then two-finger zoom.
    /// </summary>
    public void ProcessInput()
    {
        float distance;

        if (_fCamPanLimit > 0)
        {
            _fCamPanLimit -= Time.deltaTime;
        }

        // Clearing _bInTouch makes the next held frame re-anchor the pan at the current pointer
        // rather than at where the pinch began.
        if( Input.touchCount < 2 && _inPinch )
        {
            _inPinch = false;
            _bInTouch = false;
            _fCamPanLimit = 0.1f;
            PinchType = PinchType.None;
            _camPanningUse = true;
        }

        Vector3 mousePosition = Input.mousePosition;
        _ray = UnityEngine.Camera.main.ScreenPointToRay(mousePosition);
        XzPlane.Raycast(_ray, out distance);

        if ( Input.GetMouseButton( 0 ) )
        {
            if (_bInTouch)
            {
                if (Input.touchCount < 2)
                {
                    if (Vector3.Distance(mousePosition, _mousePosStart) > 0.01f)
                    {
                        if (!_dragged)
                        {
                            _dragged = true;
                        }

                        if (_camPanningUse)
                        {
                            Vector3 fingerPoint = _ray.GetPoint(distance) - CameraRig.position;
                            _vCameraPanDir = fingerPoint - _vPickStart;
                            // The camera moves with the rig, so the pick offset depends only on
                            // the screen position; setting the rig to the anchor minus the
                            // offset's change keeps the first picked ground point under the
                            // pointer.
                            SetCameraPosition(_vCamRootPosOld - _vCameraPanDir);
                            _vPickOld = fingerPoint;
                        }
                    }
                    else if (_dragged)
                    {
                        if (_camPanningUse)
                        {
                            Vector3 fingerPoint = _ray.GetPoint(distance) - CameraRig.position;
                            _vPickOld = fingerPoint;
                        }
                    }
                    else
                    {
                        _clickAfter += Time.deltaTime;
                        if (_longTabCheck && _clickAfter > LongTabPeriod)
                        {
                            _longTabCheck = false;
                        }
                    }

                }
            }
            else
            {
                _bInTouch = true;
                _longTabCheck = true;
                _dragged = false;
                _clickAfter = 0;
                ResetPositionTouch();
            }
        }

        if (Input.touchCount == 2)
        {
            Touch t0 = Input.GetTouch(0), t1 = Input.GetTouch(1);
            Vector2 v2 = t1.position - t0.position;
            float fTouchDistance = v2.magnitude;
            v2.Normalize();

            Vector3 vAvgTouchPos = (t1.position - t0.position) * 0.5f + t0.position;
            _ray = UnityEngine.Camera.main.ScreenPointToRay(vAvgTouchPos);

            if ( _inPinch )
            {
                Vector2 d0 = t0.position - _vTouchPosStart[0];
                Vector2 d1 = t1.position - _vTouchPosStart[1];

                // The pinch counts as a zoom once both fingers' squared moves from their start sum
                // to over 1 pixel squared, and stays so until ResetZoomTouch clears it.
                if( d0.sqrMagnitude + d1.sqrMagnitude > 1f )
                {
                    PinchType = PinchType.Zoom;
                }

                if ( PinchType == PinchType.Zoom )
                {
                    // Spreading the fingers lowers zoom, moving the camera closer: start zoom 10,
                    // fingers 100 pixels farther apart and ZoomSpeed 1 give 10 - 5 = 5.
                    SetCameraZoom( _zoomStart - (( fTouchDistance - _fPinchDistanceStart ) * ZoomSpeed * 0.05f) );
                }
            }
            else
            {
                ResetZoomTouch();
                _inPinch = true;
                _camPanningUse = false;
            }
        }
    }

    public bool Zooming
    {
        get
        {
            return _inPinch;
        }
    }

    public void ProcessStandaloneZoom()
	{
	}

    #region Touch reset

    /// <summary>
    /// Anchors a drag at the current pointer, its ground pick relative to the rig, and the rig
    /// position. CameraBorders calls this after a strict clamp so dragging continues from the
    /// corrected rig.
    /// </summary>
    public void ResetPositionTouch()
    {
        _mousePosStart = Input.mousePosition;
        Vector3 mousePosition = Input.mousePosition;
        _ray = UnityEngine.Camera.main.ScreenPointToRay(mousePosition);
        float distance;
        XzPlane.Raycast(_ray, out distance);
        _vPickStart = _ray.GetPoint(distance) - CameraRig.position;

        _vPickOld = _vPickStart;
        _vCamRootPosOld = CameraRig.position;
    }

    /// <summary>
    /// Anchors a pinch at the current fingers and zoom and resets PinchType, so zooming resumes
    /// only after the fingers move again; with fewer than two touches the old finger positions
    /// stay.
    /// </summary>
    public void ResetZoomTouch()
    {
        PinchType = PinchType.None;

        if (Input.touchCount >= 2)
        {
            Touch t0 = Input.GetTouch(0), t1 = Input.GetTouch(1);

            Vector2 v2 = t1.position - t0.position;
            float fTouchDistance = v2.magnitude;

            _vTouchPosStart[0] = t0.position;
            _vTouchPosStart[1] = t1.position;
            _fPinchDistanceStart = fTouchDistance;
        }

        _zoomStart = CurrentZoom;
        _vCamRootPosOld = CameraRig.position;
    }
    #endregion
}
