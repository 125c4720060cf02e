// Stand-in for Unity's Input and KeyCode (engine not available on .NET): no keyboard or touch; PressKey stands for a
// key tapped during the next frame (GetKeyDown and GetKeyUp are both true in that frame).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        N = 110,
        S = 115,
        Y = 121
    }

    public static class Input
    {
        // Key -> the frame in which it is tapped.
        static readonly Dictionary<KeyCode, int> taps = new Dictionary<KeyCode, int>();

        public static bool multiTouchEnabled { get; set; } = true;

        public static void PressKey(KeyCode key)
        {
            lock (taps)
                taps[key] = Time.frameCount + 1;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Tapped(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return Tapped(key);
        }

        static bool Tapped(KeyCode key)
        {
            int frame;
            lock (taps)
                return taps.TryGetValue(key, out frame) && frame == Time.frameCount;
        }

        internal static void Reset()
        {
            lock (taps)
                taps.Clear();
            multiTouchEnabled = true;
        }
    }
}
