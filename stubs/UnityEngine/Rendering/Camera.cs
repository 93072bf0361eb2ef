// Stand-in for UnityEngine.Camera: a perspective camera looking along its transform's +z (y up), for rays and screen points.
using System;
using System.Linq;

namespace UnityEngine;

public class Camera : Behaviour
{
    [SerializeField] float m_FieldOfView = 60;
    [SerializeField] float m_NearClipPlane = 0.3f;
    [SerializeField] float m_FarClipPlane = 1000;

    public float farClipPlane { get => m_FarClipPlane; set => m_FarClipPlane = value; }
    public float aspect => (float)Screen.width / Screen.height;

    // The first enabled camera tagged MainCamera on an active object.
    public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

    public Ray ScreenPointToRay(Vector3 pos) => ViewportPointToRay(new Vector3(pos.x / Screen.width, pos.y / Screen.height));

    // From the near plane through the viewport point; z is ignored, as in Unity.
    public Ray ViewportPointToRay(Vector3 pos)
    {
        float tan = MathF.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
        var dir = new Vector3((2 * pos.x - 1) * tan * aspect, (2 * pos.y - 1) * tan, 1);
        var t = transform;
        return new Ray(t.position + t.rotation * (dir * m_NearClipPlane), t.rotation * dir);
    }

    // Pixels from the bottom left; z is the depth in world units in front of the camera.
    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        var t = transform;
        var local = Quaternion.Inverse(t.rotation) * (position - t.position);
        float tan = MathF.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
        return new Vector3((local.x / (local.z * tan * aspect) + 1) * 0.5f * Screen.width, (local.y / (local.z * tan) + 1) * 0.5f * Screen.height, local.z);
    }
}
