// Stand-in for Unity's engine services (UnityEngine, UnityEngine.SceneManagement): Time, Input,
// PlayerPrefs (kept in a plain file), Application, SceneManager and WWW (a real HTTP GET), read
// from the build settings under ProjectSettings/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode { None, A, D, P, S, W, Escape }

    /// <summary>Keys and mouse buttons are pressed and released by the host (Press, Release,
    /// PressMouse, ReleaseMouse, MoveMouse); a press counts as "down" in the next frame only.</summary>
    public static class Input
    {
        static readonly HashSet<object> held = new HashSet<object>();
        static readonly HashSet<object> pressedSinceFrame = new HashSet<object>();
        static HashSet<object> down = new HashSet<object>();
        public static Vector3 mousePosition { get; private set; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(button);
        public static bool GetMouseButtonDown(int button) => down.Contains(button);
        public static bool anyKey => held.Count > 0;

        public static void Press(KeyCode key) { held.Add(key); pressedSinceFrame.Add(key); }
        public static void Release(KeyCode key) => held.Remove(key);
        public static void PressMouse(int button) { held.Add(button); pressedSinceFrame.Add(button); }
        public static void ReleaseMouse(int button) => held.Remove(button);
        public static void MoveMouse(Vector3 screenPosition) => mousePosition = screenPosition;

        internal static void NextFrame()
        {
            down = new HashSet<object>(pressedSinceFrame);
            pressedSinceFrame.Clear();
        }
        internal static void Clear() { held.Clear(); pressedSinceFrame.Clear(); down.Clear(); mousePosition = Vector3.zero; }
    }

    /// <summary>Kept in memory; Save writes a plain file that a new start reads back. The file is
    /// UNITY_STANDIN_PREFS when set, else PlayerPrefs.txt in the user's application data.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath => Environment.GetEnvironmentVariable("UNITY_STANDIN_PREFS") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity-stand-in", "PlayerPrefs.txt");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t', 3);
                        if (p.Length < 3) continue;
                        values[p[1]] = p[0] == "int" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                            : p[0] == "float" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
                    }
                return values;
            }
        }

        internal static void Drop() => values = null;

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll()
        {
            values = new Dictionary<string, object>();
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values.Select(p =>
                (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t" + p.Key + "\t" +
                Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }
    }

    public enum RuntimePlatform { WindowsEditor = 7, WindowsPlayer = 2, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        /// <summary>The host may set the platform; a fresh start is the Linux player.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Data");
        public static string version => BuildSettings.Version;

        /// <summary>Records the address (Host.OpenedUrls) instead of starting a browser.</summary>
        public static void OpenURL(string url) => Host.OpenedUrls.Add(url);

        public static void Quit()
        {
            Host.Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
            Host.HasQuit = true;
        }
    }

    /// <summary>The project's build settings (ProjectSettings/BuildSettings.txt, copied beside the
    /// build): the bundle version and the scene list in build order.</summary>
    static class BuildSettings
    {
        static string[] lines;
        static string[] Lines => lines ??= File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "BuildSettings.txt"))
            .Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray();
        internal static string Version => Lines.First(l => l.StartsWith("version:")).Substring(8).Trim();
        internal static string[] Scenes => Lines.Where(l => l.StartsWith("scene:")).Select(l => l.Substring(6).Trim()).ToArray();
    }

    /// <summary>A real HTTP GET. UNITY_STANDIN_WWW_BASE (scheme and host, e.g.
    /// http://127.0.0.1:8080) takes the place of the requested URL's own; unset, the request fails
    /// as it would offline.</summary>
    public class WWW : IEnumerator
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<(string text, string error)> request;

        public WWW(string url)
        {
            string baseUrl = Environment.GetEnvironmentVariable("UNITY_STANDIN_WWW_BASE");
            request = baseUrl == null ? Task.FromResult<(string, string)>((null, "Cannot resolve destination host"))
                : Get(new Uri(new Uri(baseUrl), new Uri(url).PathAndQuery));
        }

        static async Task<(string, string)> Get(Uri uri)
        {
            try
            {
                HttpResponseMessage response = await client.GetAsync(uri);
                string body = await response.Content.ReadAsStringAsync();
                return response.IsSuccessStatusCode ? (body, null) : (body, (int)response.StatusCode + " " + response.ReasonPhrase);
            }
            catch (Exception e) { return (null, e.Message); }
        }

        public bool isDone => request.IsCompleted;
        public string text => isDone ? request.Result.text ?? "" : "";
        public string error => isDone ? request.Result.error : null;

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !isDone;
        void IEnumerator.Reset() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    /// <summary>LoadScene happens at the end of the frame: the scene's objects go, the new scene
    /// becomes active and sceneLoaded fires so the host can fill it.</summary>
    public static class SceneManager
    {
        static Scene active;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= BuildSettings.Scenes.Length)
                throw new ArgumentException("Scene with build index " + sceneBuildIndex + " is not in the build settings.");
            Host.sceneToLoad = sceneBuildIndex;
        }
        public static void LoadScene(string sceneName)
        {
            int index = Array.IndexOf(BuildSettings.Scenes, sceneName);
            if (index < 0) throw new ArgumentException("Scene '" + sceneName + "' is not in the build settings.");
            Host.sceneToLoad = index;
        }

        internal static void SetActive(int index) => active = new Scene { name = BuildSettings.Scenes[index], buildIndex = index };
        internal static void RaiseLoaded() => sceneLoaded?.Invoke(active, LoadSceneMode.Single);
    }
}
