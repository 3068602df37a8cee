// The host's commands: it plays Unity's part for a person at a console or for a test.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>Starts a clean engine with every scene registered and loads scene 0.</summary>
    public static void Start()
    {
        Engine.Reset();
        Application.identifier = "com.example.runnergame";
        Scenes.Register();
        Engine.LoadSceneNow(0);
    }

    public static void Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait": Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "click": Click(arg); break;
            case "swipe": Swipe(arg); break;
            case "scroll": Find(o => o.GetComponent<Scrollbar>() != null).First().GetComponent<Scrollbar>().value = float.Parse(arg, CultureInfo.InvariantCulture); break;
            case "scene": UnityEngine.SceneManagement.SceneManager.LoadScene(arg); Engine.Frame(); break;
            case "screen": Console.Write(Screen()); break;
            case "quit": Engine.quitRequested = true; break;
            default: Console.WriteLine("Unknown command: " + words[0]); break;
        }
    }

    public static string Path(GameObject go) => go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;

    static IEnumerable<GameObject> Find(Func<GameObject, bool> match) => Engine.Hierarchy().Where(g => g.activeInHierarchy && match(g));

    /// <summary>The active object named by a name or Parent/Child path; "#k" picks the k-th match.</summary>
    public static GameObject Find(string path)
    {
        int k = 1, hash = path.LastIndexOf('#');
        if (hash > 0) { k = int.Parse(path.Substring(hash + 1)); path = path.Substring(0, hash); }
        return Find(g => Path(g) == path || Path(g).EndsWith("/" + path)).Skip(k - 1).FirstOrDefault();
    }

    public static void Click(string path)
    {
        var button = Find(path)?.GetComponent<Button>();
        if (button == null) { Console.WriteLine("No button at " + path); return; }
        if (!button.interactable || !button.enabled) { Console.WriteLine(path + " is not interactable"); return; }
        try { button.onClick.Invoke(); }
        catch (Exception e) { Debug.LogException(e); }
        Engine.Frame();
    }

    public static void Swipe(string direction)
    {
        var from = new Vector2(UnityEngine.Screen.width / 4f, UnityEngine.Screen.height / 2f);
        var step = direction switch { "up" => Vector2.up, "down" => Vector2.down, "left" => Vector2.left, _ => Vector2.right } * 150f;
        for (int i = 0; i < 3; i++)
        {
            Input.SetPointer(from + step * i, true);
            Engine.Frame();
        }
        Input.SetPointer(from + step * 2, false);
        Engine.Frame();
    }

    public static string Screen()
    {
        var lines = new List<string>();
        foreach (var go in Find(g => true))
        {
            var parts = new List<string>();
            foreach (var c in go.GetComponents<Component>())
                switch (c)
                {
                    case Text t when t.enabled: parts.Add("\"" + t.text + "\""); break;
                    case TMP_Text t when t.enabled: parts.Add("\"" + t.text + "\""); break;
                    case Image i when i.enabled: parts.Add("image " + (i.sprite != null ? i.sprite.name : "-") + (i.color != Color.white ? " " + i.color : "") + (i.fillAmount < 1 ? " fill " + i.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "")); break;
                    case Button b: parts.Add(b.interactable ? "[button]" : "[button, not interactable]"); break;
                    case Slider s: parts.Add("slider " + s.value.ToString("0.00", CultureInfo.InvariantCulture)); break;
                    case Scrollbar s: parts.Add("scrollbar " + s.value.ToString("0.00", CultureInfo.InvariantCulture)); break;
                }
            if (parts.Count > 0) lines.Add(Path(go) + ": " + string.Join(", ", parts));
        }
        lines.AddRange(Engine.guiLabels.Select(l => "label: " + l));
        return string.Join("\n", lines) + "\n";
    }
}
