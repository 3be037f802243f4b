using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh (empty prefs, MainMenu loaded through the host) and plays it with the host's commands.
/// </summary>
public abstract class Harness : IDisposable
{
    static readonly TextWriter console = Console.Out;
    protected readonly StringWriter log = new StringWriter();

    protected Harness()
    {
        Console.SetOut(log);
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "cover-shooter-tests.prefs");
        PlayerPrefs.DeleteAll();
        Restart(true);
    }

    public void Dispose() { Console.SetOut(console); }

    /// <summary>A new run of the program with the prefs kept; the plugins forget their sessions and purchases unless kept.</summary>
    protected static void Restart(bool plugins)
    {
        Engine.Reset();
        ScreenManager.SplashShown = false;
        Enemy.canAim = true;
        Game.Menu();
        if (plugins)
        {
            foreach (FieldInfo f in typeof(GoogleIAB).Assembly.GetTypes().Where(t => t.Namespace == "Prime31")
                         .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                if (f.GetValue(null) is IList list) list.Clear();
                else if (!f.IsInitOnly) f.SetValue(null, null);
            }
        }
        Program.Start();
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands) Program.Execute(command);
    }

    protected static GameObject Find(string name) { return GameObject.Find(name); }
    protected static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
    protected static int Pref(string key) { return PlayerPrefs.GetInt(key); }
    protected static Player Player { get { return GameObject.FindWithTag("Player").GetComponent<Player>(); } }
    protected static Enemy[] Enemies { get { return UnityEngine.Object.FindObjectsOfType<Enemy>(); } }

    /// <summary>Through the menu to the mission panel of a level and wave, after the splash.</summary>
    protected static void Select(int level, int wave)
    {
        PlayerPrefs.SetInt("Level", level - 1);
        PlayerPrefs.SetInt("Level" + level, 4);
        Do("wait 4.2", "tap PlayButton", "wait 0.4", "tap GunNextButton", "wait 0.4", "tap Wave " + wave, "wait 0.4");
    }

    /// <summary>Starts a mission from the menu and waits until the player has reached the first cover point and aims.</summary>
    protected static void Mission(int level, int wave, bool tutorialDone = true)
    {
        if (tutorialDone) PlayerPrefs.SetInt("Tutorial", 1);
        Select(level, wave);
        Do("tap StartGame", "wait 5.5", "wait 2");
    }
}
