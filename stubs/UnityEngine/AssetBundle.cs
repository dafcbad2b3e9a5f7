// Stand-in for Unity's AssetBundle, AssetBundleRequest and Caching. Unity's bundle format is not
// rebuilt: a bundle is a text file, one asset a line with its child objects after a colon
// ("vase: handle, lid"). Caching keeps LoadFromCacheOrDownload's files under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly List<KeyValuePair<string, string[]>> entries = new List<KeyValuePair<string, string[]>>();
        readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();
        bool unloaded;

        // Null when the bytes are binary (no such text file) or hold no asset line.
        internal static AssetBundle Parse(byte[] bytes, string name)
        {
            if (Array.IndexOf(bytes, (byte)0) >= 0) return null;
            var bundle = new AssetBundle { name = name };
            foreach (string line in Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF').Split('\n'))
            {
                string[] parts = line.Split(':', 2);
                string asset = parts[0].Trim();
                if (asset.Length == 0) continue;
                string[] children = parts.Length < 2 ? new string[0]
                    : parts[1].Split(',').Select(c => c.Trim()).Where(c => c.Length > 0).ToArray();
                bundle.entries.Add(new KeyValuePair<string, string[]>(asset, children));
            }
            return bundle.entries.Count > 0 ? bundle : null;
        }

        public Object mainAsset => Load(entries[0].Key);

        public AssetBundleRequest LoadAssetAsync(string name, Type type) =>
            new AssetBundleRequest(type.IsAssignableFrom(typeof(GameObject)) ? Load(name) : null);

        // The asset as a template like a prefab: active but outside the scene (Instantiate makes the live copy).
        GameObject Load(string name)
        {
            if (unloaded) return null;
            int i = entries.FindIndex(e => string.Equals(e.Key, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) return null;
            if (loaded.TryGetValue(entries[i].Key, out GameObject template)) return template;
            template = new GameObject(entries[i].Key);
            foreach (string child in entries[i].Value)
                new GameObject(child).transform.SetParent(template.transform, false);
            Engine.objects.RemoveAll(g => g.transform.root == template.transform);
            return loaded[entries[i].Key] = template;
        }

        // true also destroys the templates loaded from it; copies made with Instantiate stay.
        public void Unload(bool unloadAllLoadedObjects)
        {
            unloaded = true;
            if (unloadAllLoadedObjects)
                foreach (GameObject template in loaded.Values) Destroy(template);
            loaded.Clear();
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; private set; }

        internal AssetBundleRequest(Object asset)
        {
            this.asset = asset;
            isDone = true;
        }
    }

    public static class Caching
    {
        public static bool ready => true;

        static string Folder => Path.Combine(Application.persistentDataPath, "Cache");

        internal static string FileFor(string url, int version) =>
            Path.Combine(Folder, Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url + "#" + version))));

        public static bool CleanCache()
        {
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            return true;
        }
    }
}
