// The Unity Player's frame loop, as the host drives it: lifecycle messages, coroutines, Invoke, deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 0.02f;

        // Where Debug.Log lines and script exceptions go; the host prints them.
        public static Action<string> Output = Console.WriteLine;

        // Methods that an Animator trigger calls on its object, as animation events do in Unity.
        public static readonly Dictionary<string, string[]> AnimationEvents = new Dictionary<string, string[]>();

        static List<GameObject> gameObjects = new List<GameObject>();
        static List<Component> components = new List<Component>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<InvokeCall> invokes = new List<InvokeCall>();
        static List<Object> destroyQueue = new List<Object>();
        static List<KeyValuePair<float, Object>> timedDestroys = new List<KeyValuePair<float, Object>>();
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        static int suspended;
        internal static int buildingScene;
        internal static float now;
        internal static int frameCount;

        class InvokeCall
        {
            public MonoBehaviour Target;
            public string Method;
            public float Due;
        }

        // Starts a fresh engine: no objects, no scenes, time zero, PlayerPrefs in the given file.
        public static void Reset(string prefsPath)
        {
            // As on quitting, what is enabled is disabled first, so that scripts' static lists let go of the old objects.
            foreach (Component c in components.Where(c => c.enableCalled && !c.destroyed).ToArray())
            {
                c.enableCalled = false;
                Call(c, "OnDisable");
            }
            // The old objects are only marked destroyed, so unlike quitting in Unity, no OnDestroy
            // is called on them.
            foreach (GameObject go in gameObjects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            gameObjects = new List<GameObject>();
            components = new List<Component>();
            coroutines = new List<Coroutine>();
            invokes = new List<InvokeCall>();
            destroyQueue = new List<Object>();
            timedDestroys = new List<KeyValuePair<float, Object>>();
            keys = new HashSet<KeyCode>();
            nextKeys = new HashSet<KeyCode>();
            AnimationEvents.Clear();
            suspended = 0;
            buildingScene = 0;
            now = 0f;
            frameCount = 0;
            Time.deltaTime = 0f;
            Random.InitState(0);
            SceneManager.Reset();
            Physics.Reset();
            PlayerPrefs.Open(prefsPath);
            Application.persistentDataPath = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(prefsPath));
        }

        public static void PressKey(KeyCode key)
        {
            nextKeys.Add(key);
        }

        internal static bool IsKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        // Runs frames for that much game time.
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++)
            {
                Frame(null);
            }
        }

        // One frame; input runs after Start and before Update, as the EventSystem's taps do.
        public static void Frame(Action input)
        {
            keys = nextKeys;
            nextKeys = new HashSet<KeyCode>();
            frameCount++;
            now += FrameTime;
            Time.deltaTime = FrameTime;

            // Each frame here lasts exactly 0.02 s and runs exactly one FixedUpdate and one
            // physics step, while Unity's frames vary in length and may run none or several of
            // them.
            Broadcast("FixedUpdate");
            Physics.Step(FrameTime);
            // Start runs only after FixedUpdate and the physics step, so a new component misses
            // FixedUpdate in its first frame, while Unity calls Start before the first
            // FixedUpdate.
            foreach (Component c in components.ToArray())
            {
                if (c.enableCalled && !c.started && !c.destroyed)
                {
                    c.started = true;
                    object result = Call(c, "Start");
                    if (result is IEnumerator routine && c is MonoBehaviour mb)
                    {
                        StartCoroutine(mb, routine);
                    }
                }
            }
            if (input != null)
            {
                Guard(input);
            }
            Broadcast("Update");
            RunInvokes();
            RunCoroutines(false);
            Broadcast("LateUpdate");
            RunCoroutines(true);
            // Queued destroys happen only here, after the WaitForEndOfFrame coroutines, so those
            // coroutines still see objects destroyed during the frame, while Unity destroys them
            // before rendering, which comes ahead of end-of-frame coroutines.
            EndOfFrame();
        }

        // Destroys what was queued and carries out pending scene loads.
        public static void EndOfFrame()
        {
            foreach (var pair in timedDestroys.Where(p => p.Key <= now).ToList())
            {
                timedDestroys.Remove(pair);
                destroyQueue.Add(pair.Value);
            }
            ProcessDestroys();
            SceneManager.Process();
            ProcessDestroys();
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queue)
                {
                    DestroyNow(o);
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (Component c in components.ToArray())
            {
                if (c.enableCalled && c.started && !c.destroyed && FindMethod(c.GetType(), message) != null)
                {
                    Call(c, message);
                }
            }
        }

        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        public static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            string frame = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) ?? "";
            // Only the exception type, message and first stack frame are printed, while Unity's
            // console keeps the whole stack trace.
            Output("[exception] " + e.GetType().Name + ": " + e.Message + " " + frame);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methodCache.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    // A method with one parameter is also found for a message and is then called
                    // with null when no argument is passed, while Unity calls lifecycle messages
                    // such as Update only when they take no parameters.
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                        .OrderBy(m => m.GetParameters().Length)
                        .FirstOrDefault();
                }
                methodCache[(type, name)] = method;
            }
            return method;
        }

        internal static object Call(Component c, string name, object argument = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        internal static void SendMessage(Component c, string name, object argument = null)
        {
            if (!c.destroyed)
            {
                Call(c, name, argument);
            }
        }

        // ---- objects and lifecycle ----

        internal static int CurrentSceneHandle
        {
            get { return buildingScene != 0 ? buildingScene : SceneManager.GetActiveScene().handle; }
        }

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
        }

        internal static void Register(Component c)
        {
            if (c is Transform)
            {
                return;
            }
            components.Add(c);
            if (suspended == 0 && c.gameObject.activeInHierarchy)
            {
                Wake(c);
            }
        }

        // Objects made inside this scope get Awake and OnEnable only when Activate is called on them.
        public static IDisposable SuspendLifecycle()
        {
            suspended++;
            return new Resume();
        }

        sealed class Resume : IDisposable
        {
            public void Dispose()
            {
                suspended--;
            }
        }

        // Marks a template object (a prefab) as an asset: it runs no script and no lookup finds it.
        public static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            foreach (Transform child in go.transform)
            {
                MakeAsset(child.gameObject);
            }
        }

        internal static void Activate(GameObject go)
        {
            if (suspended > 0 || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                Wake(c);
            }
            foreach (Transform child in go.transform)
            {
                Activate(child.gameObject);
            }
        }

        static void Wake(Component c)
        {
            if (c is Transform || c.destroyed || !c.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (!c.destroyed && !c.enableCalled && (!(c is Behaviour b) || b.enabled) && c.gameObject.activeInHierarchy)
            {
                c.enableCalled = true;
                Call(c, "OnEnable");
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.enableCalled)
                {
                    c.enableCalled = false;
                    Call(c, "OnDisable");
                }
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, co => true);
                }
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void OnActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (suspended > 0 || wasActive == isActive)
            {
                return;
            }
            if (isActive)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (suspended > 0 || !b.awoken || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (b.enabled && !b.enableCalled)
            {
                b.enableCalled = true;
                Call(b, "OnEnable");
            }
            else if (!b.enabled && b.enableCalled)
            {
                b.enableCalled = false;
                Call(b, "OnDisable");
            }
        }

        internal static void QueueDestroy(Object o, float delay)
        {
            if (delay > 0f)
            {
                timedDestroys.Add(new KeyValuePair<float, Object>(now + delay, o));
            }
            else
            {
                destroyQueue.Add(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform)
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    DestroyComponent(c);
                }
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                gameObjects.Remove(go);
            }
            else if (o is Component c)
            {
                DestroyComponent(c);
            }
            else
            {
                o.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c.enableCalled)
            {
                c.enableCalled = false;
                Call(c, "OnDisable");
            }
            if (c.awoken)
            {
                Call(c, "OnDestroy");
            }
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, co => true);
                invokes.RemoveAll(i => i.Target == mb);
            }
            c.destroyed = true;
            components.Remove(c);
        }

        // ---- lookups ----

        internal static IEnumerable<GameObject> ActiveGameObjects()
        {
            return gameObjects.Where(g => g.activeInHierarchy).ToArray();
        }

        public static IEnumerable<GameObject> Roots()
        {
            return gameObjects.Where(g => !g.destroyed && !g.isAsset && g.transform.parent == null).ToArray();
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject))
            {
                return ActiveGameObjects();
            }
            return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed && c.gameObject.activeInHierarchy).ToArray();
        }

        internal static GameObject FindGameObject(string path)
        {
            string[] parts = path.TrimStart('/').Split('/');
            foreach (GameObject go in ActiveGameObjects())
            {
                if (go.name != parts[0] || (parts.Length > 1 && go.transform.parent != null))
                {
                    continue;
                }
                Transform t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { Owner = owner, Routine = routine, MethodName = MethodNameOf(routine) };
            if (!owner.gameObject.activeInHierarchy)
            {
                Report(new Exception("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"));
                co.Done = true;
                return co;
            }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static string MethodNameOf(IEnumerator routine)
        {
            string n = routine.GetType().Name;
            int start = n.IndexOf('<');
            int end = n.IndexOf('>');
            return start >= 0 && end > start ? n.Substring(start + 1, end - start - 1) : n;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in coroutines.Where(c => c.Owner == owner && match(c)).ToList())
            {
                co.Done = true;
                coroutines.Remove(co);
            }
        }

        static void Advance(Coroutine co)
        {
            object current;
            try
            {
                if (!co.Routine.MoveNext())
                {
                    co.Done = true;
                    coroutines.Remove(co);
                    return;
                }
                current = co.Routine.Current;
            }
            catch (Exception e)
            {
                Report(e);
                co.Done = true;
                coroutines.Remove(co);
                return;
            }
            co.YieldFrame = frameCount;
            co.Waiting = current;
            if (current is WaitForSeconds w)
            {
                co.ResumeAt = now + w.seconds;
            }
            else if (current is IEnumerator nested && !(current is CustomYieldInstruction))
            {
                co.Waiting = StartCoroutine(co.Owner, nested);
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.Waiting;
            if (w is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            switch (w)
            {
                case WaitForSeconds _:
                    return now >= co.ResumeAt - 1e-4f;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case Coroutine child:
                    return child.Done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return frameCount > co.YieldFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.Done || !coroutines.Contains(co))
                {
                    continue;
                }
                if (co.Owner.destroyed)
                {
                    coroutines.Remove(co);
                    continue;
                }
                if (Ready(co, endOfFrame))
                {
                    Advance(co);
                }
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add(new InvokeCall { Target = target, Method = method, Due = now + delay });
        }

        // Drops the target's pending invokes of that method, or of every method when it is null.
        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.Target == target && (method == null || i.Method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeCall call in invokes.ToArray())
            {
                if (!invokes.Contains(call) || call.Due > now + 1e-4f)
                {
                    continue;
                }
                invokes.Remove(call);
                if (!call.Target.destroyed)
                {
                    Call(call.Target, call.Method);
                }
            }
        }
    }
}
