// Stand-in for the Unity 4 engine (UnityEngine): the objects, components and services that the game calls, without rendering, physics or sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object o)
        {
            return ReferenceEquals(this, o);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Player.objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c)) return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Only a GameObject may be passed. A component throws InvalidCastException here, whereas
        /// Unity removes just that component. The object and its children are also destroyed at
        /// once, whereas Unity waits until the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Player.Destroy((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Component c = target as Component;
            (c is null ? (GameObject)target : c.gameObject).keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool keep;

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = AddComponent<Transform>();
            Player.objects.Add(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf { get; private set; }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value && !Player.building) Player.Wake(this);
        }

        /// <summary>
        /// Awake is not called here; Player.Frame or SetActive(true) wakes the component later.
        /// Unity runs Awake inside AddComponent when the object is active.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                if (c is T) return (T)c;
            }
            return null;
        }

        /// <summary>
        /// A method that no component defines is skipped silently, while Unity by default logs an
        /// error when a message has no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray()) Player.Call(c, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Renderer renderer
        {
            get { return gameObject.renderer; }
        }

        public Collider collider
        {
            get { return gameObject.collider; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Player.StartCoroutine(this, routine, null);
        }

        public void StartCoroutine(string methodName)
        {
            IEnumerator routine = (IEnumerator)GetType().GetMethod(methodName, Player.Any).Invoke(this, null);
            Player.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Routine r in Player.routines)
            {
                if (r.owner == this && r.name == methodName) r.done = true;
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 eulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // Re-parenting keeps localPosition, so the world position changes, unlike Unity,
                // whose parent setter keeps the world position.
                if (!(parentTransform is null)) parentTransform.children.Remove(this);
                parentTransform = value;
                if (!(value is null)) value.children.Add(this);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 position
        {
            // Local positions are summed up the chain, ignoring rotation and scale, which Unity
            // applies. A parent at (0,10,0) with a local (1,0,0) gives (1,10,0).
            get { return parentTransform is null ? localPosition : parentTransform.position + localPosition; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        public void Rotate(Vector3 eulers)
        {
            // Angles are added per axis, not composed as a rotation the way Unity does.
            eulerAngles = eulerAngles + eulers;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            // Only the world position is subtracted; rotation and scale, which Unity applies, are
            // ignored.
            return point - position;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 back { get { return new Vector3(0, 0, -1); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return a + -b;
        }

        public static Vector3 operator -(Vector3 a)
        {
            return new Vector3(-a.x, -a.y, -a.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 Lerp(Vector3 from, Vector3 to, float t)
        {
            return from + (to - from) * Math.Clamp(t, 0f, 1f);
        }
    }

    public static class Mathf
    {
        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }

        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime = 1f / 30;
        public static float timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static bool lockCursor;
        public static int sleepTimeout;
    }

    public static class QualitySettings
    {
        private static int level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = index;
        }

        public static int GetQualityLevel()
        {
            return level;
        }
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static float fogEndDistance;
    }

    public class Camera : Behaviour
    {
        public float farClipPlane = 1000;
    }

    public class Texture
    {
        public int width;
        public int height;
    }

    public enum TextureFormat
    {
        DXT1
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Material
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Collision
    {
    }

    public static class Input
    {
        public static float GetAxis(string axisName)
        {
            float value;
            Player.axes.TryGetValue(axisName, out value);
            return value;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Player.keys.Contains(key);
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string absoluteURL = "";

        public static int loadedLevel { get; internal set; }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            // A name missing from Player.scenes gives index -1. That leaves no load pending,
            // cancels any load still pending, and the returned operation never finishes. Unity
            // reports an error instead.
            return LoadLevelAsync(Player.scenes.FindIndex(s => s.Key == name));
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            Player.pendingLevel = index;
            Player.askedFrame = Player.frame;
            return Player.pendingLoad = new AsyncOperation();
        }

        public static void OpenURL(string url)
        {
            Say("OpenURL", url);
        }

        public static void Quit()
        {
            Say("Quit", "");
            Player.quit = true;
        }

        public static void ExternalCall(string functionName, params object[] args)
        {
            Say("ExternalCall", functionName + " " + string.Join(" ", args));
        }

        public static void ExternalEval(string script)
        {
            Say("ExternalEval", script);
        }

        private static void Say(string call, string what)
        {
            Console.WriteLine((call + " " + string.Join(" ", what.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))).Trim());
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> prefs = new Dictionary<string, object>();
        private static string file;

        public static void Open(string path)
        {
            file = path;
            prefs.Clear();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] part = line.Split('\t');
                if (part[1] == "Int32") prefs[part[0]] = int.Parse(part[2], CultureInfo.InvariantCulture);
                else if (part[1] == "Single") prefs[part[0]] = float.Parse(part[2], CultureInfo.InvariantCulture);
                else prefs[part[0]] = part[2];
            }
        }

        public static bool HasKey(string key)
        {
            return prefs.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            object value;
            return prefs.TryGetValue(key, out value) && value is int ? (int)value : 0;
        }

        public static float GetFloat(string key)
        {
            object value;
            return prefs.TryGetValue(key, out value) && value is float ? (float)value : 0;
        }

        public static string GetString(string key)
        {
            object value;
            prefs.TryGetValue(key, out value);
            return value as string ?? "";
        }

        public static void SetInt(string key, int value)
        {
            prefs[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            prefs[key] = value;
        }

        public static void SetString(string key, string value)
        {
            prefs[key] = value;
        }

        public static void DeleteAll()
        {
            prefs.Clear();
        }

        public static void Save()
        {
            if (file == null) return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> p in prefs)
            {
                lines.Add(p.Key + "\t" + p.Value.GetType().Name + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(file, lines);
        }
    }

    public class WWWForm
    {
        internal Dictionary<string, string> fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value)
        {
            fields[fieldName] = value;
        }
    }

    public class WWW
    {
        public string text;
        public byte[] bytes;
        public string error;
        public bool isDone = true;

        public WWW(string url)
        {
            if (!url.StartsWith("file://"))
            {
                error = "no network here: " + url;
                return;
            }
            try
            {
                bytes = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, url.Substring(7).Split('?')[0]));
                text = Encoding.UTF8.GetString(bytes);
            }
            catch (IOException e)
            {
                error = e.Message;
            }
        }

        /// <summary>
        /// The form fields are ignored, where Unity would send them as a POST.
        /// </summary>
        public WWW(string url, WWWForm form) : this(url)
        {
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            // Only width and height are taken, from fixed byte positions, and no pixels load,
            // unlike Unity, which decodes the image. Fewer than 24 bytes leave the texture
            // unchanged.
            if (bytes.Length < 24) return;
            tex.width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
            tex.height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
        }
    }
}
