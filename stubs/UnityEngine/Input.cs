// Stand-in for UnityEngine.Input: the host sets the mouse and the touches (SetMouseButton, SetTouches are the host's).
using System;

namespace UnityEngine;

public struct Touch
{
    public Vector2 position { get; set; }
}

public static class Input
{
    static readonly bool[] _buttons = new bool[3];
    static Touch[] _touches = new Touch[0];

    public static Vector3 mousePosition { get; set; }
    public static bool simulateMouseWithTouches { get; set; } = true;
    public static int touchCount => _touches.Length;

    public static bool GetMouseButton(int button) => _buttons[button];
    public static Touch GetTouch(int index) => _touches[index];

    public static void SetMouseButton(int button, bool down) => _buttons[button] = down;

    // No touches lifts every finger. With simulateMouseWithTouches, as Unity: the first three touches hold
    // mouse buttons 0..2 and the first one gives the mouse position.
    public static void SetTouches(params Touch[] touches)
    {
        _touches = touches ?? Array.Empty<Touch>();
        if (!simulateMouseWithTouches)
        {
            return;
        }
        for (int i = 0; i < _buttons.Length; i++)
        {
            _buttons[i] = i < _touches.Length;
        }
        if (_touches.Length > 0)
        {
            mousePosition = _touches[0].position;
        }
    }
}
