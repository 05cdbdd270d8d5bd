// Plain stand-in for the Unity engine's PlayerPrefs: real persistence in one JSON file, written on
// every change. PLAYERPREFS_PATH points it elsewhere (the tests use their own file).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> values;
        static string loadedFrom;

        static string FilePath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                if (!string.IsNullOrEmpty(path)) return path;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tankgame", "playerprefs.json");
            }
        }

        static Dictionary<string, string[]> Values
        {
            get
            {
                var path = FilePath;
                // The file is read only when nothing is cached yet or PLAYERPREFS_PATH now names
                // another file; later outside edits to that file are not seen, and the next Save
                // overwrites them.
                if (values == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path))
                        : new Dictionary<string, string[]>();
                }
                return values;
            }
        }

        static string Get(string key, string type)
        {
            string[] v;
            return Values.TryGetValue(key, out v) && v[0] == type ? v[1] : null;
        }

        static void Set(string key, string type, string value)
        {
            Values[key] = new[] { type, value };
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            var v = Get(key, "int");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            var v = Get(key, "float");
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue = "") { return Get(key, "string") ?? defaultValue; }

        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "string", value); }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            var path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(Values));
        }
    }
}
