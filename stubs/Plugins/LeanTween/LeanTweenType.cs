// Stand-in for LeanTween's LeanTweenType and its easing curves (Penner's equations, written for this project).
using System;
using UnityEngine;

// Past linear, each curve family has three members in the order In, Out, InOut; LeanTween.Ease relies on it.
public enum LeanTweenType
{
    notUsed, linear,
    easeInQuad, easeOutQuad, easeInOutQuad,
    easeInCubic, easeOutCubic, easeInOutCubic,
    easeInQuart, easeOutQuart, easeInOutQuart,
    easeInQuint, easeOutQuint, easeInOutQuint,
    easeInSine, easeOutSine, easeInOutSine,
    easeInExpo, easeOutExpo, easeInOutExpo,
    easeInCirc, easeOutCirc, easeInOutCirc,
    easeInBounce, easeOutBounce, easeInOutBounce,
    easeInBack, easeOutBack, easeInOutBack,
    easeInElastic, easeOutElastic, easeInOutElastic
}

internal static class LeanEase
{
    // The "in" curve of each family, in enum order; Out and InOut are derived from it.
    static readonly Func<float, float>[] inCurves =
    {
        t => t * t,
        t => t * t * t,
        t => t * t * t * t,
        t => t * t * t * t * t,
        t => 1f - Mathf.Cos(t * Mathf.PI / 2f),
        t => t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f)),
        t => 1f - Mathf.Sqrt(1f - t * t),
        t => 1f - BounceOut(1f - t),
        t => t * t * (2.70158f * t - 1.70158f),
        t => t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f)
    };

    static float BounceOut(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }

    public static float Apply(LeanTweenType type, float t)
    {
        int index = (int)type - (int)LeanTweenType.easeInQuad;
        if (index < 0) return t;
        Func<float, float> curve = inCurves[index / 3];
        switch (index % 3)
        {
            case 0: return curve(t);
            case 1: return 1f - curve(1f - t);
            default: return t < 0.5f ? curve(2f * t) / 2f : 1f - curve(2f - 2f * t) / 2f;
        }
    }
}
