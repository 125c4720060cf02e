using System;

namespace GooglePlayGames
{
    /// <summary>
    /// Reports a progress value for an id and replies through a bool callback.
    /// </summary>
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
