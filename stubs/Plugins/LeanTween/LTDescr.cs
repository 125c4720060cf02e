// Stand-in for LeanTween's LTDescr: one running tween, its settings and its per-frame step.
using System;
using UnityEngine;

public class LTDescr
{
    enum Loop { None, Repeat, PingPong }

    static int lastId;

    public readonly int id;
    public int uniqueId { get { return id; } }

    internal GameObject target;
    internal bool hasTarget;
    internal bool done;
    internal bool useUnscaledTime;

    float time;
    float delay;
    float passed;
    bool started;
    int cycle;
    int loopCount = 1;
    Loop loop;
    LeanTweenType ease = LeanTweenType.linear;
    Vector3 from;
    Vector3 to;
    Func<Vector3> readFrom;
    Action<Vector3> apply;
    Action onComplete;
    Action<float> onUpdate;

    // readFrom is read when the tween starts (after its delay); apply receives each eased value.
    internal LTDescr(GameObject target, float time, Func<Vector3> readFrom, Vector3 to, Action<Vector3> apply)
    {
        id = ++lastId;
        this.target = target;
        hasTarget = (object)target != null;
        this.time = time;
        this.readFrom = readFrom;
        this.to = to;
        this.apply = apply;
    }

    internal void SetValueTween(float from, Action<float> callback)
    {
        readFrom = null;
        this.from = new Vector3(from, 0f, 0f);
        onUpdate = callback;
        apply = v => { if (onUpdate != null) onUpdate(v.x); };
    }

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setEaseOutQuad() { return setEase(LeanTweenType.easeOutQuad); }
    public LTDescr setEaseInCubic() { return setEase(LeanTweenType.easeInCubic); }
    public LTDescr setEaseOutCubic() { return setEase(LeanTweenType.easeOutCubic); }
    public LTDescr setEaseOutQuart() { return setEase(LeanTweenType.easeOutQuart); }
    public LTDescr setEaseInOutQuart() { return setEase(LeanTweenType.easeInOutQuart); }
    public LTDescr setEaseInSine() { return setEase(LeanTweenType.easeInSine); }
    public LTDescr setEaseOutSine() { return setEase(LeanTweenType.easeOutSine); }
    public LTDescr setEaseInOutSine() { return setEase(LeanTweenType.easeInOutSine); }
    public LTDescr setEaseInExpo() { return setEase(LeanTweenType.easeInExpo); }
    public LTDescr setEaseOutBounce() { return setEase(LeanTweenType.easeOutBounce); }
    public LTDescr setEaseInBack() { return setEase(LeanTweenType.easeInBack); }
    public LTDescr setEaseOutBack() { return setEase(LeanTweenType.easeOutBack); }
    public LTDescr setEaseInElastic() { return setEase(LeanTweenType.easeInElastic); }

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setUseEstimatedTime(bool useEstimatedTime) { useUnscaledTime = useEstimatedTime; return this; }

    // Runs the tween `loops` times, calling onComplete at the end of each run.
    public LTDescr setRepeat(int loops) { loop = Loop.Repeat; loopCount = Math.Max(1, loops); return this; }

    // Goes to the end value and back `loops` times; onComplete is called once, back at the start value.
    public LTDescr setLoopPingPong(int loops) { loop = Loop.PingPong; loopCount = Math.Max(1, loops); return this; }

    internal void CallOnComplete()
    {
        if (onComplete != null) onComplete();
    }

    internal void Step(float dt)
    {
        if (done) return;
        if (hasTarget && target == null)
        {
            done = true;
            return;
        }
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return;
            dt = -delay;
            delay = 0f;
        }
        if (!started)
        {
            started = true;
            if (readFrom != null) from = readFrom();
        }
        passed += dt;
        // setRepeat and setLoopPingPong raise a count below 1 to 1, so such a tween plays once
        // here, whereas LeanTween treats a negative count as looping without end.
        int cycles = loop == Loop.PingPong ? loopCount * 2 : loopCount;
        while (!done)
        {
            bool backward = loop == Loop.PingPong && cycle % 2 == 1;
            if (time > 0f && passed < time)
            {
                float ratio = passed / time;
                Set(from + (to - from) * LeanEase.Apply(ease, backward ? 1f - ratio : ratio));
                return;
            }
            passed = time > 0f ? passed - time : 0f;
            cycle++;
            Set(backward ? from : to);
            if (cycle >= cycles) done = true;
            // With setRepeat, onComplete fires after every run here. LeanTween calls it only when
            // all loops end, unless setOnCompleteOnRepeat(true) is set.
            if (done || loop == Loop.Repeat) CallOnComplete();
            if (!done && time <= 0f) return;
        }
    }

    void Set(Vector3 value)
    {
        if (apply != null) apply(value);
    }
}
