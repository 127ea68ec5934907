// Stand-in for the Unity engine's player loop and scene (not Unity API): keeps the scene's objects,
// runs frames in Unity's order, copies objects for Instantiate, destroys them at the end of the
// frame and loads scenes. The public members of Host are the few host-side entry points that let a
// host (the example, the tests) do the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Host
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int? sceneToLoad;

        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool HasQuit { get; internal set; }

        internal static IEnumerable<GameObject> SceneObjects => scene;

        internal static void Register(GameObject g) => scene.Add(g);

        /// <summary>Empties the scene and makes scene 0 active, as a fresh start of the player.
        /// PlayerPrefs not saved are dropped, so the next read comes from the prefs file.</summary>
        public static void Reset()
        {
            Unload();
            pendingDestroy.Clear();
            sceneToLoad = null;
            SceneManager.SetActive(0);
            Time.timeScale = 1;
            Input.Clear();
            OpenedUrls.Clear();
            HasQuit = false;
            // The platform is always LinuxPlayer after Reset, whatever machine runs it, unlike
            // Unity, where Application.platform reports the real player.
            Application.platform = RuntimePlatform.LinuxPlayer;
            PlayerPrefs.Drop();
        }

        /// <summary>Makes an object (with its children) a prefab asset: never updated or found,
        /// kept across scene loads, copied live by Instantiate.</summary>
        public static GameObject MarkPrefab(GameObject g)
        {
            foreach (GameObject o in Subtree(g)) { o.isPrefab = true; scene.Remove(o); }
            pendingAwake.RemoveAll(b => b.gameObject.isPrefab);
            return g;
        }

        /// <summary>Sends OnApplicationPause(paused) to every behaviour, as the OS pausing the app.</summary>
        public static void SendApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);

        /// <summary>Runs the given number of frames of dt seconds each.</summary>
        public static void Run(int frames, float dt = 1f / 60)
        {
            for (int i = 0; i < frames; i++) Step(dt);
        }

        /// <summary>Runs one frame of dt seconds (before Time.timeScale).</summary>
        public static void Step(float dt = 1f / 60)
        {
            Time.deltaTime = dt * Time.timeScale;
            Input.NextFrame();

            List<MonoBehaviour> waking = pendingAwake.ToList();
            pendingAwake.Clear();
            Wake(waking.Where(b => !b.destroyed && b.gameObject.activeInHierarchy));

            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && b.awoken && Live(b)) { b.started = true; Call(b, "Start", null); }

            foreach (GameObject g in SceneObjects.Where(o => o.activeInHierarchy).ToList())
                foreach (Component c in g.Components.ToList())
                {
                    // Rigidbody2D moves once per frame by the scaled deltaTime, and FixedUpdate is
                    // never sent, unlike Unity, which steps physics and FixedUpdate on a fixed
                    // timestep.
                    if (c is Rigidbody2D rb) rb.Step(Time.deltaTime);
                    // Audio time grows by unscaled dt times the pitch's size with no stop or wrap
                    // at the clip's length, unlike Unity, where a non-looping source stops when
                    // its clip ends.
                    if (c is AudioSource a && a.isPlaying) a.time += dt * Math.Abs(a.pitch);
                }

            List<MonoBehaviour> updating = Behaviours().Where(b => b.started).ToList();
            foreach (MonoBehaviour b in updating) if (Live(b)) Call(b, "Update", null);

            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.finished = true; continue; }
                // Only an unfinished WWW holds a coroutine back; any other yielded value, such as
                // a WaitForSeconds, resumes it on the next frame, unlike Unity, which waits out
                // the delay.
                if (co.routine.Current is WWW w && !w.isDone) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.finished);

            foreach (MonoBehaviour b in updating) if (Live(b)) Call(b, "LateUpdate", null);

            foreach (Object o in pendingDestroy.ToList()) DestroyNow(o);
            pendingDestroy.Clear();

            if (sceneToLoad is int index)
            {
                sceneToLoad = null;
                Unload();
                SceneManager.SetActive(index);
                SceneManager.RaiseLoaded();
            }
        }

        static void Unload()
        {
            foreach (GameObject g in scene) MarkDestroyed(g);
            scene.Clear(); pendingAwake.Clear(); coroutines.Clear();
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            SceneObjects.SelectMany(g => g.Components.OfType<MonoBehaviour>()).ToList();
        static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        internal static List<MonoBehaviour> LiveBehaviours(GameObject root) =>
            Subtree(root).Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<MonoBehaviour>()).ToList();

        internal static void Wake(IEnumerable<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                if (b.gameObject.isPrefab || !b.gameObject.activeInHierarchy) continue;
                if (!b.awoken) { b.awoken = true; Call(b, "Awake", null); }
                if (b.enabled) Call(b, "OnEnable", null);
            }
        }

        internal static void QueueAwake(MonoBehaviour b) => pendingAwake.Add(b);

        internal static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour b in Behaviours()) if (Live(b)) Call(b, message, arg);
        }

        /// <summary>Calls a message method of a behaviour by name, public or not, with or without
        /// its one argument; a behaviour without it is skipped.</summary>
        internal static object Call(MonoBehaviour b, string name, object arg)
        {
            Type t = b.GetType();
            if (!methods.TryGetValue((t, name), out MethodInfo m))
            {
                for (Type k = t; k != null && m == null; k = k.BaseType)
                    m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                        .OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                methods[(t, name)] = m;
            }
            if (m == null) return null;
            try
            {
                return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a script's exception is logged and the frame goes on.
                Console.Error.WriteLine(e.InnerException);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            Advance(co);
            if (!co.finished) coroutines.Add(co);
            return co;
        }
        static void Advance(Coroutine co)
        {
            if (!co.routine.MoveNext()) co.finished = true;
        }

        internal static void QueueDestroy(Object o) { if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o); }

        /// <summary>
        /// Neither this nor Unload sends OnDisable or OnDestroy to the behaviours it destroys,
        /// unlike Unity, which sends both.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                g.transform.parent?.children.Remove(g.transform);
                foreach (GameObject s in Subtree(g))
                {
                    MarkDestroyed(s);
                    scene.Remove(s);
                }
            }
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.Detach(c);
            }
            else o.destroyed = true;
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.Components) c.destroyed = true;
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            var all = new List<GameObject> { root };
            for (int i = 0; i < all.Count; i++)
                foreach (Transform t in all[i].transform.children) all.Add(t.gameObject);
            return all;
        }

        /// <summary>Instantiate: copies the object with its children and components, pointing
        /// references inside the copied hierarchy at the copies, then wakes the copy at once.</summary>
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject
                ?? throw new ArgumentException("Only GameObjects and components can be instantiated here.");
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, position.HasValue);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform)) CopyFields((Component)pair.Key, c, map);
            Wake(LiveBehaviours(copy));
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            {
                tag = source.tag,
                layer = source.layer,
            };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.Components)
                if (!(c is Transform))
                {
                    Component n = (Component)Activator.CreateInstance(c.GetType());
                    copy.Attach(n);
                    map[c] = n;
                }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        // Engine components copy all their state; scripts copy what Unity serializes (public and
        // [SerializeField] fields), the rest keeps its initial value.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool builtIn = from.GetType().Assembly == typeof(Host).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t == typeof(MonoBehaviour)) continue;
                    bool serialized = f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute)) : f.IsDefined(typeof(SerializeField));
                    if (!builtIn && !serialized && t != typeof(Behaviour)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(CopyValue(arr.GetValue(i), map), i);
                    return arr;
                // A generic dictionary field is copied entry by entry, unlike Unity, which does
                // not serialize dictionaries, so there a copy made by Instantiate keeps the
                // field's initial value.
                case IDictionary dict when value.GetType().IsGenericType:
                    var table = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry e in dict) table.Add(e.Key, CopyValue(e.Value, map));
                    return table;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(CopyValue(item, map));
                    return copy;
                // Any other reference, such as an instance of a plain Serializable class, is
                // shared by original and copy, unlike Unity, which gives the copy its own
                // instance.
                default:
                    return value;
            }
        }
    }
}

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
