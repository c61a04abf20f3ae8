// Plain stand-in of the Unity engine (UnityEngine): the player. It keeps the live objects, runs the frame
// loop (FixedUpdate, Update, coroutines, Invoke, animators, LateUpdate, OnGUI, deferred destroys, scene
// loads) in step with real time (GAME_SPEED runs it faster), loads the scenes that the start registers,
// fills unassigned fields as Unity's deserialisation does, and reads typed commands from standard input.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        public const string DontDestroyScene = "DontDestroyOnLoad";
        public static readonly Dictionary<string, int> Layers = new Dictionary<string, int>
        { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        public static float Speed = float.TryParse(Environment.GetEnvironmentVariable("GAME_SPEED"), NumberStyles.Float, CultureInfo.InvariantCulture, out float s) && s > 0 ? s : 1;
        public static bool BuildingAssets;
        public static bool Quitting { get; private set; }
        public static string CurrentScene { get; private set; }
        internal static readonly List<string> loadedScenes = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Action> endOfFrame = new List<Action>();
        static readonly ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
        static int deferring;
        static readonly List<GameObject> deferred = new List<GameObject>();
        static readonly object outLock = new object();

        internal static IEnumerable<T> Components<T>() => objects.Where(o => !o.asset && !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components).OfType<T>();

        class Timer { public MonoBehaviour owner; public string method; public Action action; public float at, rate; }

        // ---- output ----
        public static void Print(string line) { lock (outLock) Console.WriteLine(line); }

        // ---- registration by the start ----
        /// <summary>Builds prefabs and other assets: objects made inside never run a lifecycle and sit in no scene.</summary>
        public static T Asset<T>(string path, Func<T> build) where T : Object
        {
            bool was = BuildingAssets; BuildingAssets = true; deferring++;
            try
            {
                T a = build();
                if (a is GameObject g) foreach (Transform t in g.transform.Walk(true).ToList()) Fill(t.gameObject);
                Assets[path] = a;
                return a;
            }
            finally { BuildingAssets = was; deferring--; }
        }

        // ---- lifecycle ----
        internal static void Created(GameObject go) { objects.Add(go); if (deferring > 0 && !go.asset) deferred.Add(go); }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            GameObject go = c.gameObject;
            if (go.asset || deferring > 0) return;
            FillFields(c, false, 0);
            if (go.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.destroyed || c.gameObject.destroyed) return;
            if (c is Animator a) a.Reset();
            if (c is ParticleSystem ps && ps.playOnAwake && !ps.isPlaying) ps.Play();
            if (!(c is MonoBehaviour mb)) return;
            if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                Message(mb, "OnEnable");
                if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
            }
        }

        internal static void Activate(GameObject root)
        {
            if (root.asset || deferring > 0) return;
            foreach (Transform t in root.transform.Walk(false).ToList())
            {
                foreach (Component c in t.gameObject.components.ToList())
                {
                    if (!t.gameObject.activeInHierarchy) break;
                    Wake(c);
                }
            }
        }

        internal static void Deactivate(GameObject root)
        {
            if (root.asset) return;
            foreach (Transform t in root.transform.children.SelectMany(c => c.Walk(false)).Prepend(root.transform).ToList())
            {
                foreach (Component c in t.gameObject.components)
                    if (c is MonoBehaviour mb && mb.awoken && mb.enabled) Message(mb, "OnDisable");
                routines.RemoveAll(r => r.owner.gameObject == t.gameObject);
            }
        }

        internal static void DestroyLater(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is Component c && !(o is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.awoken)
                    {
                        if (mb.enabled && c.gameObject.activeInHierarchy) Message(mb, "OnDisable");
                        Message(mb, "OnDestroy");
                    }
                    behaviours.Remove(mb); pendingStart.Remove(mb); routines.RemoveAll(r => r.owner == mb);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject go = o as GameObject ?? ((Transform)o).gameObject;
            if (go.activeInHierarchy) Deactivate(go);
            foreach (Transform t in go.transform.Walk(true).ToList())
            {
                foreach (Component comp in t.gameObject.components.ToList())
                {
                    if (comp is MonoBehaviour mb)
                    {
                        if (mb.awoken) Message(mb, "OnDestroy");
                        behaviours.Remove(mb); pendingStart.Remove(mb);
                        routines.RemoveAll(r => r.owner == mb);
                    }
                    comp.destroyed = true;
                }
                t.gameObject.destroyed = true;
                objects.Remove(t.gameObject);
            }
            go.transform.parentT?.children.Remove(go.transform);
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        public static MethodInfo FindMethod(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
            for (Type b = t; b != null && m == null; b = b.BaseType)
                m = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(t, name)] = m;
        }

        /// <summary>Calls a script method by name, as Unity does for its messages; an IEnumerator result runs as a coroutine (not for Invoke).</summary>
        public static bool Message(MonoBehaviour mb, string name, object arg = null, bool routine = true)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && routine) StartRoutine(mb, e, null);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
            return true;
        }

        internal static void Send(GameObject go, string name, object arg, bool require)
        {
            bool any = false;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (mb.enabled || name != "Update") any |= Message(mb, name, arg);
            if (!any && require) Debug.LogError("SendMessage " + name + " has no receiver! (" + go.name + ")");
        }

        static void Each(string name, Func<MonoBehaviour, bool> when = null, object arg = null)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (!mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy && (when == null || when(mb)))
                    Message(mb, name, arg);
        }
        public static void Broadcast(string name, object arg) =>
            Each(name, null, arg);

        // ---- coroutines and timers ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string method)
        {
            if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, method = method };
            c.stack.Push(e);
            routines.Add(c);
            c.Step();
            return c;
        }
        internal static void StopRoutines(MonoBehaviour owner, string method)
        {
            foreach (Coroutine c in routines.Where(r => r.owner == owner && (method == null || r.method == method))) c.stopped = true;
        }
        internal static void AddInvoke(MonoBehaviour owner, string method, float t, float rate) =>
            timers.Add(new Timer { owner = owner, method = method, at = Time.time + t, rate = rate });
        internal static void CancelInvokes(MonoBehaviour owner, string method) =>
            timers.RemoveAll(x => x.owner == owner && x.method != null && (method == null || x.method == method));
        /// <summary>Runs an action after a time in game time (scaled).</summary>
        public static void After(float t, Action a) => timers.Add(new Timer { action = a, at = Time.time + t, rate = -1 });
        /// <summary>Runs an action at the end of the current frame.</summary>
        public static void AtEndOfFrame(Action a) => endOfFrame.Add(a);

        // ---- scenes ----
        internal static void LoadNow(string name, bool additive)
        {
            if (!Scenes.TryGetValue(name, out Action setup)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: not registered"); return; }
            if (!additive)
            {
                foreach (GameObject go in objects.Where(o => !o.asset && o.transform.parent == null && o.scene != DontDestroyScene).ToList()) DestroyNow(go);
                loadedScenes.Clear();
            }
            loadedScenes.Add(name);
            string was = CurrentScene;
            CurrentScene = name;
            deferring++;
            List<GameObject> made;
            try { setup(); }
            catch (Exception ex) { Debug.LogException(ex); }
            finally
            {
                deferring--;
                made = deferred.ToList(); deferred.Clear();
                if (additive) CurrentScene = was;
            }
            foreach (GameObject go in made.Where(g => !g.destroyed)) Fill(go);
            foreach (GameObject go in made.Where(g => !g.destroyed && g.transform.parent == null)) if (go.activeInHierarchy) Activate(go);
            Print("[scene] " + name + (additive ? " (additive)" : ""));
        }

        internal static void Unload(string name)
        {
            foreach (GameObject go in objects.Where(o => !o.asset && o.transform.parent == null && o.scene == name).ToList()) DestroyNow(go);
            loadedScenes.Remove(name);
        }

        /// <summary>Loads a scene at once, as the start and the tests do before the first frame.</summary>
        public static void Load(string name) => LoadNow(name, false);

        // ---- Unity's deserialisation: strings "", arrays and lists empty, blank placeholders for engine objects ----
        static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>
        { { typeof(Collider2D), typeof(BoxCollider2D) }, { typeof(Graphic), typeof(Image) }, { typeof(Renderer), typeof(SpriteRenderer) }, { typeof(Selectable), typeof(Button) } };

        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (Type b = t; b != null && b != typeof(MonoBehaviour) && b != typeof(Object); b = b.BaseType)
                foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
                        yield return f;
        }
        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.Assembly == typeof(Object).Assembly || t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsInterface;
        }

        static void Fill(GameObject go)
        {
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour) FillFields(c, true, 0);
        }

        static object FillFields(object o, bool placeholders, int depth)
        {
            foreach (FieldInfo f in SerializedFields(o.GetType()))
            {
                Type ft = f.FieldType;
                if (f.GetValue(o) != null) continue;
                object v = null;
                if (ft == typeof(string)) v = "";
                else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                else if (placeholders && typeof(Object).IsAssignableFrom(ft) && ft.Assembly == typeof(Object).Assembly && o is Component owner)
                    v = Placeholder(ft, f.Name, owner);
                else if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && depth < 3 && ft.GetConstructor(Type.EmptyTypes) != null)
                    v = FillFields(Activator.CreateInstance(ft), placeholders, depth + 1);
                if (v != null) f.SetValue(o, v);
            }
            return o;
        }

        /// <summary>
        /// Unity leaves an unassigned engine reference null, but here an engine asset type gets a
        /// bare instance named after the field, and a component or GameObject type gets a new child
        /// object of the owner named after the field. Abstract types and the plain Component,
        /// Behaviour and MonoBehaviour types still give null, and a GameObject placeholder starts
        /// inactive.
        /// </summary>
        static Object Placeholder(Type t, string name, Component owner)
        {
            if (concrete.TryGetValue(t, out Type ct)) t = ct;
            if (t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
            if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
            {
                var a = (Object)Activator.CreateInstance(t, true);
                a.name = name;
                return a;
            }
            bool wasAsset = BuildingAssets;
            BuildingAssets = owner.gameObject.asset;
            var go = new GameObject(name);
            BuildingAssets = wasAsset;
            go.transform.SetParent(owner.transform, false);
            if (t == typeof(GameObject)) { go.SetActive(false); return go; }
            if (t == typeof(Transform)) return go.transform;
            return go.AddComponent(t);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, Vector3? pos, Quaternion? rot)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            int outer = deferring++, mark = deferred.Count;
            bool wasAsset = BuildingAssets; BuildingAssets = false;
            GameObject copy;
            try
            {
                copy = CopyTree(src, map);
                copy.name = src.name + "(Clone)";
                foreach (var pair in map.ToList()) CopyFields(pair.Key, pair.Value, map);
                if (parent != null) copy.transform.SetParent(parent, false);
                if (pos.HasValue) copy.transform.position = pos.Value;
                if (rot.HasValue) copy.transform.rotation = rot.Value;
            }
            finally { deferring--; BuildingAssets = wasAsset; if (outer == 0) deferred.RemoveRange(mark, deferred.Count - mark); }
            if (copy.activeInHierarchy) Activate(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            if (src.transform is RectTransform) go.AddComponent<RectTransform>();
            map[src] = go; map[src.transform] = go.transform;
            foreach (Component c in src.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                if (n is MonoBehaviour mb) behaviours.Add(mb);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            if (!src.activeSelf) go.SetActive(false);
            return go;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            if (from is GameObject) return;
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            IEnumerable<FieldInfo> fields = from.GetType().Assembly == typeof(Object).Assembly
                ? AllFields(from.GetType()) : SerializedFields(from.GetType());
            foreach (FieldInfo f in fields) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }
        static IEnumerable<FieldInfo> AllFields(Type t)
        {
            for (Type b = t; b != typeof(Object); b = b.BaseType)
                foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly) yield return f;
        }
        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                // The clone gets a fresh event with no listeners, unlike Unity, which carries an
                // event's persistent listeners over to the clone, so the clone's event fires
                // nothing until listeners are added to it.
                case Events.UnityEventBase e: return Activator.CreateInstance(e.GetType());
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case Array a:
                    Array na = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object x in l) nl.Add(CopyValue(x, map));
                    return nl;
                // Any other value is returned as it is, so an instance of a serializable class
                // held in a field is shared by original and clone, whereas Unity's Instantiate
                // gives the clone its own copy; a change made through the clone also shows in the
                // original.
                default: return v;
            }
        }

        // ---- finding ----
        internal static GameObject Find(string path, int nth = 1)
        {
            string[] parts = path.TrimStart('/').Split('/');
            var live = objects.Where(o => !o.asset && !o.destroyed && o.activeInHierarchy && o.name == parts[parts.Length - 1]);
            foreach (GameObject go in live)
            {
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i > 0 && t.parent != null && t.parent.name == parts[i - 1]) { t = t.parent; i--; }
                if (i == 0 && (!path.StartsWith("/") || t.parent == null) && --nth == 0) return go;
            }
            return null;
        }

        // ---- the frame ----
        public static int FrameCount { get; private set; }
        /// <summary>
        /// Each frame advances game time by exactly this step times Time.timeScale, however long it
        /// really took, unlike Unity, where the frame time follows the measured frame length; Run
        /// only sleeps so that this step stays near real time divided by Speed.
        /// </summary>
        const float FrameTime = 0.02f;
        static float fixedAccum;

        public static void Frame()
        {
            FrameCount++;
            Time.unscaledDelta = FrameTime;
            Input.BeginFrame();
            RunStarts();
            fixedAccum += FrameTime * Time.timeScale;
            while (fixedAccum >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time.inFixed = true;
                Each("FixedUpdate");
                Time.inFixed = false;
            }
            Time.time += FrameTime * Time.timeScale;
            RunStarts();
            Each("Update");
            foreach (Coroutine c in routines.ToList()) if (!c.done && !c.stopped && c.Ready()) c.Step();
            routines.RemoveAll(c => c.done || c.stopped);
            foreach (Timer t in timers.Where(x => x.at <= Time.time).OrderBy(x => x.at).ToList())
            {
                if (!timers.Contains(t)) continue;
                if (t.rate > 0) t.at += t.rate; else timers.Remove(t);
                if (t.action != null) { try { t.action(); } catch (Exception ex) { Debug.LogException(ex); } }
                else if (t.owner.destroyed) timers.Remove(t);
                else Message(t.owner, t.method, null, false);
            }
            foreach (Animator a in Components<Animator>().ToList()) a.Tick(FrameTime * Time.timeScale);
            foreach (ParticleSystem p in Components<ParticleSystem>().ToList()) p.Tick(FrameTime * Time.timeScale);
            Each("LateUpdate");
            GUILayout.lines.Clear();
            Each("OnGUI");
            foreach (Action a in endOfFrame.ToList()) { endOfFrame.Remove(a); try { a(); } catch (Exception ex) { Debug.LogException(ex); } }
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            SceneManager.RunPending();
            if (Quitting) Each("OnApplicationQuit", mb => true);
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                MonoBehaviour[] now = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in now)
                {
                    if (mb.destroyed || mb.started) continue;
                    if (!mb.enabled || !mb.gameObject.activeInHierarchy) { pendingStart.Add(mb); continue; }
                    mb.started = true;
                    Message(mb, "Start");
                }
                if (pendingStart.All(m => !m.enabled || !m.gameObject.activeInHierarchy)) break;
            }
        }

        public static void Quit() => Quitting = true;

        /// <summary>Runs frames for a time in game time, keeping pace with real time divided by Speed.</summary>
        public static void Run(float seconds)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !Quitting; i++)
            {
                Frame();
                double due = (i + 1) * FrameTime / Speed * 1000 - clock.Elapsed.TotalMilliseconds;
                if (due > 0) Thread.Sleep((int)due);
            }
        }

        // ---- typed commands ----
        /// <summary>Plays: frames go on while commands are read from standard input, until Quit, `quit` or the end of input.</summary>
        public static void Play()
        {
            bool ended = false;
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) commands.Enqueue(line);
                ended = true;
            }) { IsBackground = true };
            reader.Start();
            while (!Quitting)
            {
                if (commands.TryDequeue(out string cmd)) Command(cmd);
                else if (ended) break;
                else Run(FrameTime);
            }
            Print("[quit]");
            Environment.Exit(0);
        }

        /// <summary>The active object of that name or path; "NAME#n" the n-th of them.</summary>
        static GameObject Named(string target)
        {
            int hash = target.LastIndexOf('#');
            return hash > 0 && int.TryParse(target.Substring(hash + 1), out int n) ? Find(target.Substring(0, hash), n) : Find(target);
        }

        static readonly char[] space = { ' ' };
        public static void Command(string line)
        {
            string[] a = line.Trim().Split(space, 3, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) { Run(FrameTime); return; }
            Print("> " + line.Trim());
            RunStarts(); // as in a frame, Start runs before input reaches a newly loaded scene
            float F(int i) => float.Parse(line.Trim().Split(space, StringSplitOptions.RemoveEmptyEntries)[i], CultureInfo.InvariantCulture);
            switch (a[0])
            {
                case "click":
                    Button btn = Named(line.Trim().Substring(6).Trim())?.GetComponent<Button>();
                    if (btn == null) Print("no active button " + line.Trim().Substring(6));
                    else if (!btn.interactable || !btn.enabled) Print("button not interactable");
                    else btn.onClick.Invoke();
                    Run(FrameTime);
                    break;
                case "type":
                    InputField field = a.Length > 1 ? Find(a[1])?.GetComponent<InputField>() : null;
                    if (field == null) { Print("no active input field " + (a.Length > 1 ? a[1] : "")); break; }
                    string text = a.Length > 2 ? a[2] : "";
                    field.text = text;
                    field.onEndEdit.Invoke(text);
                    Run(FrameTime);
                    break;
                case "touch": Input.Gesture(new Vector2(F(1), F(2)), new Vector2(F(1), F(2)), 6); break;
                case "drag": Input.Gesture(new Vector2(F(1), F(2)), new Vector2(F(3), F(4)), 15); break;
                case "key":
                    if (Enum.TryParse(a[1], true, out KeyCode k)) Input.PressKey(k);
                    Run(FrameTime);
                    break;
                case "pause":
                    Broadcast("OnApplicationPause", true);
                    Thread.Sleep((int)(F(1) * 1000));
                    Broadcast("OnApplicationPause", false);
                    Run(FrameTime);
                    break;
                case "wait": Run(F(1)); break;
                case "show":
                    if (a.Length == 1) Print(Screen.Show() + "\n[/screen]");
                    else Print(Named(line.Trim().Substring(5).Trim()) is GameObject g ? Screen.Place(g) : "no active object " + line.Trim().Substring(5).Trim());
                    break;
                case "quit": Quit(); break;
                default: Print("unknown command: " + a[0]); break;
            }
        }
    }
}
