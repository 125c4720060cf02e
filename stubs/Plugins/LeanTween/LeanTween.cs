// Stand-in for LeanTween: the tween calls the game makes, advanced each frame by a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTweenRunner runner;

    // The runner lives on a DontDestroyOnLoad object; Engine.Reset destroys it, and with it the
    // tweens of the previous run are dropped.
    static void EnsureRunner()
    {
        if (runner != null) return;
        tweens.Clear();
        GameObject go = new GameObject("~LeanTween");
        UnityEngine.Object.DontDestroyOnLoad(go);
        runner = go.AddComponent<LeanTweenRunner>();
    }

    internal static void Update()
    {
        int count = tweens.Count;
        for (int i = 0; i < count && i < tweens.Count; i++)
        {
            LTDescr tween = tweens[i];
            try
            {
                // An exception from one tween is logged and the remaining tweens still step this
                // frame, whereas LeanTween itself does not catch exceptions thrown inside a
                // tween's update.
                tween.Step(tween.useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        tweens.RemoveAll(t => t.done);
    }

    static LTDescr Add(GameObject target, float time, Func<Vector3> readFrom, Vector3 to, Action<Vector3> apply)
    {
        EnsureRunner();
        LTDescr tween = new LTDescr(target, time, readFrom, to, apply);
        // This list has no cap, unlike LeanTween, which has a fixed number of tween slots (set
        // with LeanTween.init) and refuses new tweens once they are all in use.
        tweens.Add(tween);
        return tween;
    }

    static LTDescr AddFloat(GameObject target, float time, Func<float> readFrom, float to, Action<float> apply)
    {
        return Add(target, time, () => new Vector3(readFrom(), 0f, 0f), new Vector3(to, 0f, 0f), v => apply(v.x));
    }

    static float AngleTo(float from, float to)
    {
        return ((to - from) % 360f + 540f) % 360f - 180f;
    }

    static LTDescr RotateZ(GameObject go, float to, float time)
    {
        Transform tr = go.transform;
        float fromZ = 0f;
        return AddFloat(go, time, () => { fromZ = tr.localEulerAngles.z; return 0f; }, 1f, k =>
        {
            Vector3 e = tr.localEulerAngles;
            e.z = fromZ + AngleTo(fromZ, to) * k;
            tr.localEulerAngles = e;
        });
    }

    static Graphic[] GraphicsOf(GameObject go)
    {
        Graphic[] graphics = go.GetComponents<Graphic>();
        if (graphics.Length > 0) return graphics;
        Image image = go.GetComponent<Image>();
        return image != null ? new Graphic[] { image } : graphics;
    }

    static LTDescr GraphicAlpha(GameObject go, Graphic[] graphics, float to, float time)
    {
        return AddFloat(go, time, () => graphics.Length > 0 ? graphics[0].color.a : to, to, a =>
        {
            foreach (Graphic g in graphics)
            {
                if (g == null) continue;
                Color c = g.color;
                c.a = a;
                g.color = c;
            }
        });
    }

    public static LTDescr move(RectTransform rect, Vector3 to, float time)
    {
        return Add(rect.gameObject, time, () => rect.anchoredPosition3D, to, v => rect.anchoredPosition3D = v);
    }

    public static LTDescr move(GameObject go, Vector3 to, float time)
    {
        Transform tr = go.transform;
        return Add(go, time, () => tr.position, to, v => tr.position = v);
    }

    public static LTDescr moveX(RectTransform rect, float to, float time)
    {
        return AddFloat(rect.gameObject, time, () => rect.anchoredPosition.x, to, x =>
        {
            Vector2 p = rect.anchoredPosition;
            p.x = x;
            rect.anchoredPosition = p;
        });
    }

    public static LTDescr moveY(RectTransform rect, float to, float time)
    {
        return AddFloat(rect.gameObject, time, () => rect.anchoredPosition.y, to, y =>
        {
            Vector2 p = rect.anchoredPosition;
            p.y = y;
            rect.anchoredPosition = p;
        });
    }

    public static LTDescr moveY(GameObject go, float to, float time)
    {
        Transform tr = go.transform;
        return AddFloat(go, time, () => tr.position.y, to, y =>
        {
            Vector3 p = tr.position;
            p.y = y;
            tr.position = p;
        });
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
    {
        Transform tr = go.transform;
        return Add(go, time, () => tr.localPosition, to, v => tr.localPosition = v);
    }

    public static LTDescr moveLocalX(GameObject go, float to, float time)
    {
        Transform tr = go.transform;
        return AddFloat(go, time, () => tr.localPosition.x, to, x =>
        {
            Vector3 p = tr.localPosition;
            p.x = x;
            tr.localPosition = p;
        });
    }

    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        Transform tr = go.transform;
        return AddFloat(go, time, () => tr.localPosition.y, to, y =>
        {
            Vector3 p = tr.localPosition;
            p.y = y;
            tr.localPosition = p;
        });
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        Transform tr = go.transform;
        return Add(go, time, () => tr.localScale, to, v => tr.localScale = v);
    }

    public static LTDescr scale(RectTransform rect, Vector3 to, float time)
    {
        return scale(rect.gameObject, to, time);
    }

    public static LTDescr scaleX(GameObject go, float to, float time)
    {
        Transform tr = go.transform;
        return AddFloat(go, time, () => tr.localScale.x, to, x =>
        {
            Vector3 s = tr.localScale;
            s.x = x;
            tr.localScale = s;
        });
    }

    public static LTDescr scaleY(GameObject go, float to, float time)
    {
        Transform tr = go.transform;
        return AddFloat(go, time, () => tr.localScale.y, to, y =>
        {
            Vector3 s = tr.localScale;
            s.y = y;
            tr.localScale = s;
        });
    }

    public static LTDescr size(RectTransform rect, Vector2 to, float time)
    {
        return Add(rect.gameObject, time, () => rect.sizeDelta, to, v => rect.sizeDelta = v);
    }

    public static LTDescr rotate(RectTransform rect, float to, float time)
    {
        return RotateZ(rect.gameObject, to, time);
    }

    public static LTDescr rotateZ(GameObject go, float to, float time)
    {
        return RotateZ(go, to, time);
    }

    public static LTDescr rotateAroundLocal(GameObject go, Vector3 axis, float add, float time)
    {
        Transform tr = go.transform;
        Quaternion start = Quaternion.identity;
        return AddFloat(go, time, () => { start = tr.localRotation; return 0f; }, add,
            a => tr.localRotation = start * Quaternion.AngleAxis(a, axis));
    }

    // Tweens the alpha of the UI graphic (Image, Text...) on the rect's object.
    public static LTDescr alpha(RectTransform rect, float to, float time)
    {
        return GraphicAlpha(rect.gameObject, GraphicsOf(rect.gameObject), to, time);
    }

    public static LTDescr alphaText(RectTransform rect, float to, float time)
    {
        Text text = rect.GetComponent<Text>();
        return GraphicAlpha(rect.gameObject, text != null ? new Graphic[] { text } : new Graphic[0], to, time);
    }

    public static LTDescr textAlpha(RectTransform rect, float to, float time)
    {
        return alphaText(rect, to, time);
    }

    public static LTDescr alphaCanvas(CanvasGroup group, float to, float time)
    {
        return AddFloat(group.gameObject, time, () => group != null ? group.alpha : to, to, a =>
        {
            if (group != null) group.alpha = a;
        });
    }

    public static LTDescr value(GameObject go, Action<float> callback, float from, float to, float time)
    {
        LTDescr tween = Add(go, time, null, new Vector3(to, 0f, 0f), null);
        tween.SetValueTween(from, callback);
        return tween;
    }

    public static LTDescr value(float from, float to, float time)
    {
        return value(null, null, from, to, time);
    }

    public static LTDescr delayedCall(float delay, Action callback)
    {
        return delayedCall(null, delay, callback);
    }

    public static LTDescr delayedCall(GameObject go, float delay, Action callback)
    {
        return Add(go, delay, null, Vector3.zero, null).setOnComplete(callback);
    }

    public static bool isTweening(RectTransform rect)
    {
        GameObject go = rect.gameObject;
        return tweens.Exists(t => !t.done && t.hasTarget && ReferenceEquals(t.target, go));
    }

    static void Cancel(Predicate<LTDescr> match, bool callOnComplete)
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (tween.done || !match(tween)) continue;
            tween.done = true;
            if (callOnComplete) tween.CallOnComplete();
        }
    }

    public static void cancel(GameObject go)
    {
        cancel(go, false);
    }

    public static void cancel(GameObject go, bool callOnComplete)
    {
        Cancel(t => t.hasTarget && ReferenceEquals(t.target, go), callOnComplete);
    }

    public static void cancel(GameObject go, int uniqueId)
    {
        Cancel(t => t.id == uniqueId && ReferenceEquals(t.target, go), false);
    }

    public static void cancel(int uniqueId)
    {
        cancel(uniqueId, false);
    }

    public static void cancel(int uniqueId, bool callOnComplete)
    {
        Cancel(t => t.id == uniqueId, callOnComplete);
    }
}

internal class LeanTweenRunner : MonoBehaviour
{
    void Update()
    {
        LeanTween.Update();
    }
}
