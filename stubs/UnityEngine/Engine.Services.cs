// Stand-in for the Unity engine: values, time, input, the screen, audio, camera and the small
// services (Application, PlayerPrefs, Resources, Random, Debug). Only what the game's scripts call,
// plus the setters the start needs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
        public static Color black => new Color(0, 0, 0, 1);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", r, g, b);
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Time
    {
        /// <summary>
        /// Every frame here lasts exactly one sixtieth of a second, unlike Unity, where deltaTime
        /// is the measured time since the previous frame.
        /// </summary>
        public static float deltaTime => 1f / 60f;
    }

    public static class Random
    {
        static System.Random generator = new System.Random();
        public static void InitState(int seed) => generator = new System.Random(seed);
        /// <summary>The maximum is excluded.</summary>
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : generator.Next(minInclusive, maxExclusive);
        /// <summary>Both ends are included.</summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * (float)(generator.Next() / (double)(int.MaxValue - 1));
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Output(message?.ToString());
    }

    public enum RuntimePlatform { WindowsEditor, Android, LinuxPlayer }

    public static class Application
    {
        /// <summary>
        /// The platform is always LinuxPlayer and isEditor always false in this stub, whereas Unity
        /// reports the platform the game really runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        /// <summary>
        /// Settable here and "." until set, unlike Unity, where persistentDataPath is read-only and
        /// given by the platform.
        /// </summary>
        public static string persistentDataPath { get; set; } = ".";
        /// <summary>
        /// Only prints the URL in this stub, unlike Unity, which opens it in the default browser.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("Application", "open URL " + url);
        public static void Quit()
        {
            Engine.Print("Application", "quit");
            Engine.HasQuit = true;
        }
    }

    public struct Resolution { public int width, height; }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }
        public static Resolution currentResolution { get; private set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            if (width == Screen.width && height == Screen.height && fullscreen == fullScreen) return;
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
            Engine.Print("Screen", width + "x" + height + (fullscreen ? " full screen" : " windowed"));
        }

        internal static void Clear()
        {
            width = 1024; height = 768; fullScreen = false;
            currentResolution = new Resolution { width = 1920, height = 1080 };
        }
    }

    public enum CursorMode { Auto }

    public static class Cursor
    {
        static Texture2D current;
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            if (texture == current) return;
            current = texture;
            Engine.Print("Cursor", texture == null ? "default" : "custom " + texture.name);
        }
        internal static void Clear() => current = null;
    }

    public enum KeyCode { Tab, Return, KeypadEnter, Escape, LeftShift, RightShift, LeftAlt, RightAlt }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static bool leftButton;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// An axis that was never set reads 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
        /// <summary>
        /// Only the left button (0) can be held in this stub, so any other button always reads
        /// false, unlike Unity, which reports buttons 1 and 2 too.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && leftButton;

        // The start's side: what the player does.
        public static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }
        public static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); }
        /// <summary>An axis value for the next frame only.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void SetMouseButton(bool held) => leftButton = held;

        internal static void EndFrame() { down.Clear(); up.Clear(); axes.Clear(); }
        internal static void Clear() { held.Clear(); EndFrame(); leftButton = false; }
    }

    /// <summary>Ints kept in a file under persistentDataPath; Save writes it.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, int> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, int>();
                if (System.IO.File.Exists(File))
                    foreach (var line in System.IO.File.ReadAllLines(File).Where(l => l.Contains('=')))
                        values[line.Substring(0, line.LastIndexOf('='))] = int.Parse(line.Substring(line.LastIndexOf('=') + 1));
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void Save() => System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "=" + p.Value));
        internal static void Clear() => values = null;
    }

    /// <summary>What the start registered under each path.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!registry.TryGetValue(path, out var found)) return null;
            if (systemTypeInstance.IsInstanceOfType(found)) return found;
            return (found as GameObject)?.GetComponent(systemTypeInstance);
        }

        /// <summary>The start's side; a GameObject registered here leaves the scene and becomes a
        /// prefab.</summary>
        public static void Register(string path, Object asset)
        {
            registry[path] = asset;
            if (asset is GameObject prefab) Unplace(prefab);
        }

        static void Unplace(GameObject go)
        {
            Engine.Objects.Remove(go);
            foreach (var child in go.transform.children) Unplace(child.gameObject);
        }

        internal static void Clear() => registry.Clear();
    }

    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public class AsyncOperation
    {
        readonly string scene;
        bool allow;
        internal AsyncOperation(string scene) { this.scene = scene; }
        public bool isDone { get; internal set; }
        /// <summary>Holds at 0.9 while activation is not allowed.</summary>
        public float progress => isDone ? 1f : 0.9f;
        public bool allowSceneActivation
        {
            get => allow;
            set { allow = value; if (value && !isDone) Engine.RequestScene(scene, this); }
        }
    }

    // Assets: blank placeholders with a name (and a length for clips).
    public class Sprite : Object { }
    public class Font : Object { }
    public class Texture2D : Object { }
    public class AudioClip : Object { public float length { get; set; } = 1f; }

    public class AudioSource : Behaviour
    {
        float volumeLevel = 1f, startedAt;
        bool playing;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }
        public float volume { get => volumeLevel; set => volumeLevel = Math.Clamp(value, 0f, 1f); }

        /// <summary>From Play until Stop, Pause or the end of a clip that does not loop.</summary>
        public bool isPlaying => playing && clip != null && (loop || Engine.Now - startedAt < clip.length);

        public void Play()
        {
            playing = true;
            startedAt = (float)Engine.Now;
            Engine.Print(name, "play " + clip?.name + (loop ? " (loop)" : ""));
        }

        public void Pause() => Halt("pause ");
        public void Stop() => Halt("stop ");

        void Halt(string what)
        {
            bool heard = isPlaying;
            playing = false;
            if (heard) Engine.Print(name, what + clip?.name);
        }

        /// <summary>
        /// volumeScale is ignored in this stub, whereas Unity scales the one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => Engine.Print(name, "sound " + clip?.name);
    }

    public class Camera : Behaviour
    {
        float size = 5;
        /// <summary>
        /// Takes the first active object with any Camera in this stub, unlike Unity, which picks
        /// the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Objects.Where(o => o.Alive && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        public float farClipPlane { get; set; }
        public float orthographicSize
        {
            get => size;
            set { if (value != size) { size = value; Engine.Print(name, "zoom " + value.ToString(CultureInfo.InvariantCulture)); } }
        }
    }

    public class Light : Behaviour
    {
        Color shade = Color.white;
        public Color color
        {
            get => shade;
            set { shade = value; Engine.Print((transform.parent ?? transform).name, "light " + value); }
        }
    }

    public class Canvas : Behaviour
    {
        protected override void EnabledChanged() => Engine.Print(name, enabled ? "shown" : "hidden");
    }
}
