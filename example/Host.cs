using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part that Unity's editor and input module play: fills serialized fields as a scene file would, and
/// delivers taps, drags and clicks.
/// </summary>
public static class Host
{
    /// <summary>
    /// Writes serialized fields, private ones too, as a scene file holds them.
    /// </summary>
    public static void Set(UnityEngine.Object target, string json)
    {
        JsonUtility.FromJsonOverwrite(json, target);
    }

    public static string Ref(UnityEngine.Object o)
    {
        return "{\"instanceID\":" + o.GetInstanceID() + "}";
    }

    public static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static Button Button(GameObject parent, string name, UnityAction onClick)
    {
        var button = Child(parent, name).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    public static Text Text(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<Text>();
    }

    /// <summary>
    /// The pointer over a world point, as the physics raycaster sees it: the floor collider under it.
    /// </summary>
    public static PointerEventData Pointer(Vector3 world)
    {
        var camera = Camera.main;
        var screen = camera.WorldToScreenPoint(world);
        Input.mousePosition = screen;
        RaycastHit hit;
        Physics.Raycast(camera.ScreenPointToRay(screen), out hit, camera.farClipPlane, LayerMask.GetMask("FloorCollider"));
        return new PointerEventData(EventSystem.current)
        {
            position = screen,
            pointerCurrentRaycast = new RaycastResult
            {
                gameObject = hit.collider ? hit.collider.gameObject : null,
                worldPosition = hit.point,
                distance = hit.distance
            }
        };
    }

    public static void Tap(Vector3 world)
    {
        var pointer = Pointer(world);
        if (pointer.pointerCurrentRaycast.gameObject)
        {
            ExecuteEvents.Execute(pointer.pointerCurrentRaycast.gameObject, pointer, ExecuteEvents.pointerClickHandler);
        }
    }

    public static void Click(Component target)
    {
        ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    /// <summary>
    /// Drags from a UI or world object to a world point, a frame each step, with the mouse button held.
    /// </summary>
    public static void Drag(GameObject from, Vector3 to, int steps = 5)
    {
        var start = Pointer(to);
        Input.SetMouseButton(0, true);
        ExecuteEvents.Execute(from, start, ExecuteEvents.beginDragHandler);
        for (int i = 1; i <= steps; i++)
        {
            ExecuteEvents.Execute(from, Pointer(to), ExecuteEvents.dragHandler);
            Engine.Step(1);
        }
        Input.SetMouseButton(0, false);
        ExecuteEvents.Execute(from, Pointer(to), ExecuteEvents.endDragHandler);
        Engine.Step(1);
    }

    /// <summary>
    /// Steps frames until done says so; false if it never did within the frames given.
    /// </summary>
    public static bool StepUntil(Func<bool> done, int maxFrames = 3000)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (done())
            {
                return true;
            }
            Engine.Step(1);
        }
        return done();
    }
}
