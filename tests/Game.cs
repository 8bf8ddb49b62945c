using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game through the host's scenes, as `dotnet run --project host` does, and drives it by its commands.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Launch redirects the console here and clears it, so checks on printed lines see only the
    /// latest launch.
    /// </summary>
    protected static readonly StringWriter Out = new StringWriter();
    /// <summary>
    /// Every test uses this one file, so tests must not run side by side.
    /// </summary>
    static readonly string prefsFile = Path.Combine(Path.GetTempPath(), "lpm-tests-prefs.txt");

    // A saved game: cells "x,y:id,exist,boss,time" (x-major as GameLoad keeps them) and prefs "key=value".
    protected static void Start(params string[] saved)
    {
        var prefs = new Dictionary<string, string> { ["_SOUND"] = "3", ["_ADS"] = "1", ["_PAYCOIN1"] = "1", ["_CONFIG"] = "0_0_0_0_0_0_1_2_0_0_0_0", ["dtBosMter"] = "0,0" };
        // 100 empty cells; the index is x * 10 + y, so "2,5" lands at 25 and "9,9" at 99.
        string[] cells = Enumerable.Repeat("0,0,0,0", 100).ToArray();
        foreach (string s in saved)
        {
            if (s.Contains('=')) prefs[s.Split('=')[0]] = s.Substring(s.IndexOf('=') + 1);
            else cells[int.Parse(s.Split(':')[0].Split(',')[0]) * 10 + int.Parse(s.Split(':')[0].Split(',')[1])] = s.Split(':')[1];
        }
        prefs["_SQR"] = string.Join("_", cells);
        File.WriteAllLines(prefsFile, prefs.Select(p => p.Key + "=" + p.Value));
        Launch();
    }

    protected static void StartFirstRun()
    {
        File.Delete(prefsFile);
        Launch();
    }

    // Starts again on what the last game saved.
    protected static void Launch()
    {
        Console.SetOut(Out);
        Out.GetStringBuilder().Clear();
        // A fixed seed makes random choices repeat from run to run.
        UnityEngine.Random.InitState(1);
        Scenes.Start(prefsFile);
        PlayerLoop.Run(1);
        SetSheet("http://127.0.0.1:9/");
    }

    // The settings sheet is fetched 1 s after GamePlay starts; tests point it at this machine before that.
    protected static void SetSheet(string address)
    {
        typeof(GamePlay).GetField("linkSetting", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GamePlay.instance, new[] { address });
    }

    protected static string Do(params string[] commands)
    {
        string said = "";
        foreach (string c in commands) said = Program.Command(c.Split(' '));
        return said;
    }

    protected static void Move(int x1, int y1, int x2, int y2)
    {
        Do("tap " + x1 + " " + y1, "tap " + x2 + " " + y2, "wait 4");
    }

    protected static sqrCtr Cell(int x, int y) { return Program.Cell(x, y).GetComponent<sqrCtr>(); }

    protected static GameObject Find(string name)
    {
        // Names of instantiated copies carry "(Clone)"; the newest active match wins.
        return PlayerLoop.All().LastOrDefault(go => go.activeInHierarchy && go.name.Replace("(Clone)", "") == name);
    }

    protected static string TextOf(string name) { return Find(name)?.GetComponent<Text>().text; }

    protected static bool Lit(string button) { return Find(button) != null && Find(button).GetComponent<Button>().enabled; }

    public void Dispose()
    {
        // Runs after each test: any exception the player loop caught fails it.
        Assert.Equal(0, PlayerLoop.exceptions);
    }
}
