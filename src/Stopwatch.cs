using System;
using UnityEngine;

/// <summary>
/// Time source of a TimerUI: the local game clock, or the server clock (ms) that UpdateTimer
/// receives, carried forward by the local clock between updates.
/// </summary>
[Serializable]
public class Stopwatch
{
    public StopwatchType type;
    double startMs;
    long serverTime;
    float receivedAt;
    bool hasServerTime;

    public float Elapsed
    {
        get { return (float)((Now() - startMs) / 1000.0); }
    }

    public void Start(StopwatchType type)
    {
        this.type = type;
        startMs = Now();
    }

    /// <summary>
    /// The first server time keeps the running count continuous; later ones correct it.
    /// </summary>
    public void UpdateTimer(long serverTime)
    {
        double before = Now();
        bool first = !hasServerTime;
        this.serverTime = serverTime;
        receivedAt = Time.time;
        hasServerTime = true;
        if (first)
        {
            startMs += Now() - before;
        }
    }

    double Now()
    {
        if (type == StopwatchType.serverTime && hasServerTime)
        {
            return serverTime + (Time.time - receivedAt) * 1000.0;
        }
        return Time.time * 1000.0;
    }
}
