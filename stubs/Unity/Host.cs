// Stand-in for the Unity engine's player loop, without a renderer or physics engine. Its public members are the
// host's part (reset, register and load scenes, make prefabs, run a frame, press or hold keys, print the screen);
// the rest is the loop's bookkeeping that the other engine classes share.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        internal const float step = 1 / 60f;
        public static bool quit;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static bool building, inFixed;
        internal static int frame, activeScene = -1;
        internal static double time, realtime;
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();

        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(double due, int frame, Action work)> posted = new List<(double, int, Action)>();
        static List<(Object obj, double at)> destroys = new List<(Object, double)>();
        static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static AsyncOperation loading;
        static int pendingScene = -1, loadingScene;
        static long tick;
        static double fixedTime;
        static readonly MainThread context = new MainThread();

        enum Phase { Fixed, Normal, End }

        // Drops every object, scene and pending work and reloads PlayerPrefs, as a fresh start of the player.
        public static void Reset()
        {
            foreach (var o in objects)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            objects = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            coroutines.Clear();
            lock (posted) posted.Clear();
            destroys.Clear();
            scenes.Clear();
            pressed.Clear();
            down.Clear();
            held.Clear();
            loading = null;
            pendingScene = activeScene = -1;
            frame = 0;
            time = realtime = fixedTime = 0;
            Time.timeScale = 1;
            quit = false;
            GoogleMobileAds.Api.RewardBasedVideoAd.instance = null;
            PlayerPrefs.Load();
            SynchronizationContext.SetSynchronizationContext(context);
        }

        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        // Takes an object tree out of the scene: it is never updated or found, and its copies are live objects.
        public static GameObject Prefab(GameObject original)
        {
            foreach (var t in Tree(original.transform))
            {
                t.gameObject.prefab = true;
                objects.Remove(t.gameObject);
                behaviours.RemoveAll(b => b.gameObject == t.gameObject);
            }
            return original;
        }

        public static void PressKey(KeyCode key) => pressed.Add(key);

        public static void HoldKey(KeyCode key, bool hold)
        {
            if (hold) held.Add(key);
            else held.Remove(key);
        }

        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            frame++;
            // Each frame adds exactly 1/60 s to real time, and 1/60 s times Time.timeScale to game
            // time, whatever the wall clock says. In Unity both follow the real length of the
            // frame, so WaitForSecondsRealtime here in effect counts frames.
            realtime += step;
            time += step * Time.timeScale;
            down = pressed;
            pressed = new HashSet<KeyCode>();

            foreach (var b in behaviours.ToArray())
                if (Live(b) && !b.started)
                {
                    b.started = true;
                    // Only methods without parameters are found, and whatever they return is
                    // dropped. A Start written as an IEnumerator therefore never runs its body
                    // here, while Unity runs such a Start as a coroutine.
                    Call(b, "Start");
                }
            for (; fixedTime + Time.fixedDeltaTime <= time + 1e-6; fixedTime += Time.fixedDeltaTime)
            {
                inFixed = true;
                Each("FixedUpdate");
                inFixed = false;
                Resume(Phase.Fixed);
            }
            List<(double due, int frame, Action work)> due;
            lock (posted)
            {
                due = posted.Where(p => p.frame < frame && p.due <= realtime).ToList();
                posted.RemoveAll(due.Contains);
            }
            foreach (var p in due)
                Try(p.work);
            Each("Update");
            Resume(Phase.Normal);
            Each("LateUpdate");
            Resume(Phase.End);

            foreach (var d in destroys.Where(d => d.at <= time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            behaviours.RemoveAll(b => b.destroyed);
            // Progress climbs by a quarter at each frame's end (0.25, 0.5, 0.75, 1), so a scene
            // asked for with LoadSceneAsync replaces the current one at the fourth frame end after
            // the call. In Unity the wait depends on the loading work.
            if (loading != null && (loading.progress = Math.Min(1, loading.progress + .25f)) >= 1)
            {
                pendingScene = loadingScene;
                loading = null;
            }
            if (pendingScene >= 0)
                Load();
        }

        // Each active object that shows text, as its path and its text, and an Image's fill below 1.
        public static string ScreenText()
        {
            var text = new StringBuilder();
            foreach (var root in objects.Where(o => o.transform.parent == null).ToList())
                foreach (var t in Tree(root.transform).Where(t => t.gameObject.activeInHierarchy))
                {
                    string path = string.Join("/", Path(t));
                    string shown = t.GetComponent<TextMeshProUGUI>()?.text ?? t.GetComponent<TMP_InputField>()?.text;
                    if (!string.IsNullOrEmpty(shown))
                        text.AppendLine(path + ": " + shown);
                    var image = t.GetComponent<Image>();
                    if (image != null && image.fillAmount < 1)
                        text.AppendLine(path + ": fill " + image.fillAmount.ToString("0.00"));
                }
            return text.ToString();
        }

        static IEnumerable<string> Path(Transform t) => t.parent == null ? new[] { t.gameObject.name } : Path(t.parent).Append(t.gameObject.name);

        static IEnumerable<Transform> Tree(Transform t) => new[] { t }.Concat(t.children.ToList().SelectMany(Tree));

        internal static IEnumerable<GameObject> Scene() => objects.Where(o => !o.destroyed && o.activeInHierarchy);

        internal static void LoadScene(int buildIndex) => pendingScene = buildIndex;

        internal static AsyncOperation LoadSceneAsync(int buildIndex)
        {
            loadingScene = buildIndex;
            return loading = new AsyncOperation();
        }

        static void Load()
        {
            foreach (var o in objects.Where(o => o.transform.parent == null && !o.kept).ToList())
                DestroyNow(o);
            behaviours.RemoveAll(b => b.destroyed);
            activeScene = pendingScene;
            pendingScene = -1;
            Build(scenes[activeScene]);
        }

        // Builds objects without waking them; Awake and OnEnable follow once every object and field is in place.
        static void Build(Action build)
        {
            int start = behaviours.Count;
            bool was = building;
            building = true;
            try { build(); }
            finally { building = was; }
            if (!was)
                foreach (var b in behaviours.Skip(start).ToList())
                    if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy)
                        Wake(b);
        }

        internal static void Wake(MonoBehaviour b)
        {
            b.awoken = true;
            Call(b, "Awake");
            Call(b, "OnEnable");
        }

        internal static void Activated(GameObject go, bool active)
        {
            if (building)
                return;
            var tree = Tree(go.transform).ToHashSet();
            foreach (var b in behaviours.ToList().Where(b => !b.destroyed && tree.Contains(b.transform)))
            {
                if (active && b.gameObject.activeInHierarchy)
                {
                    if (b.awoken) Call(b, "OnEnable");
                    else Wake(b);
                }
                else if (!active && b.awoken && ActiveUpTo(b.transform, go.transform))
                {
                    Call(b, "OnDisable");
                    StopCoroutines(b);
                }
            }
        }

        static bool ActiveUpTo(Transform t, Transform top) => t == top || (t.gameObject.activeSelf && ActiveUpTo(t.parent, top));

        static bool Live(MonoBehaviour b) => !b.destroyed && b.awoken && b.gameObject.activeInHierarchy;

        static void Each(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (Live(b) && b.started)
                    Call(b, message);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var method))
                methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            return method;
        }

        static void Call(MonoBehaviour b, string message)
        {
            var method = Method(b.GetType(), message);
            if (method != null)
                Try(() => method.Invoke(b, null));
        }

        // An exception from a script is printed and the loop goes on, as in Unity.
        internal static void Try(Action work)
        {
            try { work(); }
            catch (Exception e)
            {
                Console.WriteLine((e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).ToString());
            }
        }

        // Runs work on the main thread in a later frame, after delay seconds of real time.
        internal static void Post(Action work, float delay = 0)
        {
            lock (posted) posted.Add((realtime + delay, frame, work));
        }

        internal static void Destroy(Object obj, float t) => destroys.Add((obj, time + t));

        static void DestroyNow(Object obj)
        {
            if (obj is GameObject go && !go.destroyed)
            {
                foreach (var child in go.transform.children.ToList())
                    DestroyNow(child.gameObject);
                foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => b.awoken))
                {
                    if (go.activeInHierarchy)
                        Call(b, "OnDisable");
                    Call(b, "OnDestroy");
                    StopCoroutines(b);
                }
                go.transform.parent = null;
                objects.Remove(go);
                go.components.ForEach(c => c.destroyed = true);
            }
            obj.destroyed = true;
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Build(() => copy = Copy(original, parent, map));
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            bool root = map.Count == 0;
            var go = new GameObject(original.name + (root ? "(Clone)" : ""), original.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            {
                tag = original.tag,
                activeSelf = original.activeSelf
            };
            map[original] = go;
            map[original.transform] = go.transform;
            go.transform.parent = parent;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localScale = original.transform.localScale;
            if (original.transform is RectTransform rect)
            {
                ((RectTransform)go.transform).sizeDelta = rect.sizeDelta;
                ((RectTransform)go.transform).anchoredPosition = rect.anchoredPosition;
            }
            foreach (var c in original.components.Skip(1))
                map[c] = go.AddComponent(c.GetType());
            foreach (var child in original.transform.children)
                Copy(child.gameObject, go.transform, map);
            if (root)
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                    foreach (var field in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.DeclaringType != typeof(Object)))
                        field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
            return go;
        }

        // References inside the copied tree point at the copies; others stay.
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var copy))
                return copy;
            if (value is Object[] array)
            {
                var copies = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                    copies.SetValue(Remap(array[i], map), i);
                return copies;
            }
            return value;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner))
                c.done = true;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                bool moved = false;
                Try(() => moved = c.stack.Peek().MoveNext());
                if (!moved)
                {
                    c.stack.Pop();
                    c.done = c.stack.Count == 0;
                    continue;
                }
                var current = c.stack.Peek().Current;
                if (current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.wait = current;
                c.frame = frame;
                c.tick = ++tick;
                c.until = current is WaitForSeconds wait ? time + wait.seconds : 0;
                return;
            }
        }

        static void Resume(Phase phase)
        {
            long mark = ++tick;
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.tick < mark && Ready(c, phase))
                    Step(c);
            coroutines.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            if (c.wait is WaitForFixedUpdate) return phase == Phase.Fixed;
            if (c.wait is WaitForEndOfFrame) return phase == Phase.End;
            if (phase != Phase.Normal || c.frame == frame) return false;
            if (c.wait is WaitForSeconds) return time >= c.until;
            if (c.wait is CustomYieldInstruction y) return !y.keepWaiting;
            if (c.wait is Coroutine other) return other.done;
            // Any other yielded object, such as an AsyncOperation, resumes in the next frame's
            // Normal phase, while Unity waits until such an operation is done.
            return true;
        }

        // Unity's main-thread context: what is posted to it runs in the next frame.
        class MainThread : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Host.Post(() => d(state));
        }
    }
}
