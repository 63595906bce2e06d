// Stand-in for Unity's value types, time, screen, log, resources, JSON, physics, audio and scenes.
// Only what the game scripts and the example call.
using System;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() => $"({x}, {y})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/60 s in this stub, whereas Unity reports the measured length of the last
        /// frame.
        /// </summary>
        public static float deltaTime => 1f / 60;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspector : Attribute { }

    public class ScriptableObject : Object { }

    public class Sprite : Object { }

    public static class Resources
    {
        // Reads Resources/<path>.json beside the program; null when there is none.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? JsonUtility.FromJson<T>(File.ReadAllText(file)) : null;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public class Rigidbody2D : Component
    {
        public bool simulated = true;
        public float angularVelocity; // degrees per second

        /// <summary>
        /// Turns at a constant, undamped speed every rendered frame, whereas Unity steps physics at
        /// the fixed timestep and applies angular drag.
        /// </summary>
        internal override void Step()
        {
            if (simulated) transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + angularVelocity * Time.deltaTime);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>
    /// A device stand-in: nothing is heard; each call writes one line naming the source and clip.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        double playingUntil; // engine time when the clip and every one-shot have ended
        double pausedAt = -1;

        public bool isPlaying => pausedAt < 0 && EnginePlayer.time < playingUntil;

        void Say(string what, AudioClip played) =>
            Console.WriteLine($"[audio] {name}: {what} {played?.name}{(loop && played == clip ? " (loop)" : "")}{(mute ? " (muted)" : "")}");

        public void Play()
        {
            pausedAt = -1;
            playingUntil = loop ? double.MaxValue : EnginePlayer.time + clip.length;
            Say("Play", clip);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            playingUntil = Math.Max(playingUntil, EnginePlayer.time + oneShot.length);
            Say("PlayOneShot", oneShot);
        }

        public void Pause()
        {
            if (pausedAt < 0) pausedAt = EnginePlayer.time;
            Say("Pause", clip);
        }

        public void UnPause()
        {
            if (pausedAt >= 0 && playingUntil < double.MaxValue) playingUntil += EnginePlayer.time - pausedAt;
            pausedAt = -1;
            Say("UnPause", clip);
        }

        public void Stop()
        {
            playingUntil = 0;
            pausedAt = -1;
            Say("Stop", clip);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static string active = "Game";

        public static Scene GetActiveScene() => new Scene { name = active };

        // Unloads every object not kept by DontDestroyOnLoad.
        public static void LoadScene(string sceneName)
        {
            // This stub destroys objects at once and creates none for the new scene, whereas Unity
            // finishes the load in the next frame and builds that scene's objects.
            foreach (GameObject go in EnginePlayer.objects.ToArray())
                if (go.transform.parent == null && !go.kept) Object.Destroy(go);
            active = sceneName;
            Console.WriteLine("Scene loaded: " + sceneName);
        }
    }
}
