/*
 * A serializable UnityEvent carrying one float, for listeners wired in data.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class FloatEvent : UnityEvent<float>
{
}
