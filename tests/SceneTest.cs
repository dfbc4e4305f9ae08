// Each test starts from a fresh engine and its own PlayerPrefs file, with the scenes that example/ builds.
using System;
using System.IO;
using UnityEngine;

public abstract class SceneTest : IDisposable
{
    /// <summary>
    /// A new file per test instance, so no two tests share saved prefs.
    /// </summary>
    readonly string prefsFile = Path.Combine(Path.GetTempPath(), "caby-prefs-" + Guid.NewGuid() + ".json");

    protected SceneTest()
    {
        // Set before Restart, so the engine it starts reads this test's file.
        Environment.SetEnvironmentVariable("CABY_PLAYERPREFS", prefsFile);
        Restart();
    }

    // A fresh engine, as a next start of the game: it reads the same PlayerPrefs file.
    protected static void Restart()
    {
        Host.Reset();
        Host.ThrowExceptions = true;
        Scenes.RegisterAll();
    }

    // Loads a scene as the start does and runs its first frame.
    protected static void Load(string scene)
    {
        Host.LoadScene(scene);
        Host.Step();
    }

    protected static void Run(params string[] commands)
    {
        foreach (string c in commands) Commands.Execute(c);
    }

    protected static GameObject Find(string name) => Host.FindObject(name);

    // What the start prints meanwhile: the sounds that start and what `show` gives.
    protected static string Printed(Action act)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        // The finally restores the console even when the action throws, so later output is not
        // swallowed.
        try { act(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    protected static string Printed(params string[] commands) => Printed(() => Run(commands));

    public void Dispose()
    {
        // The file may never have been created, hence the check.
        Host.Reset();
        if (File.Exists(prefsFile)) File.Delete(prefsFile);
    }
}
