/*
 * A serializable setting for one shake layer: a frequency pair bounded 0.001 to 10 through
 * MinMaxSlider, and three amplitudes each limited to 0–100 by Range.
 */
using System;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    [Serializable]
    public struct ConstantShakeLayer
    {
        [MinMaxSlider(0.001f, 10f)]
        public Vector2 Frequency;
        [Range(0f, 100f)]
        public float AmplitudeHorizontal;
        [Range(0f, 100f)]
        public float AmplitudeVertical;
        [Range(0f, 100f)]
        public float AmplitudeDepth;
    }
}
