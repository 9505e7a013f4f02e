// Stand-in for Unity's time, input, prefs, audio, rendering, physics and scene modules (UnityEngine,
// UnityEngine.SceneManagement): plain holders of what the scripts set and read. There is no physics
// simulation, sound or rendering; the host sets input, velocities and delivers contacts by SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        /// <summary>Scaled time since the start.</summary>
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 seconds in this stub, with no setter, unlike Unity, where
        /// Time.fixedDeltaTime can be set and the physics step follows it.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public enum KeyCode
    {
        Escape = 27, Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha9 = 57,
        LeftBracket = 91, RightBracket = 93, V = 118, RightShift = 303, LeftShift = 304, RightCommand = 309, LeftCommand = 310
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>Keys and touches are what the host holds down; a key is down on the first frame it is held.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();
        static Touch[] touches = new Touch[0];

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
        public static void SetTouches(params Touch[] current) { touches = current; }

        internal static void EndFrame() { heldBefore.Clear(); heldBefore.UnionWith(held); }
        internal static void Clear() { held.Clear(); heldBefore.Clear(); touches = new Touch[0]; }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteKey(string key) { prefs.Remove(key); }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// Quit only raises quitting in this stub and then returns, so the program goes on running,
        /// unlike a Unity player, which closes.
        /// </summary>
        public static void Quit() { quitting?.Invoke(); }
    }

    public class Material : Object { }
    public class Sprite : Object { }

    public class AudioClip : Object { public float length; }

    public static class AudioListener { public static bool pause; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1;
        public bool isPlaying;
        /// <summary>
        /// Play only raises isPlaying in this stub and nothing lowers it again, unlike Unity, where
        /// isPlaying turns false once a clip that does not loop has finished.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public float speed = 1;
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public static class Physics
    {
        /// <summary>True when a collider of an active object on one of the mask's layers stands within the sphere; a collider stands at its object's position.</summary>
        public static bool CheckSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Engine.objects.Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                .SelectMany(go => go.GetComponents<Collider>())
                .Any(c => !(c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) && (c.transform.position - position).magnitude <= radius);
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
    }

    public class BoxCollider : Collider { }

    /// <summary>A contact with another collider, as Unity hands it to OnCollision messages.</summary>
    public class Collision
    {
        public Collision(Collider other) { collider = other; }
        public Collider collider { get; }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public Transform transform { get { return rigidbody ? rigidbody.transform : collider.transform; } }
        public GameObject gameObject { get { return transform.gameObject; } }
    }

    public enum RigidbodyConstraints { None = 0, FreezePositionZ = 8 }
    public enum CollisionDetectionMode { Discrete, Continuous }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;
    }

    public struct SoftJointLimit { public float limit; }
    public enum ConfigurableJointMotion { Locked, Limited, Free }

    public class Joint : Component { public Rigidbody connectedBody; }
    public class FixedJoint : Joint { }

    public class ConfigurableJoint : Joint
    {
        public SoftJointLimit linearLimit, lowAngularXLimit, angularYLimit;
        public ConfigurableJointMotion xMotion, yMotion, zMotion, angularXMotion, angularYMotion, angularZMotion;
    }

    public struct Rect
    {
        public float width, height;
        /// <summary>
        /// The x and y arguments are dropped in this stub, which keeps only width and height,
        /// unlike Unity's Rect, which stores the position too.
        /// </summary>
        public Rect(float x, float y, float width, float height) { this.width = width; this.height = height; }
    }

    public class RectOffset { public int left, right, top, bottom; }

    /// <summary>The transform of a UI object: made with new GameObject(name, typeof(RectTransform)).</summary>
    public class RectTransform : Transform { public Rect rect; }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    /// <summary>Loading a scene ends the current one, its objects gone but for those kept with DontDestroyOnLoad, at the end of the frame.</summary>
    public static class SceneManager
    {
        internal static Scene activeScene;
        public static Scene GetActiveScene() { return activeScene; }

        public static void LoadScene(string sceneName)
        {
            // A name missing from the build list still loads here, with buildIndex -1, unlike
            // Unity, which logs an error and loads nothing.
            Load(new Scene { name = sceneName, buildIndex = Array.IndexOf(Engine.buildScenes, sceneName) });
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Load(new Scene { name = Engine.buildScenes[sceneBuildIndex], buildIndex = sceneBuildIndex });
        }

        static void Load(Scene scene)
        {
            Engine.sceneToLoad = scene;
            Engine.EndOfFrame();
        }
    }
}
