// Stand-in for the Reporter log viewer: keeps the log lines and draws the last ones on screen.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    const int shown = 10;
    readonly List<string> lines = new List<string>();

    void OnEnable()
    {
        Application.logMessageReceived += OnLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        lines.Add(condition);
        if (lines.Count > shown)
        {
            lines.RemoveAt(0);
        }
    }

    public void OnGUIDraw()
    {
        for (int i = 0; i < lines.Count; i++)
        {
            GUI.Label(new Rect(10, 10 + i * 20, Screen.width - 20, 20), lines[i]);
        }
    }
}
