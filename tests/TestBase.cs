using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a clean engine with its own persistent data folder; the ads settings
/// server runs once for all of them, mapped as ads.example, as the example maps it.</summary>
public abstract class TestBase : IDisposable
{
    static readonly AdsServer.SettingsServer server = AdsServer.SettingsServer.Start(Path.Combine(AppContext.BaseDirectory, "ads"));
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "runner-tests", Guid.NewGuid().ToString("N"));
    protected readonly List<string> log = new List<string>();

    protected TestBase()
    {
        Environment.SetEnvironmentVariable("UNITY_HOSTS", "ads.example=127.0.0.1:" + server.Port);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("UNITY_SOCIAL_OFFLINE", null);
        Engine.Reset();
        Application.logMessageReceived += Collect;
    }

    void Collect(string text, string stack, LogType type) => log.Add(type == LogType.Log ? text : type + ": " + text);

    /// <summary>Starts the game as the example does, and plays until the scene is loaded.</summary>
    protected static void StartTo(string scene, float maxSeconds = 20)
    {
        Host.Start();
        RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == scene, maxSeconds);
        Engine.Run(1);
    }

    protected static void RunUntil(Func<bool> condition, float maxSeconds)
    {
        for (float t = 0; t < maxSeconds && !condition(); t += Engine.FrameStep) Engine.Frame();
        Assert.True(condition(), "condition not reached in " + maxSeconds + " s");
    }

    /// <summary>Fails on any exception or error the game logged.</summary>
    protected void AssertNoErrors() =>
        Assert.DoesNotContain(log, l => l.StartsWith("Exception:") || l.StartsWith("Error:"));

    public void Dispose()
    {
        Application.logMessageReceived -= Collect;
        Engine.Reset();
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
