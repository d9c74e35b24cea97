// Stand-in for the Unity engine (UnityEngine), which can't be had here. It is not Unity: it holds
// only the members that the scripts in src/ and the example host call, and runs them as Unity
// would: a tree of objects, scenes, frames with Update and coroutines, Resources read from
// Assets/Resources, and the AudioSource clock. Nothing is drawn and no sound is heard.
// The internal members are the host's hooks, not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

[assembly: InternalsVisibleTo("Example")]

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public struct Vector2
    {
        public float x;
        public float y;
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp(t, 0f, 1f);
        }

        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }

        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }
    }

    // Log lines go to standard error, one a call.
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        internal static string keyDown; // The key that the host presses in this frame

        public static bool GetKeyDown(string name)
        {
            return name == keyDown;
        }
    }

    public static class Application
    {
        // The full path of Assets under the current directory.
        public static string dataPath
        {
            get { return Path.GetFullPath("Assets"); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    public class Object
    {
        public string name;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        // A new object belongs to the loaded scene, with a RectTransform as its transform.
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<RectTransform>();
            Engine.objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.behaviours.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                    return found;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        // Depth first, this object too; objects not active in hierarchy are skipped unless asked for.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;

            foreach (Component component in components)
            {
                if (component is T match)
                    found.Add(match);
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.Collect(found, includeInactive);
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject gameObject in Engine.objects)
            {
                if (gameObject.name == name && gameObject.activeInHierarchy)
                    return gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the routine at once up to its first yield; the frames resume it after that.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            if (coroutine.MoveNext())
            {
                Engine.coroutines.Add(coroutine);
            }
            return coroutine;
        }
    }

    public sealed class Coroutine
    {
        private readonly IEnumerator routine;
        private float wait; // Seconds left before the routine resumes

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        // Runs up to the next yield; false once the routine has ended.
        internal bool MoveNext()
        {
            if (!routine.MoveNext())
                return false;

            WaitForSeconds waitForSeconds = routine.Current as WaitForSeconds;
            wait = waitForSeconds != null ? waitForSeconds.seconds : 0f;
            return true;
        }

        // A frame has passed: null resumes now, WaitForSeconds once its time is over.
        internal bool Resume(float deltaTime)
        {
            wait -= deltaTime;
            return wait > 0f || MoveNext();
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public class AnimationClip : Object
    {
        public float frameRate { get; internal set; }
        public float length { get; internal set; }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class Sprite : Object
    {
    }

    public static class Resources
    {
        // Reads Assets/Resources/path with the file's extension for T; null when there is none.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(Application.dataPath, "Resources", path);
            if (typeof(T) == typeof(TextAsset))
            {
                file += ".txt";
                return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) as T : null;
            }
            if (typeof(T) == typeof(AnimationClip))
            {
                file += ".anim";
                return File.Exists(file) ? ReadAnimationClip(file) as T : null;
            }
            if (typeof(T) == typeof(AudioClip))
            {
                file += ".wav";
                return File.Exists(file) ? ReadAudioClip(file) as T : null;
            }
            file += ".png";
            return File.Exists(file) ? new Sprite { name = Path.GetFileNameWithoutExtension(file) } as T : null;
        }

        // A Unity text clip: m_SampleRate is its frame rate, m_StopTime its length.
        private static AnimationClip ReadAnimationClip(string file)
        {
            AnimationClip clip = new AnimationClip();
            foreach (string line in File.ReadAllLines(file))
            {
                string[] pair = line.Trim().Split(':');
                if (pair[0] == "m_SampleRate")
                    clip.frameRate = float.Parse(pair[1], CultureInfo.InvariantCulture);
                else if (pair[0] == "m_StopTime")
                    clip.length = float.Parse(pair[1], CultureInfo.InvariantCulture);
            }
            return clip;
        }

        // A WAV file: its length is the data chunk's size over the header's byte rate.
        private static AudioClip ReadAudioClip(string file)
        {
            byte[] wav = File.ReadAllBytes(file);
            AudioClip clip = new AudioClip();
            int byteRate = BitConverter.ToInt32(wav, 28);
            for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4))
            {
                if (Encoding.ASCII.GetString(wav, i, 4) == "data")
                    clip.length = BitConverter.ToInt32(wav, i + 4) / (float)byteRate;
            }
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float time;
        internal bool playing;
        internal bool paused;

        public bool isPlaying
        {
            get { return playing && !paused; }
        }

        // Plays from its time.
        public void Play()
        {
            playing = true;
            paused = false;
        }

        public void Pause()
        {
            paused = playing;
        }

        public void UnPause()
        {
            paused = false;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            time = 0f;
        }

        // At the clip's end the source stops, and its time goes back to 0.
        internal void Advance(float deltaTime)
        {
            if (!isPlaying)
                return;

            time += deltaTime;
            if (clip == null || time >= clip.length)
            {
                Stop();
            }
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        internal string state;
        internal float normalizedTime;

        // Without a normalized time, the state's time stays as it is.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            state = stateName;
            if (!float.IsNegativeInfinity(normalizedTime))
            {
                this.normalizedTime = normalizedTime;
            }
        }
    }

    // The loaded scene and its frames.
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static string sceneName;
        internal static Action<string> buildScene; // The host's builder: makes the named scene's objects
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        // The old scene's behaviours get OnDestroy and its objects go; then the new scene's
        // behaviours get Awake, then Start, in the order the scene added them.
        internal static void LoadScene(string name)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                Call(behaviour, "OnDestroy");
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();

            sceneName = name;
            buildScene(name);

            MonoBehaviour[] added = behaviours.ToArray();
            foreach (MonoBehaviour behaviour in added)
            {
                Call(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in added)
            {
                Call(behaviour, "Start");
            }
        }

        internal static void Frame(float deltaTime, string key)
        {
            Time.deltaTime = deltaTime;
            Input.keyDown = key;

            foreach (GameObject gameObject in objects)
            {
                foreach (Component component in gameObject.components)
                {
                    (component as AudioSource)?.Advance(deltaTime);
                }
            }
            FMODUnity.RuntimeManager.Update(deltaTime);

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                    Call(behaviour, "Update");
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.Resume(deltaTime))
                    coroutines.Remove(coroutine);
            }

            Input.keyDown = null;
        }

        // Unity calls these messages by name, private ones too. An exception is logged, and the
        // other behaviours go on.
        private static void Call(MonoBehaviour behaviour, string message)
        {
            Type type = behaviour.GetType();
            MethodInfo method;
            if (!methods.TryGetValue(type.FullName + "." + message, out method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                methods[type.FullName + "." + message] = method;
            }

            try
            {
                method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }
}
