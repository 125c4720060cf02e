/*
 * UnityEvent types that carry a color, or three float values.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class ColorChangedEvent : UnityEvent<Color>
{}

public class HSVChangedEvent : UnityEvent<float, float, float>
{}
