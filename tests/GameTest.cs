using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the program afresh, with an empty data folder, on the example's scenes.</summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter stdout = Console.Out;
    protected readonly StringWriter console = new StringWriter();

    protected GameTest()
    {
        Host.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory("tank").FullName;
        Scenes.Register();
        Console.SetOut(console);
    }

    public void Dispose() => Console.SetOut(stdout);

    protected static void Start(string scene) { Host.Load(scene); Host.Frame(); }

    /// <summary>A level, run until the count-down is over and the enemies have started.</summary>
    protected static void Play(string level = "Example") { Start(level); Host.Run(5.5f); }

    /// <summary>A level played until the player's tank is dead and the game-over panel is up.</summary>
    protected static void Lose(string level = "Example")
    {
        Play(level);
        Player.GetComponent<Health>().ApplyDamage(3);
        Host.Run(2.5f);
    }

    protected static void Click(string name) { Assert.True(Host.Click(name), "click " + name); Host.Run(0.04f); }

    protected static GameObject Find(string name) => Host.Find(name);
    protected static T Find<T>(string name) => Host.Find(name).GetComponent<T>();
    protected static bool Shown(string name) => Host.Find(name) != null;
    protected static string Label(string name) => Find<UnityEngine.UI.Text>(name).text;
    protected static AudioSource Sfx => AudioManager.instance.sfx2DSource;
    protected static string[] OneShots => Sfx.oneShots.Select(c => c.name).ToArray();
    protected static GameObject Player => Find("Player");
    protected static int Hp(string name) => Find<Health>(name).HealthPoints;
    protected static int ActiveShells(string name) => UnityEngine.Object.FindObjectsOfType(typeof(Ammo)).Count(a => ((Ammo)a).gameObject.name == name + "(Clone)");

    /// <summary>The screen point whose ray from the level's starting camera meets the ground at x, z.</summary>
    protected static void TapGround(float x, float z) => Host.Tap(667 + x * 18.75f, 375 + z * 13.258f);

    protected static void MoveTo(GameObject go, float x, float z) => go.transform.position = new Vector3(x, 1, z);
}
