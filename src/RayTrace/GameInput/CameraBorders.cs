/*
 * Keeps the camera rig within rectangular ground bounds and the zoom within a range, each with two
 * limits: a strict one enforced at once and a narrower elastic one that rig and zoom ease back
 * into after release. Init finds the GameCamera, builds the four viewport corners and creates the
 * rig the camera hangs from; InitBounds, run from GameInput.UpdateBorders, sets the boxes and zoom
 * ranges. Each frame TryClamp measures how far the view center or corners overshoot, then shifts
 * or smooths the rig, and does the same for zoom.
 */
using RayTrace.GUI;
using UnityEngine;

namespace Raytrace.GameInput
{
    public class CameraBorders : MonoBehaviour
    {
        public enum ClampTypeEnum
        {
            None,
            Elastic,
            Strict
        }

        public enum BorderTypeEnum
        {
            Center,
            Frustum
        }

        /// <summary>
        /// Chooses whether the view center or the four view corners are tested; Center is the
        /// default.
        /// </summary>
        [SerializeField]
        private BorderTypeEnum _borderType;
        
        private static readonly Color[] DebugColors = {Color.red, Color.green, Color.blue, Color.magenta};

        private Bounds _boundsElastic;
        private Bounds _boundsStrict;
        private Camera _camera;
        private GameCamera _camInput;

        public Transform RigGroundPoint;

        public Vector2 Size = Vector2.one * 10;
        private Vector2 _zoomStrictMinMax;
        private Vector2 _zoomElasticMinMax;

        private Vector3[] _viewportPoints;
        private Plane _groundPlane;

        private Vector3 _vel;
        private float _zVel;

        public CameraBorders Init()
        {
            _camInput = FindObjectOfType<GameCamera>();
            _camera = _camInput.GetComponent<Camera>();
            // Set before the corners are built, since their Z is taken from the far clip plane.
            _camera.farClipPlane = 60;

            VieportPoints();
            SetupRig();

            return this;
        }

        /// <summary>
        /// A strict overshoot is corrected at once and re-anchors the camera's drag and pinch so
        /// the next input frame measures from the corrected pose; elastic spring-back of the rig
        /// waits until pressed is false.
        /// </summary>
        public void TryClamp(bool pressed)
        {
            Vector3 elasticDelta;
            Vector3 strictDelta;
            ClampTypeEnum type;

            switch (_borderType)
            {
                case BorderTypeEnum.Center:
                    type = CenterBorderDeltas(out elasticDelta, out strictDelta);
                    break;

                case BorderTypeEnum.Frustum:
                    type = FrustumBorderDeltas(out elasticDelta, out strictDelta);
                    break;

                default:
                    type = CenterBorderDeltas(out elasticDelta, out strictDelta);
                    break;
            }

            switch (type)
            {
                case ClampTypeEnum.Strict:
                    // Shifting by strictDelta puts the tested point on the strict edge: a view
                    // center at x 15 with strict max x 12 moves the rig 3 back in X. It is still
                    // outside the elastic box and eases in once released.
                    RigGroundPoint.position -= strictDelta;
                    _camInput.ResetInertia(strictDelta);
                    _camInput.ResetPositionTouch();
                    _camInput.ResetZoomTouch();
                    break;
                case ClampTypeEnum.Elastic:
                    if (!pressed)
                    {
                        // Damps the rig toward where the tested point would sit on the elastic
                        // edge, with Elasticity as smoothing time and MaxSpeed as the cap; _vel
                        // carries the damping velocity between frames.
                        RigGroundPoint.position = Vector3.SmoothDamp(RigGroundPoint.position, RigGroundPoint.position- elasticDelta, ref _vel, _camInput.Elasticity, _camInput.MaxSpeed, Time.smoothDeltaTime);
                    }
                    break;
            }

            ClampTypeEnum zoomClampType;
            float elasticZ;
            float strictZ;

            zoomClampType = ZoomBorderDelta(out elasticZ, out strictZ);

            switch (zoomClampType)
            {
                case ClampTypeEnum.Strict:
                    _camInput.ResetZoomTouch();
                    // The pinch is re-anchored first, so an ongoing pinch continues from the
                    // clamped zoom.
                    _camInput.SetCameraZoom(Mathf.Clamp(_camInput.CurrentZoom, _zoomStrictMinMax.x, _zoomStrictMinMax.y));
                    break;
                case ClampTypeEnum.Elastic:
                    // Easing waits until the pinch ends, so the user can hold the zoom inside the
                    // elastic band.
                    if (!_camInput.Zooming)
                    {
                        float mZ = Mathf.SmoothDamp(_camInput.CurrentZoom, _camInput.CurrentZoom - elasticZ, ref _zVel, _camInput.zElasticity, _camInput.zMaxSpeed, Time.smoothDeltaTime);
                        _camInput.SetCameraZoom(mZ);
                    }

                    break;
            }
        }

