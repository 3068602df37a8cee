// Stand-in for the Unity engine: PlayerPrefs, kept as key=value lines in PlayerPrefs.txt under
// Application.persistentDataPath and written on every change. The file is read again whenever
// that path changes.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string s_Path;
        private static Dictionary<string, string> s_Values;

        private static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (path != s_Path)
                {
                    s_Path = path;
                    s_Values = new Dictionary<string, string>();
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int i = line.LastIndexOf('=');
                            s_Values[line.Substring(0, i)] = line.Substring(i + 1);
                        }
                    }
                }
                return s_Values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            return Values.TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(s_Path));
            File.WriteAllLines(s_Path, s_Values.Select(p => p.Key + "=" + p.Value));
        }
    }
}
