// Stand-in for UnityEngine's services: Application (the licence check answers "not genuine"), Debug (to the console),
// PlayerPrefs (a file under Application.persistentDataPath), Input (keys pressed for one frame), Screen, QualitySettings,
// Resources (the host's table, and text files), Social, and the plain components and assets (Camera, Canvas, Sprite …).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        IPhonePlayer,
        Android,
        LinuxPlayer,
    }

    public class Application
    {
        private static string dataPath;

        public static RuntimePlatform platform
        {
            get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
        }

        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool genuineCheckAvailable { get { return true; } }

        /// <summary>This build is not the signed player of the store, so the licence check always fails.</summary>
        public static bool genuine { get { return false; } }

        /// <summary>The data folder: the host and the tests set it (AEONSEND_DATA, else the user's local application data).</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("AEONSEND_DATA");
                    if (string.IsNullOrEmpty(dataPath)) dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AeonsEnd");
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            // Unity's persistentDataPath has no setter; here setting it changes the folder and
            // drops the loaded prefs, so PlayerPrefs reads the new folder's file next.
            set { dataPath = value; PlayerPrefs.Reload(); }
        }

        public static string temporaryCachePath { get { var p = Path.Combine(Path.GetTempPath(), "AeonsEnd"); Directory.CreateDirectory(p); return p; } }

        /// <summary>The URLs opened, latest last (nothing is launched).</summary>
        public static readonly List<string> OpenedURLs = new List<string>();

        public static event Action quitting;
        public static bool isQuitting { get; private set; }

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        /// <summary>
        /// Unity ends the player here; this only sets isQuitting, saves the prefs and raises
        /// quitting, and the process keeps running.
        /// </summary>
        public static void Quit()
        {
            isQuitting = true;
            PlayerPrefs.Save();
            quitting?.Invoke();
        }
    }

    public class Debug
    {
        /// <summary>Every line logged since the start, as a crash or user report would attach it.</summary>
        public static readonly List<string> History = new List<string>();

        private static void Write(string level, object message)
        {
            string line = level + message;
            lock (History) History.Add(line);
            Console.Error.WriteLine(line);
        }

        public static void Break() { }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }

    /// <summary>Player preferences kept in PlayerPrefs.json under Application.persistentDataPath, written on every change.</summary>
    public class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        private static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() { if (values != null) File.WriteAllText(FilePath, JsonSerializer.Serialize(values)); }
    }

    /// <summary>
    /// Numbered 0 to 4 in this order, unlike Unity, where Escape is 27, so a key stored as an int
    /// differs between the two.
    /// </summary>
    public enum KeyCode
    {
        None,
        Escape,
        Menu,
        Return,
        Space,
    }

    /// <summary>Keys pressed by the host last for one frame; the mouse is never down.</summary>
    public class Input
    {
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressedNext = new HashSet<KeyCode>();

        public static void PressKey(KeyCode key) { pressedNext.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
        /// <summary>
        /// Unity's GetKey stays true while the key is held; here it equals GetKeyDown, true only
        /// for the frame after EndFrame.
        /// </summary>
        public static bool GetKey(KeyCode key) { return pressed.Contains(key); }
        public static bool GetMouseButton(int button) { return false; }
        public static Vector3 mousePosition { get; set; }

        internal static void EndFrame()
        {
            pressed.Clear();
            pressed.UnionWith(pressedNext);
            pressedNext.Clear();
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height; }
    }

    /// <summary>A window of the host: its size is kept, and its full screen flag across runs, as a player keeps it in its prefs; the offered resolutions are the usual desktop ones.</summary>
    public class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get { return PlayerPrefs.GetInt("Screen.fullScreen", 1) != 0; } set { PlayerPrefs.SetInt("Screen.fullScreen", value ? 1 : 0); } }

        public static Resolution[] resolutions
        {
            get
            {
                return new[] { (1280, 720), (1366, 768), (1600, 900), (1920, 1080), (2560, 1440) }
                    .Select(r => new Resolution { width = r.Item1, height = r.Item2, refreshRate = 60 }).ToArray();
            }
        }

        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    /// <summary>The quality levels of a Unity project's default settings; the chosen level is kept across runs, as a player keeps it in its prefs.</summary>
    public class QualitySettings : Object
    {
        public static string[] names { get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; } }
        public static int GetQualityLevel() { return PlayerPrefs.GetInt("QualitySettings.level"); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { PlayerPrefs.SetInt("QualitySettings.level", Mathf.Clamp(index, 0, names.Length - 1)); }
    }

    public class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    /// <summary>Assets by path: the host's table gives the type made for a path; text assets are read from the Resources folder beside the program.</summary>
    public static class Resources
    {
        /// <summary>The host's table: the type of asset that a path holds, or null where nothing is there.</summary>
        public static Func<string, Type> typeAt;

        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type requested)
        {
            if (loaded.TryGetValue(path, out var asset) && asset) return asset;
            if (requested == typeof(TextAsset) || requested == typeof(Object))
            {
                var file = new[] { ".json", ".txt", ".bytes" }.Select(ext => Path.Combine(AppContext.BaseDirectory, "Resources", path + ext)).FirstOrDefault(File.Exists);
                if (file != null) return loaded[path] = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            var type = typeAt?.Invoke(path);
            if (type == null || !requested.IsAssignableFrom(type) && !(typeof(Component).IsAssignableFrom(type) && requested == typeof(GameObject))) return null;
            asset = SceneManager.CreateAsset(type, path);
            if ((requested == typeof(GameObject) || requested == typeof(Object)) && asset is Component c) asset = c.gameObject;
            return loaded[path] = asset;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Unity's Camera.main is the first enabled camera tagged MainCamera; here it is any Camera
        /// that FindObjectOfType finds, with no tag check.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace,
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Unity measures this from the anchors' reference point; here it is localPosition, so the
        /// two agree only where that point is the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        // A stretched rect (anchors apart) takes its share of its parent's size, a canvas's parent being the screen.
        public Rect rect
        {
            get
            {
                var size = sizeDelta;
                if (anchorMax != anchorMin)
                {
                    var p = parent as RectTransform;
                    var parentSize = p != null && p.GetComponent<Canvas>() == null ? p.rect.size : new Vector2(Screen.width, Screen.height);
                    size = new Vector2(size.x + (anchorMax.x - anchorMin.x) * parentSize.x, size.y + (anchorMax.y - anchorMin.y) * parentSize.y);
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>
        /// Unlike Unity, no rotation or scale is applied: each corner is position plus a corner of
        /// rect, in Unity's order bottom-left, top-left, top-right, bottom-right.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            var p = position;
            fourCornersArray[0] = p + new Vector3(r.x, r.y, 0);
            fourCornersArray[1] = p + new Vector3(r.x, r.y + r.height, 0);
            fourCornersArray[2] = p + new Vector3(r.x + r.width, r.y + r.height, 0);
            fourCornersArray[3] = p + new Vector3(r.x + r.width, r.y, 0);
        }
    }

    /// <summary>Screen and world space are the same plane here: no camera projection.</summary>
    public class RectTransformUtility
    {
        /// <summary>
        /// Unity casts the point through the camera onto the rect's plane and may return false;
        /// here the world point is the screen point and the answer is always true.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = screenPoint;
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return worldPoint; }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public class PropertyAttribute : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Keeps the encoded image; its size is read from a PNG header when there is one.</summary>
        public bool LoadImage(byte[] bytes)
        {
            // Unity decodes PNG and JPG pixels; this decodes nothing, takes only data with PNG at
            // bytes 1 to 3, and reads big-endian width and height from bytes 16 to 23 of its
            // header chunk.
            if (bytes == null || bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return false;
            width = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
            height = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
            return true;
        }
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public ParticleSystemMainModule /* real: ParticleSystem.MainModule (nested struct) */ main { get; set; } = new ParticleSystemMainModule();
    }

    public class ParticleSystemMainModule
    {
        public float simulationSpeed { get; set; } = 1f;
        public float startSizeMultiplier { get; set; } = 1f;
        public float startSpeedMultiplier { get; set; } = 1f;
        public ParticleSystemMinMaxGradient /* real: ParticleSystem.MinMaxGradient */ startColor { get; set; } = new ParticleSystemMinMaxGradient();
    }

    public class ParticleSystemMinMaxGradient
    {
        public Color color { get; set; } = Color.white;
        public Color colorMax { get; set; } = Color.white;
        public Color colorMin { get; set; } = Color.white;
    }

    /// <summary>The social facade: every call goes to Social.Active.</summary>
    public class Social
    {
        /// <summary>
        /// Null until the host sets it, unlike Unity, which starts with a default platform; while
        /// null, localUser gives null and the calls below throw.
        /// </summary>
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser { get { return Active?.localUser; } }
        public static void ReportProgress(string identifier, double percentCompleted, Action<bool> callback) { Active.ReportProgress(identifier, percentCompleted, callback); }
        public static ILeaderboard CreateLeaderboard() { return Active.CreateLeaderboard(); }
        public static void ReportScore(long score, string identifier, Action<bool> callback) { Active.ReportScore(score, identifier, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}
