// Stand-in for Unity (UnityEngine): Debug (to standard output), PlayerPrefs (one JSON file whose path comes from
// the CABY_PLAYERPREFS environment variable), Screen, LayerMask, the keyboard (Input, KeyCode) and UnityEvent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static event Action<LogType, string> Logged;
        static void Write(LogType type, string text)
        {
            Console.WriteLine(type == LogType.Log ? text : $"[{type}] {text}");
            Logged?.Invoke(type, text);
        }
        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null");
        /// <summary>
        /// The context argument is ignored in this stub, whereas Unity uses it to highlight that
        /// object when the console entry is selected.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null");
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e) => Write(LogType.Exception, e.ToString());
        /// <summary>
        /// These draw nothing in this stub, unlike Unity, which shows the lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();

        internal static string FilePath =>
            Environment.GetEnvironmentVariable("CABY_PLAYERPREFS") is string p && p.Length > 0
                ? p : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".caby-playerprefs.json");

        internal static void Reload()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, JsonElement>()
                : new Dictionary<string, JsonElement>();
        }

        static PlayerPrefs() => Reload();

        static void Put(string key, object v) => values[key] = JsonSerializer.SerializeToElement(v);
        public static void SetInt(string key, int value) => Put(key, value);
        public static void SetFloat(string key, float value) => Put(key, value);
        public static void SetString(string key, string value) => Put(key, value);
        public static int GetInt(string key, int defaultValue = 0) =>
            values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void Save()
        {
            string dir = Path.GetDirectoryName(FilePath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity makes width and height read-only; this stub lets code set them, and they start at
        /// 1920 by 1080.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        static Rect? safe;
        public static Rect safeArea { get => safe ?? new Rect(0, 0, width, height); set => safe = value; }
        internal static void Reset() { width = 1920; height = 1080; safe = null; }
    }

    public struct LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        int mask;
        public int value { get => mask; set => mask = value; }
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
        /// <summary>
        /// A name that is not yet a layer is appended here as a new layer, unlike Unity, which
        /// returns -1, so GetMask also sets a bit for such a name where Unity skips it.
        /// </summary>
        public static int NameToLayer(string name)
        {
            int i = layers.IndexOf(name);
            if (i < 0 && !string.IsNullOrEmpty(name)) { layers.Add(name); i = layers.Count - 1; }
            return i;
        }
        public static int GetMask(params string[] names) => names.Aggregate(0, (m, n) => m | (1 << NameToLayer(n)));
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl,
        Mouse0, Mouse1, Mouse2
    }

    // The keyboard as a device stand-in: the host presses and releases keys (Host.KeyDown/KeyUp).
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        internal static event Action<KeyCode, bool> KeyChanged;

        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); }
        internal static void Press(KeyCode k) { if (held.Add(k)) { down.Add(k); KeyChanged?.Invoke(k, true); } }
        internal static void Release(KeyCode k) { if (held.Remove(k)) { up.Add(k); KeyChanged?.Invoke(k, false); } }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static bool IsHeld(KeyCode k) => held.Contains(k);

        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);

        /// <summary>
        /// An axis other than Horizontal or Vertical gives 0 in this stub, unlike Unity, which
        /// throws an ArgumentException for an axis that is not set up in its Input Manager.
        /// </summary>
        public static float GetAxisRaw(string axis)
        {
            float v = 0f;
            if (axis == "Horizontal")
            {
                if (held.Contains(KeyCode.D) || held.Contains(KeyCode.RightArrow)) v += 1f;
                if (held.Contains(KeyCode.A) || held.Contains(KeyCode.LeftArrow)) v -= 1f;
            }
            else if (axis == "Vertical")
            {
                if (held.Contains(KeyCode.W) || held.Contains(KeyCode.UpArrow)) v += 1f;
                if (held.Contains(KeyCode.S) || held.Contains(KeyCode.DownArrow)) v -= 1f;
            }
            return v;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (UnityAction a in listeners.ToList()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg) { foreach (UnityAction<T0> a in listeners.ToList()) a(arg); }
    }
}

namespace UnityEngine
{
    // Gizmos draw nothing here.
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
