// Stand-in for Unity's Resources, TextAsset, SceneManager, PlayerPrefs and JsonUtility
// (UnityEngine, UnityEngine.SceneManagement).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string name, string text) { this.name = name; this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }

    /// <summary>TextAssets are the files under the program's Resources/ folder; prefabs are what the
    /// host registers with Engine.RegisterPrefab. A backslash path means the same as a slash path.</summary>
    public static class Resources
    {
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            path = Engine.Normalize(path);
            GameObject prefab = Engine.Prefab(path);
            if (!(prefab is null)) return prefab;
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
            return file == null ? null : Text(file);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object found = Load(path);
            return systemTypeInstance.IsInstanceOfType(found) ? found : null;
        }

        public static Object[] LoadAll(string path)
        {
            string dir = Path.Combine(Root, Engine.Normalize(path));
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(Text).ToArray();
        }

        static Object Text(string file) => new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file));
    }

    /// <summary>Kept in a JSON file, so that a later start finds what an earlier one saved: the file
    /// named by the PLAYERPREFS_PATH variable, else PlatformGame/PlayerPrefs.json in the user's
    /// local application data folder (~/.local/share on Linux). A test may point FilePath elsewhere.</summary>
    public static class PlayerPrefs
    {
        public static string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PlatformGame", "PlayerPrefs.json");

        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string loadedFrom;

        static Store Data
        {
            get
            {
                if (store == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return store;
            }
        }

        public static bool HasKey(string key) => Data.Ints.ContainsKey(key) || Data.Strings.ContainsKey(key);
        public static int GetInt(string key) => Data.Ints.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) { Data.Strings.Remove(key); Data.Ints[key] = value; }
        public static string GetString(string key) => Data.Strings.TryGetValue(key, out string value) ? value : "";
        public static void SetString(string key, string value) { Data.Ints.Remove(key); Data.Strings[key] = value; }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
    }

    /// <summary>Public fields, through System.Text.Json.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Scenes are the builder callbacks that the host registers with Engine.RegisterScene;
    /// a load takes place at the end of the frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.QueueLoad(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.QueueAsync(sceneName);

        public static Scene GetActiveScene() => new Scene { name = Engine.LoadedScenes.FirstOrDefault() };
    }
}
