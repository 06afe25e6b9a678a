// Stand-in for Unity's static services the game scripts call: Time, Random, Debug, Application,
// Screen, PlayerPrefs, Resources, Input and KeyCode, and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>A fixed step, Engine.FrameTime, times timeScale.</summary>
        public static float deltaTime => Engine.FrameTime * timeScale;
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>max is excluded.</summary>
        public static int Range(int min, int max) => min < max ? random.Next(min, max) : min;
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        static string assets;

        /// <summary>The output folder's StreamingAssets, unless set (the setter is the stand-in's own).</summary>
        public static string streamingAssetsPath
        {
            get => assets ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            set => assets = value;
        }

        /// <summary>Ends the run: the start stops after this frame.</summary>
        public static void Quit() => Engine.QuitCalled = true;

        public static void OpenURL(string url)
        {
            Engine.OpenedUrls.Add(url);
            Console.WriteLine("[url] " + url);
        }

        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key) => values.TryGetValue(key, out var v) ? v : 0;
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Resources
    {
        public static void UnloadUnusedAssets() { }
    }

    public enum KeyCode
    {
        None, Space, Escape, Delete, UpArrow, DownArrow, LeftArrow, RightArrow,
    }

    /// <summary>Only the keys that the start or a test presses (Engine.Press).</summary>
    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.held.ContainsKey(key);
        public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The switch happens at the end of the frame. An unknown scene is an error.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!Engine.HasScene(sceneName))
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            Engine.pendingScene = sceneName;
        }
    }
}
