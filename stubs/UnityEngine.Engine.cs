// Stand-in for the Unity engine: the player loop that Unity runs around the game's scripts.
// Not Unity's code. Engine is the console host's handle on it: scenes, frames, keys and prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Call> invokes = new List<Call>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly List<Action> later = new List<Action>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
        internal static string activeScene = "";
        internal static float levelLoadTime;
        static string pendingScene;
        static AsyncOperation pendingAsync;
        static bool building;
        static int frame;

        /// <summary>True once Application.Quit has been called: the host ends.</summary>
        public static bool quit;

        internal sealed class Call
        {
            public readonly MonoBehaviour target;
            public readonly string method;
            public readonly float time;
            public Call(MonoBehaviour target, string method, float time) { this.target = target; this.method = method; this.time = time; }
        }

        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public float until;
            public int frame;
        }

        /// <summary>Registers the code that builds a scene under its name.</summary>
        public static void AddScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Keeps an object out of the scene: not found, not updated, not destroyed by a load; Instantiate copies it in.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children) Prefab(child.gameObject);
            return go;
        }

        /// <summary>Input.GetKeyDown(key) is true in the next frame.</summary>
        public static void PressKey(KeyCode key) { nextKeys.Add(key); }

        /// <summary>Runs an action at the start of the next frame (for callbacks that a plugin delivers later).</summary>
        public static void Later(Action action) { later.Add(action); }

        internal static IEnumerable<GameObject> Live() { return objects.Where(o => !o.destroyed); }

        static List<T> LiveComponents<T>() where T : Component
        {
            return objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
        }

        /// <summary>One frame: physics, Start, Update, due Invokes, coroutines, LateUpdate, then destroys and a requested scene load.</summary>
        public static void Frame()
        {
            frame++;
            // Every frame advances a fixed 1/30 s, scaled by timeScale, however long the frame
            // really took, unlike Unity, where deltaTime follows the real frame time.
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            keys = nextKeys;
            nextKeys = new HashSet<KeyCode>();
            List<Action> actions = new List<Action>(later);
            later.Clear();
            foreach (Action action in actions) Guard(action);

            Physics.Step();
            for (int pass = 0; pass < 5; pass++)
            {
                List<MonoBehaviour> starting = Behaviours().Where(b => !b.started).ToList();
                if (starting.Count == 0) break;
                foreach (MonoBehaviour b in starting)
                {
                    if (!Runs(b) || b.started) continue;
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in Behaviours())
                if (Runs(b) && b.started) Send(b, "Update");

            List<Call> due = invokes.Where(c => c.time <= Time.time).OrderBy(c => c.time).ToList();
            foreach (Call call in due)
            {
                invokes.Remove(call);
                if (call.target) Send(call.target, call.method, true);
            }

            foreach (Routine r in routines.ToList())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
                if (Ready(r) && !Step(r)) routines.Remove(r);
            }

            foreach (MonoBehaviour b in Behaviours())
                if (Runs(b) && b.started) Send(b, "LateUpdate");

            FlushDestroys();
            if (pendingAsync != null)
            {
                // Progress climbs by a fixed 0.3 per frame (0.3, 0.6, then the 0.9 cap in the
                // third frame), and the scene loads in a later frame once allowSceneActivation is
                // true; in Unity it follows the real loading work, though it also holds at 0.9
                // until activation is allowed.
                if (pendingAsync.progress < 0.9f) pendingAsync.progress = Math.Min(0.9f, pendingAsync.progress + 0.3f);
                else if (pendingAsync.allowSceneActivation)
                {
                    AsyncOperation op = pendingAsync;
                    pendingAsync = null;
                    Load(op.scene);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Load(name);
            }
        }

        /// <summary>Forgets every object, call, key and the time: a fresh start of the program, scenes kept.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) DestroyNow(go);
            objects.Clear();
            invokes.Clear();
            routines.Clear();
            destroys.Clear();
            later.Clear();
            keys.Clear();
            nextKeys.Clear();
            pendingScene = null;
            pendingAsync = null;
            activeScene = "";
            quit = false;
            Time.time = 0f;
            Time.timeScale = 1f;
            levelLoadTime = 0f;
            AudioListener.volume = 1f;
            Random.Seed(1);
            Physics.touching.Clear();
        }

        internal static void RequestLoad(string name) { pendingScene = name; }

        internal static AsyncOperation RequestLoadAsync(string name)
        {
            pendingAsync = new AsyncOperation { scene = name };
            return pendingAsync;
        }

        static void Load(string name)
        {
            if (!scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded."); return; }
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keep).ToList()) DestroyNow(go);
            objects.RemoveAll(o => o.destroyed);
            activeScene = name;
            levelLoadTime = Time.time;
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            foreach (GameObject go in objects.ToList())
                if (go.transform.parent == null) Wake(go);
            FlushDestroys();
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return LiveComponents<MonoBehaviour>().Where(b => b.enabled);
        }

        static bool Runs(MonoBehaviour b) { return b && b.enabled && b.gameObject.activeInHierarchy; }

        /// <summary>Awake, once, for each behaviour of the object and its children that is active in the hierarchy.</summary>
        internal static void Wake(GameObject go)
        {
            if (building || go.prefab || go.destroyed || !go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.awoken || !go.activeInHierarchy) continue;
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach (Transform child in go.transform.children.ToList()) Wake(child.gameObject);
        }

        internal static void Send(MonoBehaviour target, string method, bool invoked = false)
        {
            MethodInfo m = Method(target.GetType(), method, null);
            if (m == null)
            {
                if (invoked) Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            // The return value is dropped, so an IEnumerator Start is not run as a coroutine here,
            // unlike Unity, which starts it as one.
            Guard(() => m.Invoke(target, null));
        }

        internal static void SendCollision(GameObject go, Collision collision)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = Method(b.GetType(), "OnCollisionEnter", typeof(Collision));
                // A disabled behaviour gets no OnCollisionEnter here, unlike Unity, which sends
                // collision messages to disabled scripts too.
                if (m != null && b.enabled) Guard(() => m.Invoke(b, new object[] { collision }));
            }
        }

        static MethodInfo Method(Type type, string name, Type parameter)
        {
            string key = type.FullName + "." + name + (parameter == null ? "" : "(" + parameter.Name + ")");
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            Type[] parameters = parameter == null ? Type.EmptyTypes : new[] { parameter };
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
            methods[key] = found;
            return found;
        }

        // An exception in a script is logged and the frame goes on, as in Unity.
        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Debug.LogError(inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            if (Step(r)) routines.Add(r);
            return new Coroutine();
        }

        static bool Step(Routine r)
        {
            bool more = false;
            Guard(() => more = r.body.MoveNext());
            if (!more) return false;
            r.wait = r.body.Current;
            r.frame = frame;
            WaitForSeconds w = r.wait as WaitForSeconds;
            if (w != null) r.until = Time.time + w.seconds;
            return true;
        }

        static bool Ready(Routine r)
        {
            if (r.wait is WaitForSeconds) return Time.time >= r.until;
            AsyncOperation op = r.wait as AsyncOperation;
            if (op != null) return op.isDone;
            // Any other yielded value, including a Coroutine from StartCoroutine, resumes in the
            // next frame, unlike Unity, where yielding a Coroutine waits for it to finish.
            return frame > r.frame;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj) destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void FlushDestroys()
        {
            foreach (KeyValuePair<Object, float> d in destroys.Where(d => d.Value <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            objects.RemoveAll(o => o.destroyed);
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                // A destroyed component gets no OnDestroy here, unlike Unity, which calls it on a
                // destroyed MonoBehaviour that had its Awake.
                Component c = (Component)obj;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            MarkDestroyed(go);
        }

        // OnDestroy runs for each behaviour that had its Awake, before the object is gone.
        static void MarkDestroyed(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList()) Send(b, "OnDestroy");
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        internal static GameObject Clone(GameObject source)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            return copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null)
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = go.Attach(c.GetType());
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields are copied as well as public ones, with only NonSerialized
                    // and readonly fields skipped, unlike Unity's Instantiate, which copies
                    // serialized fields only; a List or other value that is not an Object keeps
                    // the same reference as the source instead of being copied.
                    if ((f.Attributes & (FieldAttributes.NotSerialized | FieldAttributes.InitOnly)) != 0) continue;
                    object value = f.GetValue(from);
                    Object o = value as Object;
                    Object mapped;
                    if (o != null && map.TryGetValue(o, out mapped)) value = mapped;
                    Array array = value as Array;
                    if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
                    {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            Object item = copy.GetValue(i) as Object;
                            if (item != null && map.TryGetValue(item, out mapped)) copy.SetValue(mapped, i);
                        }
                        value = copy;
                    }
                    f.SetValue(to, value);
                }
            }
        }
    }
}
