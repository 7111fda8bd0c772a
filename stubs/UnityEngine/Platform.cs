// Stand-in for the Unity engine: Application, PlayerPrefs, Debug, Input, Screen, Social, WWW, attributes and enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = Hugarian,
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        static string data;
        static SystemLanguage? language;
        const string Languages = "af Afrikaans ar Arabic eu Basque be Belarusian bg Bulgarian ca Catalan cs Czech da Danish nl Dutch "
            + "en English et Estonian fo Faroese fi Finnish fr French de German el Greek he Hebrew iw Hebrew hu Hungarian is Icelandic "
            + "id Indonesian it Italian ja Japanese ko Korean lv Latvian lt Lithuanian nb Norwegian nn Norwegian no Norwegian "
            + "pl Polish pt Portuguese ro Romanian ru Russian sr SerboCroatian hr SerboCroatian bs SerboCroatian sk Slovak "
            + "sl Slovenian es Spanish sv Swedish th Thai tr Turkish uk Ukrainian vi Vietnamese";

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        public static string dataPath { get => data ?? Directory.GetCurrentDirectory() + "/Assets"; set => data = value; }
        public static bool isEditor { get; set; }
        public static string productName { get; set; } = "HuntingGame";
        public static string bundleIdentifier { get; set; } = "com.example.huntinggame";
        public static RuntimePlatform platform { get; set; } =
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// Unlike Unity, where this is read-only, the host can set it here. If it is not set, it is
        /// read from the current .NET culture through the Languages table, and a language missing
        /// from that table gives English.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                if (language.HasValue) return language.Value;
                var c = CultureInfo.CurrentCulture;
                string two = c.TwoLetterISOLanguageName;
                if (two == "zh")
                    return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") || c.Name.EndsWith("MO")
                        ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                var parts = Languages.Split(' ');
                for (int i = 0; i < parts.Length; i += 2)
                    if (parts[i] == two) return Enum.Parse<SystemLanguage>(parts[i + 1]);
                return SystemLanguage.English;
            }
            set => language = value;
        }

        /// <summary>
        /// Only logs and raises quitting, and the process keeps running, whereas Unity's Quit shuts
        /// down the player.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitting?.Invoke();
        }

        /// <summary>
        /// Nothing is rendered, so this writes an all-black RGB PNG of Screen size times superSize,
        /// while Unity saves the real frame.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize = 0)
        {
            int s = Math.Max(1, superSize);
            string p = Path.DirectorySeparatorChar == '/' ? filename.Replace('\\', '/') : filename;
            string dir = Path.GetDirectoryName(p);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(p, Png.Encode(Screen.width * s, Screen.height * s, 3, null));
        }

        internal static void Emit(string text, string stack, LogType type)
        {
            Console.Out.WriteLine(text);
            if (!string.IsNullOrEmpty(stack)) Console.Out.WriteLine(stack);
            Console.Out.Flush();
            logMessageReceived?.Invoke(text, stack ?? "", type);
        }
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null) => Application.Emit(Str(message), null, LogType.Log);
        public static void LogError(object message, Object context = null) => Application.Emit(Str(message), null, LogType.Error);
        public static void LogException(Exception exception, Object context = null) =>
            Application.Emit(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        /// <summary>
        /// Both do nothing here, while in Unity's editor DrawRay draws a line in the Scene view and
        /// Break pauses play.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }
        public static void Break() { }
        static string Str(object m) => m == null ? "Null" : m.ToString();
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        /// <summary>Stand-in only: the host sets the value GetAxis returns.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed and settable, unlike Unity, where they are read-only and report the real
        /// display size.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class PlayerPrefs
    {
        class Data
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static string file = "playerprefs.json";
        static Data d;

        /// <summary>Stand-in only: the prefs file; setting it loads that file, or starts empty when it does not exist.</summary>
        public static string path { get => file; set { file = value; d = null; } }

        static Data D
        {
            get
            {
                if (d == null)
                {
                    d = File.Exists(file) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(file)) : null;
                    d = d ?? new Data();
                }
                return d;
            }
        }

        static void Drop(string key) { D.ints.Remove(key); D.strings.Remove(key); }
        public static int GetInt(string key, int defaultValue = 0) => D.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) { Drop(key); D.ints[key] = value; }
        public static string GetString(string key, string defaultValue = "") => D.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) { Drop(key); D.strings[key] = value; }
        public static bool HasKey(string key) => D.ints.ContainsKey(key) || D.strings.ContainsKey(key);
        public static void DeleteAll() => d = new Data();
        /// <summary>
        /// Only this call writes the JSON file. Unity also saves prefs on its own when the
        /// application quits, so changes that were not saved here are lost on exit.
        /// </summary>
        public static void Save()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(file, JsonSerializer.Serialize(D));
        }
    }

    public static class Social
    {
        /// <summary>
        /// The user never authenticates, and Authenticate reports false at once on every platform,
        /// where Unity's result depends on the platform's social service.
        /// </summary>
        class LocalUser : ILocalUser
        {
            public bool authenticated => false;
            public string userName => "";
            public string id => "";
            public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
        }
        public static ILocalUser localUser { get; } = new LocalUser();
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
        public byte[] data => new FormUrlEncodedContent(fields).ReadAsByteArrayAsync().Result;
    }

    /// <summary>A real HTTP request run in the background; a coroutine yielding it resumes once isDone,
    /// and its frame waits up to 5 s for the answer so that fast frames do not outrun it.</summary>
    public class WWW : YieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;
        readonly Task task;
        string body = "", err;
        byte[] raw = new byte[0];

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = Task.Run(async () =>
            {
                try
                {
                    using var resp = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    raw = await resp.Content.ReadAsByteArrayAsync();
                    body = Encoding.UTF8.GetString(raw);
                    if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
                catch (Exception e) { err = e.GetBaseException().Message; }
                done = true;
            });
        }

        public string url { get; }
        public bool isDone => done;
        public float progress => done ? 1f : 0f;
        public string text => done ? body : "";
        public byte[] bytes => done ? raw : new byte[0];
        public string error => done ? err : null;
        internal override bool IsDoneForYield => task.Wait(5000);
        public void Dispose() { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(params Type[] types) { this.types = types; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        void Authenticate(Action<bool> callback);
    }
}
