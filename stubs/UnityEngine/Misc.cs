// Stand-in for Unity's input, camera, settings, sound and UI parts, written from the calls in src/;
// not Unity's code. No window, sound or animation is made.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static bool held, wasHeld;
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;

        /// <summary>
        /// The host moves the mouse and holds or lets go of button 0 before a frame.
        /// </summary>
        public static void SetMouse(Vector3 position, bool buttonHeld)
        {
            mousePosition = position;
            held = buttonHeld;
        }

        internal static void EndFrame() => wasHeld = held;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    /// <summary>
    /// An unrotated perspective camera looking along +z.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        // A screen point and a depth to the world, by pinhole arithmetic.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = p.z * Mathf.Tan(fieldOfView / 2 * Mathf.Deg2Rad) / (Screen.height / 2f);
            return transform.position + new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);
        }
    }

    /// <summary>
    /// Kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key) => prefs.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static float GetFloat(string key) => prefs.TryGetValue(key, out object v) && v is float f ? f : 0;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }

    public static class Application
    {
        // Prints the address; nothing is opened.
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public AudioClip clip;
        // Keeps the clip; no sound is made.
        public void PlayOneShot(AudioClip clip) => this.clip = clip;
    }

    /// <summary>
    /// A blank placeholder with a name.
    /// </summary>
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Texture : Object
    {
        public Texture(string name) { this.name = name; }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        // No animation runs in the stand-in.
        public void Play(int stateNameHash) { }
    }

    public class LineRenderer : Component
    {
        public float startWidth, endWidth;
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }
}