        /// <summary>
        /// Casts the viewport center onto the ground plane. Inside the elastic box both deltas stay
        /// zero and None results. Otherwise each delta is the X and Z offset from the nearest point
        /// of its box, zero when the point lies inside that box, so Strict means beyond the strict
        /// box too. Y is dropped, so corrections are horizontal.
        /// </summary>
        private ClampTypeEnum CenterBorderDeltas(out Vector3 elasticDelta, out Vector3 strictDelta)
        {
            elasticDelta = Vector3.zero;
            strictDelta = Vector3.zero;
            float distance;

            Ray ray = _camera.ViewportPointToRay(Vector2.one * 0.5f);
            bool hit = _groundPlane.Raycast(ray, out distance);
            Vector3 viewportPointWorld = ray.GetPoint(distance);

            if (_boundsElastic.Contains(viewportPointWorld))
            {
                return (strictDelta != Vector3.zero
                    ? ClampTypeEnum.Strict
                    : elasticDelta != Vector3.zero
                        ? ClampTypeEnum.Elastic
                        : ClampTypeEnum.None);
            }

            Vector3 oEl = _boundsElastic.ClosestPoint(viewportPointWorld);
            Vector3 oSt = _boundsStrict.ClosestPoint(viewportPointWorld);

            elasticDelta = MaxAbsXZ(elasticDelta, viewportPointWorld - oEl);
            strictDelta = MaxAbsXZ(strictDelta, viewportPointWorld - oSt);
            
            return (strictDelta != Vector3.zero
                ? ClampTypeEnum.Strict
                : elasticDelta != Vector3.zero
                    ? ClampTypeEnum.Elastic
                    : ClampTypeEnum.None);
        }

        /// <summary>
        /// Signed overshoot of t beyond [minMax.x, minMax.y], zero inside: with (5, 20), t 3 gives
        /// -2 and t 22 gives 2.
        /// </summary>
        private static float Delta(float t, Vector2 minMax)
        {
            if (t < minMax.x)
            {
                return t - minMax.x;
            }

            if (t > minMax.y)
            {
                return t - minMax.y;
            }

            return 0;
        }

        /// <summary>
        /// The strict range is ZoomMinMax and the elastic one is narrowed by ZoomElasticDelta; with
        /// (5, 20) and (2, 3) the elastic range is (7, 17), so zoom 18 is Elastic with delta 1 and
        /// zoom 22 is Strict with delta 2.
        /// </summary>
        public ClampTypeEnum ZoomBorderDelta(out float elasticDelta, out float strictDelta)
        {
            float zoom = _camInput.CurrentZoom;

            elasticDelta = Delta(zoom, _zoomElasticMinMax);
            strictDelta = Delta(zoom, _zoomStrictMinMax);

            if (strictDelta != 0)
            {
                return ClampTypeEnum.Strict;
            }
            
            if (elasticDelta != 0)
            {
                return ClampTypeEnum.Elastic;
            }

            return ClampTypeEnum.None;
        }

        /// <summary>
        /// Tests the four viewport corners instead of the center and keeps, per axis, the largest
        /// overshoot of any corner; corners inside the elastic box add nothing.
        /// </summary>
        public ClampTypeEnum FrustumBorderDeltas(out Vector3 elasticDelta, out Vector3 strictDelta)
        {
            elasticDelta = Vector3.zero;
            strictDelta = Vector3.zero;

            for (int i = 0; i < _viewportPoints.Length; i++)
            {
                float distance;

                Ray r = _camera.ViewportPointToRay(_viewportPoints[i]);
                bool hit = _groundPlane.Raycast(r, out distance);
                // A corner at or above the horizon has no ground point to test.
                if (!hit)
                {
                    continue;
                }
                Vector3 viewportPointWorld = r.GetPoint(distance);

                if (_boundsElastic.Contains(viewportPointWorld))
                {
                    continue;
                }

                Vector3 oEl = _boundsElastic.ClosestPoint(viewportPointWorld);
                Vector3 oSt = _boundsStrict.ClosestPoint(viewportPointWorld);

                // One corner over by +2 in X and another by -3 leave X at -3; overshoots on
                // opposite sides do not add up.
                elasticDelta = MaxAbsXZ(elasticDelta, viewportPointWorld - oEl);
                strictDelta = MaxAbsXZ(strictDelta, viewportPointWorld - oSt);
            }
            
            if (strictDelta != Vector3.zero)
            {
                return ClampTypeEnum.Strict;
            }
            
            if (elasticDelta != Vector3.zero)
            {
                return ClampTypeEnum.Elastic;
            }

            return ClampTypeEnum.None;
        }

        /// <summary>
        /// Returns whichever value has the larger magnitude, sign kept; a tie returns rhs.
        /// </summary>
        private static float MaxAbs(float lhs, float rhs)
        {
            return Mathf.Abs(lhs) > Mathf.Abs(rhs) ? lhs : rhs;
        }

        private static Vector3 MaxAbsXZ(Vector3 lhs, Vector3 rhs)
        {
            Vector3 r = lhs;
            r.x = MaxAbs(lhs.x, rhs.x);
            r.z = MaxAbs(lhs.z, rhs.z);

            return r;
        }

