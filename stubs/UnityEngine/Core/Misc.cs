// Stand-in for Unity's Debug, Application and script attributes, plus this stand-in's own Settings.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>Not Unity's: the stand-in's settings, each from an environment variable; tests may set them.</summary>
    public static class Settings
    {
        static string Env(string name, string fallback) {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }
        /// <summary>Where PlayerPrefs live (GAME_DATA_DIR).</summary>
        public static string DataFolder = Env("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-data"));
        /// <summary>Application.streamingAssetsPath (GAME_STREAMING_ASSETS).</summary>
        public static string StreamingAssets = Env("GAME_STREAMING_ASSETS", Path.Combine(AppContext.BaseDirectory, "StreamingAssets"));
        /// <summary>The device's user language (GAME_LANGUAGE).</summary>
        public static string Language = Env("GAME_LANGUAGE", "ENGLISH");
        /// <summary>A room invite code handed to the game at start (GAME_INVITE_CODE).</summary>
        public static string InviteCode = Env("GAME_INVITE_CODE", "");
        /// <summary>The room server's WebSocket URL (GAME_ROOM_SERVER).</summary>
        public static string RoomServerUrl = Env("GAME_ROOM_SERVER", "ws://127.0.0.1:15674/ws");
        /// <summary>"host=127.0.0.1:port,..." : web requests to these hosts go to loopback (GAME_HOST_MAP).</summary>
        public static string HostMap = Env("GAME_HOST_MAP", "");
        /// <summary>Not 0: the seed the host gives UnityEngine.Random when a game scene starts (GAME_SEED).</summary>
        public static int Seed = int.TryParse(Env("GAME_SEED", "0"), out int seed) ? seed : 0;
        /// <summary>Where logs, toasts and device calls are printed.</summary>
        public static Action<string> Output = Console.WriteLine;
    }

    public static class Debug
    {
        static void Print(string kind, object message) => Settings.Output(kind + ": " + message);
        public static void Log(object message) => Print("LOG", message);
        public static void LogWarning(object message) => Print("WARNING", message);
        public static void LogError(object message) => Print("ERROR", message);
        public static void LogException(Exception e) => Print("EXCEPTION", e);
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string streamingAssetsPath => Settings.StreamingAssets;
        public static bool runInBackground { get; set; }
        public static void OpenURL(string url) => Settings.Output("OPEN URL: " + url);
        public static void Quit() {
            Settings.Output("APPLICATION QUIT");
            EngineLoop.Quit();
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName, int order) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }
}
