/*
 * Trigger options: circle or rectangle shape, and whether rails are disabled or enabled.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D.TriggerActions;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum TriggerShape
    {
        CIRCLE,
        RECTANGLE
    }

    public enum TriggerRailsMode
    {
        Disable,
        Enable
    }
}
