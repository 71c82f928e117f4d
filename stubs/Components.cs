// Stand-in for the Unity engine's built-in components and services the scripts call: Animator,
// Camera, AudioSource/AudioClip, Sprite, Resources, Application, Debug and touch Input. Animator
// keeps its parameters (nothing is animated); AudioSource keeps play state (nothing is heard).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>Parameters as last set; triggers stay set once fired.</summary>
        public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();
        public void SetBool(string name, bool value) => Parameters[name] = value;
        public void SetTrigger(string name) => Parameters[name] = true;
        public void SetInteger(string name, int value) => Parameters[name] = value;
        public bool GetBool(string name) => Parameters.TryGetValue(name, out object v) && v is bool b && b;
        public int GetInteger(string name) => Parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera of the loaded scenes.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects)
                {
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled && go.activeInHierarchy) return cam;
                }
                return null;
            }
        }

        /// <summary>A flat projection: 100 pixels a unit, centred on a 1920 x 1080 screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(960 + d.x * 100, 540 + d.y * 100, d.z);
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class Resources
    {
        /// <summary>A registered prefab (or its component of type T); null for anything else, such as art.</summary>
        public static T Load<T>(string path) where T : Object
        {
            GameObject prefab = Engine.LoadPrefab(path);
            if (prefab == null) return null;
            if (typeof(T) == typeof(GameObject)) return (T)(Object)prefab;
            return prefab.GetComponent<T>();
        }
    }

    public enum RuntimePlatform { LinuxPlayer, IPhonePlayer }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>Nothing is opened here: the address is printed.</summary>
        public static void OpenURL(string url) => Engine.Write("OpenURL: " + url);
        public static void Quit()
        {
            Engine.QuitRequested = true;
            Engine.Write("Application.Quit");
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Write(message?.ToString());
        public static void LogWarning(object message) => Engine.Write("Warning: " + message);
    }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    /// <summary>Touch input; the host queues a one-finger drag, seen during the next frame.</summary>
    public static class Input
    {
        static readonly List<Touch> touches = new List<Touch>();
        static readonly Queue<Vector2> drags = new Queue<Vector2>();
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        public static void QueueDrag(Vector2 delta) => drags.Enqueue(delta);

        internal static void EndFrame()
        {
            touches.Clear();
            if (drags.Count > 0) touches.Add(new Touch { phase = TouchPhase.Moved, deltaPosition = drags.Dequeue() });
        }

        internal static void Clear() { touches.Clear(); drags.Clear(); }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks its object in a straight line to the destination over scaled time.</summary>
    public class NavMeshAgent : Behaviour, ITicking
    {
        Vector3 target;
        bool hasPath;
        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public bool updateRotation { get; set; } = true;
        public bool pathPending => false;
        public Vector3 destination { get => target; set { target = value; hasPath = true; } }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, target) : 0f;
        public Vector3 velocity => hasPath && !isStopped && remainingDistance > 0f ? (target - transform.position).normalized * speed : Vector3.zero;

        void ITicking.Tick()
        {
            if (!hasPath || isStopped || Time.deltaTime <= 0f) return;
            Vector3 direction = target - transform.position;
            if (updateRotation && direction != Vector3.zero) transform.rotation = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z));
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        }
    }
}
