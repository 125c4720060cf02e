/*
 * Init starts the stopwatch and marks the timer running. Update then calls Refresh every frame
 * until the limit is reached or Stop is called. Refresh turns stopwatch.Elapsed into the shown
 * time and calls onFinish once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts down from the given seconds, or up from zero (a negative limit counts up without end),
/// and shows the time as mm:ss or hh:mm:ss.
/// </summary>
public class TimerUI : MonoBehaviour
{
    public Text timerTxt;
    public Stopwatch stopwatch = new Stopwatch();

    bool isRunning;
    bool countDown;
    bool showHours;
    float seconds;
    Action onFinish;

    public void Init(bool countDown, float seconds, bool showHours, Action onFinish, StopwatchType type)
    {
        this.countDown = countDown;
        this.seconds = seconds;
        this.showHours = showHours;
        this.onFinish = onFinish;
        stopwatch.Start(type);
        isRunning = true;
        Refresh();
    }

    public void Stop()
    {
        isRunning = false;
    }

    void Update()
    {
        if (isRunning)
        {
            Refresh();
        }
    }

    void Refresh()
    {
        float elapsed = stopwatch.Elapsed;
        float shown = countDown ? seconds - elapsed : elapsed;
        // A negative limit never finishes. When the timer finishes, the text is pinned to 0 or to
        // the limit, and isRunning is cleared before onFinish so that Update stops refreshing.
        bool finished = seconds >= 0 && elapsed >= seconds;
        if (finished)
        {
            shown = countDown ? 0 : seconds;
        }
        timerTxt.text = Format(shown);
        if (finished)
        {
            isRunning = false;
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }

    string Format(float time)
    {
        // Counting down rounds up, so 59.2 s left shows 01:00 and 00:00 appears only at the
        // finish. Counting up rounds down, so 59.8 shows 00:59. With hours, 3725 shows 01:02:05.
        int total = countDown ? Mathf.CeilToInt(time) : Mathf.FloorToInt(time);
        if (showHours)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", total / 3600, total / 60 % 60, total % 60);
        }
        return string.Format("{0:00}:{1:00}", total / 60, total % 60);
    }
}
