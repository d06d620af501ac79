// Stand-in for the Unity engine (UnityEngine): time, input, PlayerPrefs, the application and device, scenes and
// WWW, on the simulated clock of Host's player loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public const float fixedDeltaTime = 0.02f;
        public static float deltaTime => Host.inFixed ? fixedDeltaTime : Host.step * timeScale;
        public static float realtimeSinceStartup => (float)Host.realtime;
    }

    public enum KeyCode { Escape, UpArrow, DownArrow }

    public static class Input
    {
        // True during the one frame after the host pressed the key.
        public static bool GetKeyDown(KeyCode key) => Host.down.Contains(key);
        public static bool GetKey(KeyCode key) => Host.held.Contains(key);
    }

    // Kept in playerprefs.json in PERSISTENT_DATA_PATH, or else the working directory, written as they change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        static string file;

        internal static void Load()
        {
            file = Path.Combine(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Directory.GetCurrentDirectory(), "playerprefs.json");
            prefs = !File.Exists(file) ? new Dictionary<string, object>()
                : JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))
                    .ToDictionary(p => p.Key, p => p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString());
        }

        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        static void Set(string key, object value)
        {
            prefs[key] = value;
            File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static void Quit() => Host.quit = true;
        // The device's browser.
        public static void OpenURL(string url) => Console.WriteLine("Opening " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("The phone vibrates");
    }

    public static class Screen
    {
        public const int width = 1080, height = 1920;
    }

    // A real HTTP GET, finished before the constructor returns. WWW_BASE_URL, when set, replaces the scheme, host
    // and port of every request, so runs point it at this machine.
    public class WWW : CustomYieldInstruction
    {
        public string text = "", error;

        public WWW(string url)
        {
            string baseUrl = Environment.GetEnvironmentVariable("WWW_BASE_URL");
            if (!string.IsNullOrEmpty(baseUrl))
                url = baseUrl.TrimEnd('/') + new Uri(url).PathAndQuery;
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
                var response = client.GetAsync(url).Result;
                text = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode)
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }

        public override bool keepWaiting => false;
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        // The switch happens at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => Host.LoadScene(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Host.LoadSceneAsync(sceneBuildIndex);
        public static Scene GetActiveScene() => new Scene { buildIndex = Host.activeScene };
    }
}

namespace UnityEngine.Networking
{
    // Only here so that the scripts' using of this namespace compiles.
    internal static class Namespace { }
}
