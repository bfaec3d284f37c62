// Stand-in for the Unity engine: the player loop, Instantiate and Destroy, coroutines, physics
// triggers, scenes and resources, and the host's calls (Host) that drive it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal enum Mode { Play, Assets, Scene }

        internal static Mode mode = Mode.Play;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double time)> invokes = new List<(MonoBehaviour, string, double)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string sceneName, sceneToLoad;

        internal static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            touching.Clear();
            scenes.Clear();
            Resources.assets.Clear();
            Input.axes.Clear();
            sceneName = sceneToLoad = null;
            Time.frameCount = 0;
            Time.time = 0f;
            // Random is reseeded with 0, so every run draws the same numbers, unlike Unity, whose
            // sequence differs between runs.
            Random.rng = new System.Random(0);
            mode = Mode.Play;
        }

        internal static void Register(GameObject go)
        {
            if (!go.isAsset) objects.Add(go);
        }

        internal static IEnumerable<T> Live<T>() => objects.Where(g => !g.destroyed)
            .SelectMany(g => g.components.Where(c => !c.destroyed).OfType<T>()).ToArray();

        internal static IEnumerable<Collider2D> Colliders() =>
            Live<Collider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy);

        static IEnumerable<MonoBehaviour> Running() =>
            Live<MonoBehaviour>().Where(b => b.started && b.enabled && b.gameObject.activeInHierarchy);

        /// <summary>A new component; as Unity's serializer does, no serialized list or array is left null.</summary>
        internal static Component NewComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            foreach (FieldInfo f in SerializedFields(type))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (IsList(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
            go.Attach(c);
            return c;
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name, args)] = m;
        }

        /// <summary>Calls a message method if the script has one; an exception is logged and play goes on, as in Unity.</summary>
        internal static void Send(Component c, string name, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), name, args.Length);
            if (m == null) return;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Awake(Component c)
        {
            if (mode != Mode.Play || !(c is MonoBehaviour b) || b.awoken || c.destroyed) return;
            b.awoken = true;
            Send(b, "Awake");
        }

        internal static void AwakeTree(GameObject root)
        {
            foreach (GameObject g in GameObject.Tree(root, false).ToArray())
                foreach (Component c in g.components.ToArray()) Awake(c);
        }

        /// <summary>OnDisable for the awake, enabled scripts of an active hierarchy about to go inactive.</summary>
        internal static void Disable(GameObject root)
        {
            foreach (GameObject g in GameObject.Tree(root, false).ToArray())
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
                    if (b.awoken && b.enabled && !b.destroyed) Send(b, "OnDisable");
        }

        internal static void Destroy(Object o)
        {
            if (!ReferenceEquals(o, null) && !toDestroy.Contains(o)) toDestroy.Add(o);
        }

        static void Remove(Object o)
        {
            if (o.destroyed) return;
            if (o is Component c)
            {
                if (c is MonoBehaviour b && b.awoken && b.enabled && c.gameObject.activeInHierarchy) Send(b, "OnDisable");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject go = (GameObject)o;
            if (go.activeInHierarchy) Disable(go);
            foreach (GameObject g in GameObject.Tree(go, true).ToArray())
            {
                g.destroyed = true;
                foreach (Component comp in g.components) comp.destroyed = true;
            }
            go.transform.parent?.children.Remove(go.transform);
            objects.RemoveAll(g => g.destroyed);
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType))
                        yield return f;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>
        /// In this stub only value types, strings, engine objects and arrays or lists of these
        /// count as serialized. Fields of other class types, such as a [Serializable] class, are
        /// neither filled by NewComponent nor copied by Instantiate, unlike in Unity, which
        /// serializes them.
        /// </summary>
        static bool Serializable(Type t)
        {
            if (t.IsArray) return Plain(t.GetElementType());
            if (IsList(t)) return Plain(t.GetGenericArguments()[0]);
            return Plain(t);
        }

        static bool Plain(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t);

        /// <summary>
        /// Instantiate: clones the hierarchy, copies serialized fields (references into the copy point
        /// at the copy), places it, then wakes what is active.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>();
            Mode before = mode;
            if (mode == Mode.Play) mode = Mode.Scene;
            GameObject copy = CloneTree(original, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform))
                    foreach (FieldInfo f in SerializedFields(from.GetType()))
                        f.SetValue(pair.Value, CopyValue(f.GetValue(from), map));
            copy.name = original.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            mode = before;
            if (copy.activeInHierarchy) AwakeTree(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject from, Dictionary<Object, Object> map)
        {
            var go = new GameObject(from.name) { tag = from.tag, layer = from.layer };
            map[from] = go;
            map[from.transform] = go.transform;
            go.transform.localPosition = from.transform.localPosition;
            go.transform.localRotation = from.transform.localRotation;
            go.transform.localScale = from.transform.localScale;
            foreach (Component c in from.components.Where(c => !(c is Transform)))
                map[c] = NewComponent(go, c.GetType());
            foreach (Transform child in from.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            if (!from.activeSelf) go.SetActive(false);
            return go;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when IsList(value.GetType()):
                    IList copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(CopyValue(item, map));
                    return copy;
                default: return value;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            if (Step(co)) coroutines.Add(co);
            return co;
        }

        /// <summary>Runs a coroutine to its next yield; false when it has ended.</summary>
        static bool Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); return false; }
                if (!more) { co.stack.Pop(); continue; }
                co.resumeFrame = Time.frameCount + 1;
                co.resumeTime = 0;
                switch (top.Current)
                {
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case WaitForSeconds wait: co.resumeTime = Time.time + wait.seconds - 1e-4; return true;
                    // Any other yielded value, a Coroutine included, just waits one frame in this
                    // stub; in Unity a yielded Coroutine makes the caller wait until it ends.
                    default: return true;
                }
            }
            return false;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) =>
            invokes.Add((owner, method, Time.time + delay - 1e-4));

        static bool Alive(MonoBehaviour b) => b && b.gameObject.activeInHierarchy;

        /// <summary>One frame of 0.02 s, in the order that STANDINS.md gives.</summary>
        internal static void Frame()
        {
            Time.frameCount++;
            Time.time = (float)(Time.frameCount * (double)Time.fixedDeltaTime);
            for (var ready = Pending(); ready.Length > 0; ready = Pending())
                foreach (MonoBehaviour b in ready)
                    if (!b.started && Alive(b)) { b.started = true; Send(b, "Start"); }
            // FixedUpdate runs exactly once per frame here, before physics and Update; Unity may
            // run it zero or several times in a frame, depending on elapsed time.
            foreach (MonoBehaviour b in Running().ToArray()) if (Alive(b)) Send(b, "FixedUpdate");
            Physics();
            foreach (MonoBehaviour b in Running().ToArray()) if (Alive(b)) Send(b, "Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!Alive(co.owner)) { coroutines.Remove(co); continue; }
                if (Time.frameCount < co.resumeFrame || Time.time < co.resumeTime) continue;
                if (!Step(co)) coroutines.Remove(co);
            }
            foreach (var inv in invokes.ToArray())
            {
                if (Time.time < inv.time) continue;
                invokes.Remove(inv);
                if (Alive(inv.owner)) Send(inv.owner, inv.method);
            }
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                Remove(o);
            }
            if (sceneToLoad != null) LoadScene(sceneToLoad);
        }

        static MonoBehaviour[] Pending() =>
            Live<MonoBehaviour>().Where(b => b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy).ToArray();

        /// <summary>Bodies move; then trigger enter, stay and exit for pairs with a trigger and a body.</summary>
        static void Physics()
        {
            // Bodies move by their velocity straight through solid colliders, and only trigger
            // messages are sent, unlike Unity, which also resolves collisions and sends
            // OnCollision messages.
            foreach (Rigidbody2D rb in Live<Rigidbody2D>())
                if (rb.gameObject.activeInHierarchy && rb.velocity != Vector2.zero)
                    rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
            Collider2D[] all = Colliders().ToArray();
            var boxes = all.Select(c => c.box).ToArray();
            var bodies = all.Select(c => c.GetComponent<Rigidbody2D>() != null).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    if (!bodies[i] && !bodies[j]) continue;
                    if (Physics2D.Overlap(boxes[i], boxes[j])) now.Add((a, b));
                }
            foreach (var pair in now)
            {
                if (!touching.Contains(pair)) Trigger(pair, "OnTriggerEnter2D");
                Trigger(pair, "OnTriggerStay2D");
            }
            foreach (var pair in touching) if (!now.Contains(pair)) Trigger(pair, "OnTriggerExit2D");
            touching = now;
        }

        static void Trigger((Collider2D a, Collider2D b) pair, string message)
        {
            Tell(pair.a, pair.b, message);
            Tell(pair.b, pair.a, message);
        }

        static void Tell(Collider2D self, Collider2D other, string message)
        {
            if (!self || !self.gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (b.enabled && b.awoken && !b.destroyed) Send(b, message, other);
        }

        /// <summary>Unloads all but DontDestroyOnLoad objects, builds the scene again, then wakes it.</summary>
        internal static void LoadScene(string name)
        {
            sceneToLoad = null;
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.persistent).ToArray()) Remove(go);
            coroutines.RemoveAll(c => !c.owner);
            invokes.RemoveAll(i => !i.owner);
            sceneName = name;
            mode = Mode.Scene;
            try { scenes[name](); }
            finally { mode = Mode.Play; }
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToArray())
                if (go.activeInHierarchy) AwakeTree(go);
        }

        /// <summary>The screen: a line per drawn thing of each active object, in hierarchy order.</summary>
        internal static IEnumerable<string> Draw(string filter)
        {
            var lines = new List<string>();
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToArray()) Draw(go, "", lines);
            return lines.Where(l => filter == null || l.Split("  ")[0].Contains(filter));
        }

        static void Draw(GameObject go, string parentPath, List<string> lines)
        {
            if (!go.activeSelf) return;
            string path = parentPath + go.name;
            CultureInfo inv = CultureInfo.InvariantCulture;
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            if (sr != null && sr.enabled && sr.sprite != null)
                lines.Add(string.Format(inv, "{0}  sprite {1} a={2:0.##} at ({3:0.##}, {4:0.##})", path, sr.sprite.name, sr.color.a, go.transform.position.x, go.transform.position.y));
            UI.Text text = go.GetComponent<UI.Text>();
            if (text != null && text.enabled) lines.Add($"{path}  text \"{text.text}\"");
            UI.Image image = go.GetComponent<UI.Image>();
            if (image != null && image.enabled)
                lines.Add(string.Format(inv, "{0}  fill {1:0.##} a={2:0.##}", path, image.fillAmount, image.color.a));
            foreach (Transform child in go.transform.children.ToArray()) Draw(child.gameObject, path + "/", lines);
        }
    }

    /// <summary>The host's part (not Unity API): assets, scenes, frames and the screen.</summary>
    public static class Host
    {
        /// <summary>Forgets everything: objects, assets, scenes, time; Random is seeded again.</summary>
        public static void Reset() => Engine.Reset();

        /// <summary>Objects made inside build are assets: never in a scene, no calls, kept across loads.</summary>
        public static void MakeAssets(Action build)
        {
            Engine.mode = Engine.Mode.Assets;
            try { build(); }
            finally { Engine.mode = Engine.Mode.Play; }
        }

        public static void AddScene(string name, Action build) => Engine.scenes[name] = build;
        public static void LoadScene(string name) => Engine.LoadScene(name);
        public static void Frame() => Engine.Frame();
        public static IEnumerable<string> Draw(string filter = null) => Engine.Draw(filter);
    }

    public static class Time
    {
        public const float fixedDeltaTime = 0.02f;
        /// <summary>
        /// deltaTime is always the fixed 0.02 s step in this stub, whereas Unity's follows the real
        /// frame time.
        /// </summary>
        public static float deltaTime => fixedDeltaTime;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly List<(string folder, Object asset)> assets = new List<(string, Object)>();

        /// <summary>Host: registers an asset as FOLDER/NAME.</summary>
        public static void Add(string folder, Object asset) => assets.Add((folder, asset));

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type) =>
            assets.FirstOrDefault(a => a.folder + "/" + a.asset.name == path && type.IsInstanceOfType(a.asset)).asset;

        public static T[] LoadAll<T>(string folder) where T : Object =>
            assets.Where(a => a.folder == folder).Select(a => a.asset).OfType<T>().ToArray();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Host: sets a legacy input axis.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;

        /// <summary>
        /// An axis never set gives 0 in this stub, unlike Unity, which throws for an axis not
        /// defined in its input settings.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame, as Unity's LoadScene does.</summary>
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };
    }
}
