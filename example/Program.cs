// The start: plays Unity's part. It starts the ads settings server stand-in, maps ads.example to it,
// registers the scenes, loads scene 0 and runs frames while it reads the host's commands.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        var server = AdsServer.SettingsServer.Start(Path.Combine(AppContext.BaseDirectory, "ads"));
        Environment.SetEnvironmentVariable("UNITY_HOSTS", "ads.example=127.0.0.1:" + server.Port);
        Host.Start();
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
            Host.Execute(line);
        // Quitting closes the game as Unity does: every object, kept ones too, is disabled and destroyed.
        Engine.Reset();
        server.Stop();
    }
}
