using System;
using System.IO;
using UnityEngine;

/// <summary>A clean world for each test: a fresh save folder, no objects, the four scenes registered.</summary>
public static class World
{
    public static void Start(string scene = null)
    {
        Host.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Scenes.Register();
        if (scene != null)
        {
            Host.LoadScene(scene);
            Host.Frame();
        }
    }

    public static GameObject Find(string name) { return Host.Find(name); }
}
