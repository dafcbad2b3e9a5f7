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
        // Each value is stored with its type: "i:3", "s:text".
        static string File => Path.Combine(Host.DeviceFolder, "playerprefs.txt");

        static Dictionary<string, string> Read() => System.IO.File.Exists(File)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
            : new Dictionary<string, string>();

        static void Set(string key, string typed)
        {
            var prefs = Read();
            prefs[key] = typed;
            Directory.CreateDirectory(Host.DeviceFolder);
            // The file is rewritten on every set, whereas Unity keeps changes in memory until
            // PlayerPrefs.Save or quitting.
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(prefs));
        }

        static string Get(string key, string type) =>
            Read().TryGetValue(key, out string v) && v.StartsWith(type) ? v.Substring(2) : null;

        public static void SetInt(string key, int value) => Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s:" + value);

        public static int GetInt(string key, int defaultValue) =>
            Get(key, "i:") is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key) => Get(key, "s:") ?? "";
    }
}
