/*
 * Option enums for transition effects: shader kind, horizontal or vertical direction, and starting
 * side.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum TransitionsFXShaders
    {
        Fade, Circle, Shutters, Wipe, Blinds, Texture
    }

    public enum TransitionFXDirection
    {
        Horizontal, Vertical
    }

    public enum TransitionFXSide
    {
        Left, Right, Up, Down
    }
}
