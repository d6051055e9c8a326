// A plain stand-in for the Unity engine, not the engine: the components, input, audio and scene
// loading that src/ calls, written from how it uses them. Nothing is drawn and nothing is heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Art is blank: a sprite is only its name.</summary>
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Component
    {
        /// <summary>The object tagged "MainCamera".</summary>
        public static Camera main => Engine.objects.FirstOrDefault(o => o.tag == "MainCamera")?.GetComponent<Camera>();

        /// <summary>An orthographic view centred on the camera, in the pixels of Engine's screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var offset = (position - transform.position) * Engine.PixelsPerUnit;
            return new Vector3(Engine.ScreenWidth / 2f + offset.x, Engine.ScreenHeight / 2f + offset.y, position.z - transform.position.z);
        }
    }

    /// <summary>A circle of radius around its object's position; no physics, no forces.</summary>
    public class Collider2D : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public enum RigidbodyConstraints2D { FreezeRotation, FreezeAll }

    public class Rigidbody2D : Component
    {
        public RigidbodyConstraints2D constraints;
    }

    public class AudioClip : Object
    {
        /// <summary>In seconds of game time.</summary>
        public float length;
    }

    /// <summary>Plays with no sound device; a source that does not loop stops after its clip's length.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public bool isPlaying { get; private set; }
        float played;

        public void Play() { isPlaying = true; played = 0; }
        public void Pause() => isPlaying = false;

        internal void Advance(float seconds)
        {
            played += seconds;
            if (isPlaying && !loop && played >= clip.length) isPlaying = false;
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class HideInInspector : Attribute { }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
    }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>Quit turns it false, which ends the host's loop.</summary>
        public static bool isPlaying = true;
        public static void Quit() => isPlaying = false;
    }

    public enum KeyCode { A, D, Q, S, W, Z, UpArrow, DownArrow, LeftArrow, RightArrow, LeftShift }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static readonly bool[] mouseDown = new bool[2];

        /// <summary>In screen pixels, from the bottom left.</summary>
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKey(KeyCode key) => held.Contains(key);
        /// <summary>True in the frame after the key went down.</summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => mouseDown[button];
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.nextScene = sceneName;
    }
}