        /// <summary>
        /// Places the rig where the camera's forward ray meets the horizontal plane at this
        /// object's height and aims it along the camera-to-ground direction. After parenting with
        /// the world pose kept, the camera sits on the rig's local -Z axis, the same axis
        /// SetCameraZoom moves it along.
        /// </summary>
        private void SetupRig()
        {
            GameObject cameraRig = new GameObject("CameraRig");
            RigGroundPoint = cameraRig.transform;
            RigGroundPoint.SetSiblingIndex(0);
            RigGroundPoint.position = transform.position;
            // The ground plane is set only here, so it stays at the rig's starting height.
            _groundPlane = new Plane(Vector3.up, RigGroundPoint.position);

            float distance;

            Vector3 savedY = RigGroundPoint.position;

            Transform c = _camera.transform;
            Ray r = new Ray(c.position, c.forward);
            _groundPlane.Raycast(r, out distance);
            RigGroundPoint.position = r.GetPoint(distance);

            Vector3 v3 = RigGroundPoint.position;
            v3.y = savedY.y;
            RigGroundPoint.position = v3;

            RigGroundPoint.rotation = Quaternion.LookRotation(RigGroundPoint.InverseTransformDirection(RigGroundPoint.position - c.position));

            _camera.transform.SetParent(RigGroundPoint, true);
            _camInput.CameraRig = RigGroundPoint;
        }

        /// <summary>
        /// The strict box is Size plus StrictBoundsDelta on each side, the elastic box is Size
        /// itself, both 0.1 high around this object: Size (20, 30) with delta 2 gives 24 by 34 and
        /// 20 by 30. Zoom ranges are refreshed too.
        /// </summary>
        public Bounds InitBounds()
        {
            float strictDelta = Toolbox.Instance.StrictBoundsDelta;

            _zoomStrictMinMax = Toolbox.Instance.ZoomMinMax;
            Vector2 de = Toolbox.Instance.ZoomElasticDelta;
            _zoomElasticMinMax = new Vector2(_zoomStrictMinMax.x + de.x, _zoomStrictMinMax.y - de.y);

            _boundsStrict = new Bounds(transform.position, new Vector3(Size.x + strictDelta * 2, 0.1f, Size.y + strictDelta * 2));
            _boundsElastic = _boundsStrict;

            Vector3 sz = _boundsStrict.size;
            sz.x -= strictDelta * 2;
            sz.z -= strictDelta * 2;
            _boundsElastic.size = sz;

            return _boundsStrict;
        }

        /// <summary>
        /// Corners in x-major order: (0,0), (0,1), (1,0), (1,1); the gizmo outline depends on this
        /// order.
        /// </summary>
        private void VieportPoints()
        {
            _viewportPoints = new Vector3[4];

            int i = 0;

            for (int x = 0; x < 2; x++)
            {
                for (int z = 0; z < 2; z++)
                {
                    _viewportPoints[i++] = new Vector3(x, z, _camera.farClipPlane);
                }
            }
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(_boundsElastic.center, _boundsElastic.size);


            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(_boundsStrict.center, _boundsStrict.size);

            switch (_borderType)
            {
                case BorderTypeEnum.Frustum:
                    if (_viewportPoints == null)
                    {
                        return;
                    }

                    Vector3[] viewportPointsWorld = new Vector3[4];

                    for (int i = 0; i < _viewportPoints.Length; i++)
                    {
                        float distance;

                        Ray r = _camera.ViewportPointToRay(_viewportPoints[i]);
                        bool hit = _groundPlane.Raycast(r, out distance);
                        viewportPointsWorld[i] = r.GetPoint(distance);

                        if (_boundsElastic.Contains(viewportPointsWorld[i]))
                        {
                            continue;
                        }

                        Gizmos.color = DebugColors[i];
                        Vector3 closest = _boundsElastic.ClosestPoint(viewportPointsWorld[i]);
                        Gizmos.DrawSphere(viewportPointsWorld[i], 0.3f);
                        Gizmos.DrawCube(closest, Vector3.one * 0.6f);

                    }

                    Gizmos.color = Color.white;
                    Gizmos.DrawLine(viewportPointsWorld[0], viewportPointsWorld[1]);
                    Gizmos.DrawLine(viewportPointsWorld[1], viewportPointsWorld[3]);
                    Gizmos.DrawLine(viewportPointsWorld[3], viewportPointsWorld[2]);
                    Gizmos.DrawLine(viewportPointsWorld[2], viewportPointsWorld[0]);
                    break;

                case BorderTypeEnum.Center:
                {
                    if (_camera == null)
                    {
                        return;
                    }
                    Gizmos.color = Color.green;

                    float distance;

                    Ray ray = _camera.ViewportPointToRay(Vector2.one * 0.5f);
                    bool hit = _groundPlane.Raycast(ray, out distance);
                    Vector3 viewportPointWorld = ray.GetPoint(distance);

                    Gizmos.DrawSphere(viewportPointWorld, 0.1f);

                    Vector3 o = _boundsElastic.ClosestPoint(viewportPointWorld);
                    Gizmos.DrawCube(o, Vector3.one * 0.2f);

                    break;
                }
            }
        }
    }
}
