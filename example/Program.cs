// The start: makes the scene, then reads the player's input, one command a line, until quit or the end of input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0) Application.persistentDataPath = args[0];
        var scene = Scene.Load();
        string line;
        while ((line = Console.ReadLine()) != null && scene.Run(line))
        {
        }
        // The program's exit unloads the scene (OnDisable, OnDestroy), then the data is written.
        Engine.Reset();
        PlayerPrefs.Save();
    }
}
