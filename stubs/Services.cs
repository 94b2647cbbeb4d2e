// Stand-in for the Unity engine's Debug, Input, KeyCode, Time, PlayerPrefs and Application.
// Input's Press, Release and EndFrame are the host's side: the example's keys go in there.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public static class Debug {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("warning: " + message);
    }

    public enum KeyCode {
        Space, Return, Escape, LeftShift, UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0, Mouse1,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        // True only in the frame the key went down.
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static void Press(KeyCode key) {
            held.Add(key);
            down.Add(key);
        }

        public static void Release(KeyCode key) => held.Remove(key);
        internal static void EndFrame() => down.Clear();
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    // Kept in memory for the run.
    public static class PlayerPrefs {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public static class Application {
        // The run ends after the frame.
        public static void Quit() => Engine.quit = true;
    }
}
