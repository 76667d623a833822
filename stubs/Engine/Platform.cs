// Stand-in for the engine's platform services (UnityEngine): the application, screen, system
// info, log, PlayerPrefs kept in a file the host names, and WWW, which posts its form over HTTP.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>
        /// Fixed to Android here; Unity reports the platform it runs on.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static int targetFrameRate;
        public static void Quit() => Engine.QuitRequested = true;
        /// <summary>
        /// Only prints the address here instead of opening it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static int sleepTimeout;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Environment.MachineName;
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
        /// <summary>
        /// Always 0 here, unlike Unity, which reports the device's figure.
        /// </summary>
        public static int graphicsMemorySize => 0;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class PlayerPrefs
    {
        // The host's side: the file that keeps the prefs; null keeps them in memory.
        public static string FileName;
        static Dictionary<string, string> data;

        static Dictionary<string, string> Data => data ??= FileName != null && File.Exists(FileName)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FileName))
            : new Dictionary<string, string>();

        internal static void Reset() => data = null;

        public static int GetInt(string key, int defaultValue = 0) =>
            Data.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Data.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void SetFloat(string key, float value) => Data[key] = value.ToString("R", CultureInfo.InvariantCulture);
        public static void SetString(string key, string value) => Data[key] = value;

        public static void Save()
        {
            if (FileName != null) File.WriteAllText(FileName, JsonSerializer.Serialize(Data));
        }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
    }

    // Posts the form for real; a coroutine that yields it resumes once the answer is in.
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly System.Threading.Tasks.Task<string> request;
        string _text = "", _error;
        bool _done;

        public WWW(string url, WWWForm form)
        {
            request = Post(url, form);
        }

        static async System.Threading.Tasks.Task<string> Post(string url, WWWForm form)
        {
            HttpResponseMessage answer = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
            answer.EnsureSuccessStatusCode();
            return await answer.Content.ReadAsStringAsync();
        }

        internal void Complete()
        {
            if (_done) return;
            _done = true;
            try { _text = request.GetAwaiter().GetResult(); }
            catch (Exception e) { _error = e.Message; }
        }

        public string text { get { Complete(); return _text; } }
        public string error { get { Complete(); return _error; } }
    }
}
