// Stand-in for the Unity engine's platform services: log, time, application, settings, JSON,
// downloads, assets, audio, 2D physics, the camera and iOS notifications.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine {
    public static class Debug {
        public static void Log (object message) { Console.WriteLine(message); }
    }

    public static class Time {
        public static float time, deltaTime, unscaledDeltaTime;
        public static float timeScale = 1;
    }

    public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor, WindowsPlayer }

    public static class Application {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static void OpenURL (string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Screen {
        /// <summary>
        /// Fixed at 1080 by 1920 here; Unity reports the device's screen.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    /// Settings kept in a file under persistentDataPath.
    public static class PlayerPrefs {
        static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Load () {
            return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }

        public static void SetString (string key, string value) {
            Dictionary<string, string> prefs = Load();
            prefs[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }

        public static string GetString (string key, string defaultValue = "") {
            return Load().TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetInt (string key, int value) { SetString(key, value.ToString()); }
        public static int GetInt (string key, int defaultValue = 0) { return int.Parse(GetString(key, defaultValue.ToString())); }
    }

    public static class JsonUtility {
        public static T FromJson<T> (string json) { return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true }); }
    }

    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }

    public class WaitForSeconds {
        internal float until;
        public WaitForSeconds (float seconds) { until = Time.time + seconds; }
    }

    public class WaitForEndOfFrame { }

    public abstract class CustomYieldInstruction {
        public abstract bool keepWaiting { get; }
    }

    /// A download: http(s) through HttpClient, file:// from disk.
    public class WWW : CustomYieldInstruction, IDisposable {
        static readonly HttpClient http = new HttpClient();
        readonly Task<byte[]> download;

        public WWW (string url) {
            download = Task.Run(async () => url.StartsWith("file://") ? File.ReadAllBytes(url.Substring(7)) : await http.GetByteArrayAsync(url));
        }

        public override bool keepWaiting { get { return !download.IsCompleted; } }
        public string error { get { return download.IsFaulted ? download.Exception.InnerException.Message : null; } }
        public byte[] bytes { get { return download.Result; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { return new Texture2D { data = bytes }; } }
        public void Dispose () { }
    }

    public class Texture : Object { }
    public class Texture2D : Texture {
        public byte[] data;
    }
    public class Sprite : Object { }

    public class Material : Object {
        public Texture mainTexture;
        public Color color;
        /// <summary>
        /// The property name is ignored and every texture lands in mainTexture; Unity sets the
        /// named shader property.
        /// </summary>
        public void SetTexture (string property, Texture texture) { mainTexture = texture; }
        public void SetColor (string property, Color value) { color = value; }
    }

    public class Renderer : Component {
        public Material material = new Material();
    }

    public class AudioClip : Object {
        public float length;
    }

    public class AudioSource : Behaviour {
        float playedAt;
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get { return clip != null && Time.time < playedAt + clip.length; } }
        public void Play () { playedAt = Time.time; }
    }

    public static class AudioListener {
        public static float volume = 1;
    }

    public class Collider2D : Behaviour { }

    public class Collision2D {
        public Vector2 relativeVelocity;
        public Collider2D collider;
    }

    public static class Physics2D {
        public static bool autoSimulation = true;
    }

    public class Camera : Behaviour {
        public static Camera main { get; } = new Camera();
        /// <summary>
        /// Only divides by the screen size, ignoring the camera's position and projection, unlike
        /// Unity.
        /// </summary>
        public Vector3 WorldToViewportPoint (Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }
    }
}

namespace UnityEngine.iOS {
    [Flags]
    public enum NotificationType { None = 0, Badge = 1, Sound = 2, Alert = 4 }

    /// As on a device whose user allows: registering gives a device token.
    public static class NotificationServices {
        public static byte[] deviceToken;
        public static void RegisterForNotifications (NotificationType types) {
            deviceToken = new byte[32];
            new System.Random().NextBytes(deviceToken);
        }
    }
}
