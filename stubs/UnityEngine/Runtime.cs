// Stand-in for the Unity engine: Time, Debug, Application, Input, Screen, scenes, resources and GUI labels.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Always equal to deltaTime, while Unity smooths this value over several frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            realtimeSinceStartup += step;
            deltaTime = step * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(object message, LogType type, string stack = "")
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Raise(text, stack, type);
        }
        public static void Log(object message) => Write(message, LogType.Log);
        public static void Log(object message, Object context) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogWarning(object message, Object context) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogError(object message, Object context) => Write(message, LogType.Error);
        public static void LogException(Exception e) => Write(e.GetType().Name + ": " + e.Message, LogType.Exception, e.StackTrace);
    }

    public enum RuntimePlatform { LinuxPlayer, OSXPlayer, WindowsPlayer, IPhonePlayer, Android, OSXEditor, WindowsEditor, LinuxEditor }

    public enum SystemLanguage { English, Spanish, Unknown }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string text, string stack, LogType type) => logMessageReceived?.Invoke(text, stack, type);

        public static string identifier { get; set; } = "";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always LinuxPlayer, whatever system the code is running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("es") ? SystemLanguage.Spanish : SystemLanguage.English;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".runnergame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.quitRequested = true;
        }
    }

    public static class Input
    {
        static Vector2 pointer;
        static bool down, wasDown;

        /// <summary>Set by the host: where the pointer is and whether the primary button is held.</summary>
        public static void SetPointer(Vector2 position, bool pressed) { pointer = position; down = pressed; }
        internal static void EndFrame() => wasDown = down;

        public static Vector3 mousePosition => pointer;
        /// <summary>
        /// Only button 0 is tracked, so any other button index always reads as up.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && down;
        public static bool GetMouseButtonDown(int button) => button == 0 && down && !wasDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && !down && wasDown;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, unlike Unity, which reports the real screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(TextAsset));
        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Only TextAsset loads are served, so a request for any other type gives null, while
            // Unity also loads prefabs, textures and other assets.
            if (file == null || !type.IsAssignableFrom(typeof(TextAsset))) return null;
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public TextAnchor alignment;
    }

    public static class GUI
    {
        public static void Label(Rect position, string text) => Label(position, text, null);
        public static void Label(Rect position, string text, GUIStyle style)
        {
            // Records the text in Engine.guiLabels and draws nothing, and the rect and style are
            // ignored.
            if (Engine.inGui) Engine.guiLabels.Add(text);
        }
    }

    public class Shader : Object
    {
        static readonly System.Collections.Generic.Dictionary<string, float> globals = new System.Collections.Generic.Dictionary<string, float>();
        public static void SetGlobalFloat(string name, float value) => globals[name] = value;
        public static float GetGlobalFloat(string name) => globals.TryGetValue(name, out float v) ? v : 0;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name => Engine.SceneName(buildIndex);
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            int index = Engine.SceneIndex(sceneName);
            if (index < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            else Engine.RequestScene(index);
        }
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}
