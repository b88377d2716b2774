// Stand-in for Unity's assets: textures, fonts, audio, Resources and AssetBundles. Resources reads the files
// under Resources/ in the output folder; a stand-in bundle is a text file with one asset name a line, where
// "Name: TypeA, TypeB" gives that GameObject those components. A .prefab file lists its component types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        byte[] data = new byte[0];

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Keeps the bytes; a PNG's size is read from its header.
        public bool LoadImage(byte[] bytes)
        {
            data = bytes;
            // Only data whose bytes 1 to 3 read PNG is taken, and only its size is read,
            // big-endian from the width and height fields at bytes 16 to 23. No pixels are
            // decoded, and JPG data, which Unity's LoadImage also decodes, gives false here.
            if (bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return false;
            width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
            height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
            return true;
        }

        /// <summary>
        /// Hands back the bytes last given to LoadImage unchanged, or an empty array, whereas Unity
        /// encodes the texture's pixels to PNG.
        /// </summary>
        public byte[] EncodeToPNG() { return data; }
    }

    public class Font : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public float time;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true once set, since no time passes for the clip here; in Unity it turns
        /// false when a clip that does not loop ends. PlayOneShot below plays nothing, unlike
        /// Unity.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = clip != null; }
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) { }
        public void Stop() { isPlaying = false; }
    }

    public static class Resources
    {
        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : FromFile(file);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Folder, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f).Select(FromFile).OfType<T>().ToArray();
        }

        public static void UnloadUnusedAssets() { }

        static Object FromFile(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".prefab": return Asset(name, File.ReadAllLines(file));
                case ".png": Texture2D t = new Texture2D(2, 2) { name = name }; t.LoadImage(File.ReadAllBytes(file)); return t;
                case ".ttf": return new Font { name = name };
                case ".wav": return new AudioClip { name = name };
                default: return null;
            }
        }

        // A GameObject asset (not a scene object) with the named component types.
        internal static GameObject Asset(string name, IEnumerable<string> componentTypes)
        {
            GameObject go = new GameObject(name, true);
            foreach (string typeName in componentTypes.Select(t => t.Trim()).Where(t => t.Length > 0))
                go.AddComponent(typeof(Object).Assembly.GetTypes().First(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t)));
            return go;
        }
    }

    public class AssetBundle : Object
    {
        static HashSet<string> open = new HashSet<string>();
        string path;
        Dictionary<string, string[]> assets = new Dictionary<string, string[]>();
        Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // Null when the file is missing, or already open in another bundle, as in Unity.
        public static AssetBundle LoadFromFile(string path)
        {
            string full = Path.GetFullPath(path);
            if (!File.Exists(full) || !open.Add(full)) return null;
            AssetBundle bundle = new AssetBundle { path = full, name = Path.GetFileName(full) };
            foreach (string line in File.ReadAllLines(full).Where(l => l.Trim().Length > 0))
            {
                string[] parts = line.Split(':');
                bundle.assets[parts[0].Trim()] = parts.Length > 1 ? parts[1].Split(',') : new string[0];
            }
            return bundle;
        }

        public string[] GetAllAssetNames() { return assets.Keys.ToArray(); }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (destroyed || !assets.ContainsKey(name)) return null;
            if (!loaded.TryGetValue(name, out Object asset))
            {
                if (typeof(T) == typeof(GameObject)) asset = Resources.Asset(name, assets[name]);
                else if (typeof(T) == typeof(Font)) asset = new Font { name = name };
                else if (typeof(T) == typeof(AudioClip)) asset = new AudioClip { name = name };
                else asset = new Texture2D(2, 2) { name = name };
                loaded[name] = asset;
            }
            return asset as T;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            open.Remove(path);
            destroyed = true;
            if (unloadAllLoadedObjects) foreach (Object asset in loaded.Values) DestroyImmediate(asset);
        }
    }

    public static class Caching
    {
        /// <summary>
        /// Clears nothing and always gives true, whereas Unity deletes the cached bundle data.
        /// </summary>
        public static bool CleanCache() { return true; }
    }
}
