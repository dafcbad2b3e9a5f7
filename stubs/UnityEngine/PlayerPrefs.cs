// Stand-in for Unity's PlayerPrefs: kept in playerprefs.txt in the device folder (Host.DeviceFolder),
// read from the file on every call.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Each value is stored with its type: "i:3", "f:0.5", "s:text".
        static string File => Path.Combine(Host.DeviceFolder, "playerprefs.txt");

        static Dictionary<string, string> Read() => System.IO.File.Exists(File)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
            : new Dictionary<string, string>();

        static void Write(Dictionary<string, string> prefs)
        {
            Directory.CreateDirectory(Host.DeviceFolder);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(prefs));
        }

        static void Set(string key, string typed)
        {
            var prefs = Read();
            prefs[key] = typed;
            Write(prefs);
        }

        static string Get(string key, string type) =>
            Read().TryGetValue(key, out string v) && v.StartsWith(type) ? v.Substring(2) : null;

        public static void SetInt(string key, int value) => Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s:" + value);

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) =>
            Get(key, "i:") is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) =>
            Get(key, "f:") is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, "s:") ?? defaultValue;

        public static bool HasKey(string key) => Read().ContainsKey(key);

        public static void DeleteKey(string key)
        {
            var prefs = Read();
            if (prefs.Remove(key)) Write(prefs);
        }

        public static void DeleteAll()
        {
            if (System.IO.File.Exists(File)) System.IO.File.Delete(File);
        }

        // Every Set is written at once.
        public static void Save() { }
    }
}
