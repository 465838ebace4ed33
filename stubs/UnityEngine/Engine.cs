// Stand-in for the Unity engine, not Unity's code: time, input, camera, animator, audio, sprites,
// lights, particles and the application, written from what the game's scripts call. Nothing is
// drawn or heard; each part holds its values and records what it is asked to play. Members marked
// "host" are not Unity's: the host (the example or a test) sets input and reads what played.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
        public int fingerId;
    }

    public enum KeyCode { None, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Space, Escape, Return }

    public static class Input
    {
        private static HashSet<string> held = new HashSet<string>(), before = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        private static Touch[] current = new Touch[0];
        private static string[] joysticks = new string[0];
        public static Vector3 mousePosition;

        /// <summary>host: holds or releases a key.</summary>
        public static void SetKey(KeyCode key, bool pressed) { Set("key:" + key, pressed); }

        /// <summary>host: holds or releases a virtual button (Tool, Submit, Pause, ...).</summary>
        public static void SetButton(string button, bool pressed) { Set("button:" + button, pressed); }

        /// <summary>host: the touches of the next frames; none to lift every finger.</summary>
        public static void SetTouches(params Touch[] touches) { current = touches; }

        /// <summary>host: the names of the connected joysticks.</summary>
        public static void SetJoysticks(params string[] names) { joysticks = names; }

        private static void Set(string name, bool pressed)
        {
            if (pressed) held.Add(name);
            else held.Remove(name);
        }

        internal static void Reset()
        {
            held.Clear();
            before.Clear();
            down.Clear();
            up.Clear();
            current = new Touch[0];
            joysticks = new string[0];
            mousePosition = Vector3.zero;
        }

        internal static void BeginFrame()
        {
            down = new HashSet<string>(held.Except(before));
            up = new HashSet<string>(before.Except(held));
        }

        internal static void EndFrame() { before = new HashSet<string>(held); }

        public static bool GetKey(KeyCode key) { return held.Contains("key:" + key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains("key:" + key); }
        public static bool GetButton(string button) { return held.Contains("button:" + button); }
        public static bool GetButtonDown(string button) { return down.Contains("button:" + button); }
        public static bool GetButtonUp(string button) { return up.Contains("button:" + button); }
        public static string[] GetJoystickNames() { return joysticks; }
        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return current.ToArray(); } }
        public static Touch GetTouch(int index) { return current[index]; }
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer, Android, IPhonePlayer, LinuxEditor, WindowsEditor }

    public static class Application
    {
        /// <summary>The save folder; the host may point it anywhere.</summary>
        public static string persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-stand-in");
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float half = Screen.height / 2f / orthographicSize;
            return new Vector3((p.x - c.x) * half + Screen.width / 2f, (p.y - c.y) * half + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float half = Screen.height / 2f / orthographicSize;
            return new Vector3((p.x - Screen.width / 2f) / half + c.x, (p.y - Screen.height / 2f) / half + c.y, p.z + c.z);
        }
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash, fullPathHash;
        public float normalizedTime;
        internal string stateName;
        public bool IsName(string name) { return name == stateName; }
    }

    /// <summary>Keeps parameters and the current state; the controller is an asset, so the host plays the states.</summary>
    public class Animator : Behaviour
    {
        private Dictionary<string, object> parameters = new Dictionary<string, object>();
        private string state = "";
        public float speed = 1;

        internal override void AfterCopy() { parameters = new Dictionary<string, object>(parameters); }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char ch in name) hash = (hash ^ ch) * 16777619;
                return hash;
            }
        }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public int GetLayerIndex(string layerName) { return 0; }
        public void Play(string stateName) { state = stateName; }
        public void Play(string stateName, int layer, float normalizedTime = 0) { state = stateName; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return new AnimatorStateInfo { shortNameHash = StringToHash(state), fullPathHash = StringToHash(state), stateName = state };
        }
    }

    public class AudioClip : Object
    {
        /// <summary>host: a clip with a name; its sound is an asset that is not here.</summary>
        public AudioClip(string name, float length = 1) { this.name = name; this.length = length; }
        public float length { get; private set; }
    }

    /// <summary>
    /// Records what it plays (host: played) and whether it is playing or paused; a clip that does
    /// not loop stops once its length has passed in real time.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        private bool playing;
        /// <summary>When the clip ends; while paused, the time it has left.</summary>
        private float ends;
        public bool isPlaying { get { return playing && (loop || Time.unscaledTime < ends); } }
        public bool paused { get; private set; }
        public List<AudioClip> played = new List<AudioClip>();

        internal override void AfterCopy() { played = new List<AudioClip>(); }

        public void Play() { playing = true; paused = false; ends = Time.unscaledTime + (clip == null ? 0 : clip.length); played.Add(clip); }
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip shot) { played.Add(shot); }
        public void PlayOneShot(AudioClip shot, float volumeScale) { played.Add(shot); }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (isPlaying) { playing = false; paused = true; ends -= Time.unscaledTime; } }
        public void UnPause() { if (paused) { playing = true; paused = false; ends += Time.unscaledTime; } }
    }

    public class Sprite : Object
    {
        /// <summary>host: a blank placeholder sprite.</summary>
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        /// <summary>host: a material with a name.</summary>
        public Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public enum LightType { Spot, Directional, Point, Area }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float range = 10, spotAngle = 30, intensity = 1;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem system;
            public float startLifetimeMultiplier { get { return system.lifetime; } set { system.lifetime = value; } }
        }

        public float lifetime = 5;
        public bool isPlaying { get; private set; } = true;
        public MainModule main { get { return new MainModule { system = this }; } }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Canvas : Behaviour { }

    /// <summary>A UI transform in screen pixels: position is its pivot's point on the screen.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 s = rect.lossyScale;
            Vector2 local = new Vector2((screenPoint.x - rect.position.x) / s.x, (screenPoint.y - rect.position.y) / s.y);
            return rect.rect.Contains(local);
        }
    }
}
