// The host's part of the Unity engine stand-in: what the engine and its player do around the
// game's scripts. Registers scenes and prefabs (engine data, built in code by the host), steps
// frames (time, Awake/Start/Update, coroutines, tweens, triggers, the end-of-frame destroys and
// scene switch), sets the pointer, sends focus, and reports what happens.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static List<GameObject> world = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static int building;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static string pendingScene;
        static bool pointerWasDown;

        /// <summary>The build's scene list, in the order the host registered the scenes.</summary>
        public static List<string> BuildScenes = new List<string>();
        public static List<string> Logs = new List<string>();
        public static bool Print;
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        public static void Log(string message)
        {
            Logs.Add(message);
            if (Print) Console.WriteLine(message);
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
            if (!BuildScenes.Contains(name)) BuildScenes.Add(name);
        }

        /// <summary>Builds a prefab, as the engine loads one from the project's assets: it is not in any scene and never wakes.</summary>
        public static GameObject RegisterPrefab(string path, Func<GameObject> build)
        {
            building++;
            GameObject prefab = build();
            building--;
            foreach (Transform t in Tree(prefab.transform)) { t.gameObject.asset = true; world.Remove(t.gameObject); }
            prefabs[path] = prefab;
            return prefab;
        }

        internal static GameObject Prefab(string path)
        {
            GameObject go;
            return prefabs.TryGetValue(path, out go) ? go : null;
        }

        /// <summary>Loads the first scene, as the player does at launch.</summary>
        public static void LoadScene(string name)
        {
            SceneManager.active = name;
            Log("scene: " + name);
            Action build;
            if (!scenes.TryGetValue(name, out build)) return;
            var before = new HashSet<GameObject>(world);
            building++;
            build();
            building--;
            foreach (GameObject go in world.ToArray())
                if (!before.Contains(go) && go.transform.parent == null && go.activeSelf) AwakeTree(go);
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        public static void SetPointer(Vector3 screenPosition, bool down)
        {
            Input.mousePosition = screenPosition;
            Input.held = down;
        }

        public static void SendFocus(bool focus)
        {
            foreach (MonoBehaviour mb in Behaviours()) Call(mb, "OnApplicationFocus", new object[] { focus });
        }

        public static void Run(float seconds)
        {
            // Frames here are always a fixed 1/30 s, unlike the engine's varying frame time. For
            // example, Run(1) takes 30 steps, and the 1e-4 slack keeps float rounding in t from
            // adding a 31st.
            for (float t = 0; t < seconds - 1e-4f; t += 1f / 30) Step(1f / 30);
        }

        public static void Step(float dt = 1f / 30)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Input.down = Input.held && !pointerWasDown;
            Input.up = !Input.held && pointerWasDown;

            foreach (MonoBehaviour mb in Behaviours())
                if (mb.awoken && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start", new object[0]); }
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "Update", new object[0]);
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && Time.time >= co.resumeAt - 1e-4f) Advance(co);
            coroutines.RemoveAll(c => c.done);
            DG.Tweening.TweenRunner.Step(dt);
            Triggers();
            EndOfFrame();
            pointerWasDown = Input.held;
        }

        /// <summary>Clears the whole engine between runs: objects (gone without messages), scenes, prefabs, saved data and time.</summary>
        public static void Reset()
        {
            foreach (GameObject go in world.Concat(prefabs.Values))
                foreach (Transform t in Tree(go.transform)) { t.gameObject.destroyed = true; foreach (Component c in t.gameObject.components) c.destroyed = true; }
            world.Clear(); destroyQueue.Clear(); coroutines.Clear(); touching.Clear();
            scenes.Clear(); prefabs.Clear(); BuildScenes.Clear(); Logs.Clear();
            PlayerPrefs.values.Clear();
            DG.Tweening.TweenRunner.Clear();
            pendingScene = null; pointerWasDown = false; building = 0;
            Input.held = false; Input.mousePosition = Vector3.zero;
            Time.time = 0;
            systemLanguage = SystemLanguage.English;
            SceneManager.active = string.Empty;
            Application.openedUrls.Clear();
        }

        internal static IEnumerable<Transform> Tree(Transform t)
        {
            yield return t;
            foreach (Transform c in t.children.ToArray())
                foreach (Transform d in Tree(c)) yield return d;
        }

        static List<MonoBehaviour> Behaviours()
        {
            return world.Where(g => !g.destroyed && !g.asset).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        }

        internal static void Wake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake", new object[0]);
        }

        internal static void AwakeTree(GameObject root)
        {
            if (building > 0 || root.asset) return;
            foreach (Transform t in Tree(root.transform))
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components.ToArray()) Wake(c);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a message method by name, public or not, as the engine sends Start, Update and SendMessage.</summary>
        internal static void Call(Component target, string method, object[] args)
        {
            MethodInfo m;
            var key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= args.Length);
                methods[key] = m;
            }
            if (m == null) return;
            object[] pass = args.Take(m.GetParameters().Length).ToArray();
            try
            {
                object result = m.Invoke(target, pass);
                if (result is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown by a script's message ends the whole Step at once and
                // reaches the host's caller with its own stack trace. The engine instead logs such
                // an exception and goes on with the rest of the frame.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void Advance(Coroutine co)
        {
            if (co.owner == null || !co.owner.gameObject.activeInHierarchy || !co.routine.MoveNext()) { co.done = true; return; }
            object y = co.routine.Current;
            // Only WaitForSeconds sets a delay here. Any other yielded value, including a
            // Coroutine from a nested StartCoroutine, resumes on the next step. So an outer
            // routine does not wait for the inner one, as it would in the engine.
            co.resumeAt = Time.time + (y is WaitForSeconds ? ((WaitForSeconds)y).seconds : 1e-3f);
        }

        /// <summary>
        /// Unlike the engine's 2D physics, only BoxCollider2D pairs are tested, neither one needs a
        /// Rigidbody2D, and only OnTriggerEnter2D is sent, once when a pair starts to overlap, with
        /// no Stay or Exit message. The test runs after Update and coroutines, whereas the engine
        /// steps physics before Update.
        /// </summary>
        static void Triggers()
        {
            var colliders = world.Where(g => !g.destroyed && !g.asset && g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<BoxCollider2D>().Where(c => c.enabled && !c.destroyed).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    foreach (Component c in a.gameObject.components.ToArray()) if (c is MonoBehaviour) Call(c, "OnTriggerEnter2D", new object[] { b });
                    foreach (Component c in b.gameObject.components.ToArray()) if (c is MonoBehaviour) Call(c, "OnTriggerEnter2D", new object[] { a });
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queue) DestroyNow(o);
            }
            if (pendingScene == null) return;
            string next = pendingScene;
            pendingScene = null;
            foreach (GameObject go in world.ToArray())
                if (go.transform.parent == null && !go.keep && !go.asset) DestroyNow(go);
            LoadScene(next);
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            GameObject go = o as GameObject;
            if (go == null)
            {
                Component c = o as Component;
                if (c == null) { o.destroyed = true; return; }
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call(c, "OnDestroy", new object[0]);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            // Every OnDestroy runs while the whole hierarchy is still there, as in the engine.
            var tree = Tree(go.transform).Reverse().ToList();
            foreach (Transform t in tree)
                foreach (Component c in t.gameObject.components.ToArray())
                    if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call(c, "OnDestroy", new object[0]);
            foreach (Transform t in tree)
            {
                foreach (Component c in t.gameObject.components) c.destroyed = true;
                t.gameObject.destroyed = true;
                world.Remove(t.gameObject);
            }
            if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
        }

        /// <summary>
        /// Instantiate: a deep copy of the hierarchy with its components. A field that points inside the
        /// original points into the copy; the copy's scripts wake as new ones.
        /// </summary>
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject src = original is Component ? ((Component)original).gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            foreach (Transform t in Tree(src.transform))
            {
                GameObject g = t.gameObject;
                map[g] = Copy(g);
                foreach (Component c in g.components) map[c] = Copy(c);
            }
            foreach (Object copy in map.Values.ToList()) Remap(copy, map);
            GameObject root = (GameObject)map[src];
            Transform rt = root.transform;
            rt.parentT = parent;
            if (parent != null) parent.children.Add(rt);
            else rt.localPosition = src.transform.position;
            root.asset = root.keep = false;
            foreach (Transform t in Tree(rt))
            {
                GameObject g = t.gameObject;
                g.asset = false;
                world.Add(g);
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>()) mb.awoken = mb.started = false;
            }
            if (root.activeInHierarchy) AwakeTree(root);
            return map[original];
        }

        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static Object Copy(Object o) { return (Object)memberwise.Invoke(o, null); }

        static void Remap(object o, Dictionary<Object, Object> map)
        {
            for (Type t = o.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(o);
                    Object mapped;
                    if (v is Object && map.TryGetValue((Object)v, out mapped)) f.SetValue(o, mapped);
                    else if (v is Events.UnityEvent) f.SetValue(o, ((Events.UnityEvent)v).Copy());
                    else if (v is IList && !(v is Array && !typeof(Object).IsAssignableFrom(v.GetType().GetElementType())) && IsObjectList(v))
                    {
                        IList list = v is Array ? (IList)((Array)v).Clone() : (IList)Activator.CreateInstance(v.GetType(), v);
                        for (int i = 0; i < list.Count; i++)
                            if (list[i] is Object && map.TryGetValue((Object)list[i], out mapped)) list[i] = mapped;
                        f.SetValue(o, list);
                    }
                }
        }

        static bool IsObjectList(object v)
        {
            Type t = v.GetType();
            Type e = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : null;
            return e != null && typeof(Object).IsAssignableFrom(e);
        }
    }
}
