// Stand-in for the Unity engine: the members that SignalHorn and the loader's stand-in use.
using System;

namespace UnityEngine
{
    public class MonoBehaviour { }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine($"[Info   :Unity] {message}");
        public static void LogWarning(object message) => Console.WriteLine($"[Warning:Unity] {message}");
        public static void LogError(object message) => Console.WriteLine($"[Error  :Unity] {message}");
    }

    public static class Time
    {
        // Game time in seconds, set by whoever drives the game, as the engine does each frame.
        public static float time { get; set; }
    }
}
