// The start: does the host's part that Unity would do. It registers the scenes, boots the game and
// reads commands from standard input, one a line, printing the screen after each.
using System;
using System.IO;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Application.persistentDataPath = Environment.GetEnvironmentVariable("TANK_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "tank-game");
        Directory.CreateDirectory(Application.persistentDataPath);
        Scenes.Register();
        Host.Load("Boot");
        Host.Frame();
        Host.Frame();
        Console.Write(Host.Screen());

        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] word = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (word.Length == 0) continue;
            try
            {
                if (!Run(word)) { Console.WriteLine("unknown command or name: " + line.Trim()); continue; }
            }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            Console.Write(Host.Screen());
        }
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static bool Run(string[] word)
    {
        bool done = true;
        switch (word[0] + "/" + word.Length)
        {
            case "click/2": done = Host.Click(word[1]); break;
            case "tap/3": Host.Tap(Number(word[1]), Number(word[2])); return true;
            case "drag/4": done = Host.Drag(word[1], Number(word[2]), Number(word[3])); break;
            case "release/2": done = Host.Release(word[1]); break;
            case "wait/2": Host.Run(Number(word[1])); return true;
            default: return false;
        }
        // Two frames: a scene that a click loads has run its Start when the screen is read.
        if (done) Host.Run(2 * Host.FrameTime);
        return done;
    }
}
