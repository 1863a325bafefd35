// Stand-in for Unity's device and app services (Time, Input, Screen, Debug, Gizmos, PlayerPrefs,
// Application, SceneManager), the camera, and audio, animation, particles and light, which keep
// plain state: they record what they were told and show or play nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Engine services and components kept as plain state: input arrives through Input.Set, frame
    /// time comes from Host.FrameTime, and quit and scene loads only set Host fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

    public class WaitForSeconds { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForSecondsRealtime { internal readonly float time; public WaitForSecondsRealtime(float time) { this.time = time; } }

    public class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime => Host.FrameTime * timeScale;
    }

    public enum TouchPhase { Began, Ended }

    public struct Touch
    {
        public TouchPhase phase { get; internal set; }
        public Vector2 position { get; internal set; }
    }

    public class Input
    {
        static bool down, up;
        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches { get; private set; } = new Touch[0];

        internal static void Set(bool pressed, bool released, Vector3 at, TouchPhase phase)
        {
            down = pressed; up = released; mousePosition = at;
            touches = pressed || released ? new[] { new Touch { phase = phase, position = at } } : new Touch[0];
        }

        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static Touch GetTouch(int index) => touches[index];
        /// <summary>
        /// Always 0, unlike Unity, which reads the named axis.
        /// </summary>
        public static float GetAxisRaw(string axisName) => 0;
    }

    public sealed class Screen
    {
        /// <summary>
        /// Settable, with fixed starting sizes, unlike Unity, where these are read-only and come
        /// from the display.
        /// </summary>
        public static int width { get; set; } = 1334;
        public static int height { get; set; } = 750;
    }

    public class Debug
    {
        static string last;
        public static void Log(object message) => Write(message);
        public static void LogError(object message) => Write("ERROR " + message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        // A message repeated every frame is written once, until another one comes.
        static void Write(object message) { if (message + "" != last) Console.WriteLine(last = message + ""); }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class Application
    {
        public static string persistentDataPath { get; set; } = ".";
        public static void Quit() => Host.QuitRequested = true;
    }

    /// <summary>Ints kept in the file "prefs.txt" in the data folder, written on every SetInt.</summary>
    public class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, int> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

        static Dictionary<string, int> Values
        {
            get
            {
                if (loadedFrom != Application.persistentDataPath)
                {
                    loadedFrom = Application.persistentDataPath;
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                        : new Dictionary<string, int>();
                }
                return values;
            }
        }

        internal static void Forget() => loadedFrom = null;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void Save() => File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
    }

    public sealed class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }
        public float orthographicSize = 20;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>An orthographic ray along the camera's forward through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            // Always orthographic, whatever the camera's projection, unlike Unity, whose ray
            // follows the projection: one pixel spans orthographicSize over half the screen
            // height, so 20 / 375 units.
            float unit = orthographicSize / (Screen.height / 2f);
            Vector3 origin = transform.position + transform.right * ((pos.x - Screen.width / 2f) * unit) + transform.up * ((pos.y - Screen.height / 2f) * unit);
            return new Ray(origin, transform.forward);
        }
    }

    public sealed class Light : Behaviour { }
    public sealed class Sprite : Object { public Sprite(string name) { this.name = name; } }
    public sealed class AudioClip : Object { public AudioClip(string name) { this.name = name; } }
    public sealed class AnimationClip : Object { public AnimationClip(string name) { this.name = name; } }
    public sealed class AnimationState { public float speed { get; set; } public float time { get; set; } }

    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip { get; set; }
        public string playing;
        /// <summary>
        /// An unknown name creates and keeps a new state, unlike Unity, which gives null.
        /// </summary>
        public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState();
        public bool IsPlaying(string name) => playing == name;
        public bool Play(string animation) { playing = animation; return true; }
        public void Stop() => playing = null;
    }

    public class Animator : Behaviour { public float speed { get; set; } = 1; }

    public sealed class ParticleSystem : Component
    {
        public int emitted;
        public void Emit(int count) => emitted += count;
    }

    public sealed class AudioSource : Behaviour
    {
        public bool mute { get; set; }
        public bool loop { get; set; }
        public AudioClip clip { get; set; }
        public bool isPlaying;
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene { public string name { get; internal set; } }

    public class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };

        /// <summary>Takes effect at the end of the frame; the last call in a frame wins.</summary>
        public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;
    }
}
