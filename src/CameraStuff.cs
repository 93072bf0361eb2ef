/*
 * Holds the scene's camera and projector references and a write-only Blur switch that plays the
 * shared blur effect's IN or OUT animation.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[DisallowMultipleComponent]
[RequireComponent(typeof(Camera))]
public class CameraStuff : MonoBehaviour
{
    public PhysicsRaycaster Raycaster = null;
    public Camera GameCamera = null;
    
    public Camera LightProjector = null;
    public Camera ShadowProjector = null;

    public bool Blur
    {
        set
        {
            GameCore.Instance.GuiManager.BlurEffect.Animator.Play(value ? "IN" : "OUT");
        }
    }
}
