// Stand-in for ProCamera2D's MinMaxSlider inspector attribute (an editor-only range for a Vector2 field).
using System;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    [AttributeUsage(AttributeTargets.Field)]
    public class MinMaxSliderAttribute : Attribute
    {
        public MinMaxSliderAttribute(float min, float max)
        {
        }
    }
}
