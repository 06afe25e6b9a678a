/*
 * Base class for scene tests. Each instance registers the program's scenes, points
 * Application.streamingAssetsPath at a fresh temp folder holding its own config.ini, and on
 * Dispose restarts the loading scene and deletes that folder. Config turns semicolon-separated
 * pairs into lines under a [version] section, so "Version=1;encrypttype=DOG" becomes two lines.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>Runs the start's scenes on the stand-in's frames, with a config.ini of the test's own.</summary>
public abstract class SceneTest : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "scene-test-" + Guid.NewGuid().ToString("N"));

    protected SceneTest()
    {
        Program.AddScenes();
        Directory.CreateDirectory(dir);
        Application.streamingAssetsPath = dir;
        // Default config, which derived tests overwrite before starting a scene.
        Config("Version=0");
    }

    protected void Config(string lines) =>
        File.WriteAllText(Path.Combine(dir, "config.ini"), "[version]\n" + lines.Replace(";", "\n") + "\n");

    protected static void Run(float seconds)
    {
        // Steps the rounded frame count; for example, a FrameTime of 0.02 makes Run(0.1f) five
        // steps.
        for (int i = 0; i < Math.Round(seconds / Engine.FrameTime); i++) Engine.Step();
    }

    /// <summary>
    /// Yields null when no object has that name, rather than throwing.
    /// </summary>
    protected static T Find<T>(string name) where T : class => GameObject.Find(name)?.GetComponent<T>();

    public void Dispose()
    {
        Engine.Start(Program.LoadingSceneName);
        Directory.Delete(dir, true);
    }
}
