// Stand-in for Unity's player loop, the host side of the engine stand-in: the scene list, scene loads, Awake/Start/Update, coroutines and the clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static List<GameObject> objects = new List<GameObject>();
        public static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static List<KeyCode> keys = new List<KeyCode>();
        public static bool quit;
        internal static bool building;
        internal static int pendingLevel = -1;
        internal static int askedFrame;
        internal static AsyncOperation pendingLoad;
        internal static List<Routine> routines = new List<Routine>();
        internal static int frame;
        private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        public static bool loading
        {
            get { return pendingLevel >= 0; }
        }

        public static void Frame()
        {
            frame++;
            // A load asked for in frame N runs when frame reaches N + 2, which is always two Frame
            // calls later, unlike Unity, whose asynchronous load takes as many frames as loading
            // needs.
            if (loading && frame >= askedFrame + 2) Load();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent is null) Wake(go);
            }
            Each(b => { if (!b.started) { b.started = true; Call(b, "Start", null); } });
            Each(b => Call(b, "Update", null));
            foreach (Routine r in routines.ToArray())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) r.done = true;
                else if (!r.done && r.Ready()) r.Step();
            }
            routines.RemoveAll(r => r.done);
            keys.Clear();
            // Time.time is the frame count times the fixed deltaTime and ignores timeScale, so 30
            // frames give 1 second. In Unity it follows elapsed time scaled by timeScale.
            Time.time = frame * Time.deltaTime;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--) Frame();
        }

        internal static void Wake(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b is null || b.awoken) continue;
                b.awoken = true;
                Call(b, "Awake", null);
            }
            foreach (Transform child in go.transform) Wake(child.gameObject);
        }

        internal static void Call(Component c, string method, object arg)
        {
            string key = c.GetType().FullName + "." + method;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m)) methods[key] = m = c.GetType().GetMethod(method, Any);
            if (m != null) m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps, string name)
        {
            Routine r = new Routine { owner = owner, steps = steps, name = name };
            r.Step();
            if (!r.done) routines.Add(r);
        }

        private static void Each(Action<MonoBehaviour> call)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (!(b is null) && b.awoken && b.enabled && !go.destroyed && go.activeInHierarchy) call(b);
                }
            }
        }

        private static void Load()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent is null && !go.keep) Destroy(go);
            }
            Application.loadedLevel = pendingLevel;
            pendingLevel = -1;
            building = true;
            scenes[Application.loadedLevel].Value();
            building = false;
            pendingLoad.isDone = true;
        }

        internal static void Destroy(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform) Destroy(child.gameObject);
        }
    }

    internal class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public string name;
        public bool done;
        private int frame;
        private float time;

        public void Step()
        {
            frame = Player.frame;
            time = Time.time;
            try
            {
                done = !steps.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e);
                done = true;
            }
        }

        public bool Ready()
        {
            object wait = steps.Current;
            if (frame >= Player.frame) return false;
            if (wait is WaitForSeconds) return Time.time - time >= ((WaitForSeconds)wait).seconds - 0.0001f;
            if (wait is WWW) return ((WWW)wait).isDone;
            if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
            return true;
        }
    }
}
