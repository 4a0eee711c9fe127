// Stand-in for the Unity engine: time, camera, screen, rendering, sound, logging and resources. Nothing is drawn or heard.
using System;
using System.IO;

namespace UnityEngine {
    public class ScriptableObject : Object {
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Screen {
        public static int width = 1024;
        public static int height = 768;
        /// <summary>
        /// 0 when unknown.
        /// </summary>
        public static float dpi;
    }

    /// <summary>
    /// An orthographic camera looking at the view around its position, with the aspect of Screen.
    /// </summary>
    public class Camera : Behaviour {
        public float orthographicSize = 5f;

        public static Camera main {
            get { return PlayerLoop.Live<Camera>().Find(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        public Vector3 ViewportToWorldPoint(Vector3 point) {
            Vector3 centre = transform.position;
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3(centre.x + (point.x - 0.5f) * 2f * orthographicSize * aspect, centre.y + (point.y - 0.5f) * 2f * orthographicSize, centre.z + point.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 point) {
            return ViewportToWorldPoint(new Vector3(point.x / Screen.width, point.y / Screen.height, point.z));
        }
    }

    public class Material : Object {
        public Color color;
    }

    public class Renderer : Component {
        public bool enabled = true;
        public Material sharedMaterial;
    }

    public class AudioSource : Behaviour {
        public bool loop;
        public float pitch = 1f;
        public float volume = 1f;

        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
        }
    }

    public static class Debug {
        public static void LogError(object message) {
            Console.Error.WriteLine(message);
        }
    }

    public static class SystemInfo {
        /// <summary>
        /// This machine's memory in MB.
        /// </summary>
        public static int systemMemorySize {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }
    }

    public static class Resources {
        /// <summary>
        /// An object named after the path when Resources/path.asset lies beside the program, else null.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new() {
            if (!File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".asset"))) {
                return null;
            }
            T asset = new T();
            asset.name = Path.GetFileName(path);
            return asset;
        }
    }
}
