// Plain stand-in of the Unity engine (UnityEngine): time, input, screen and camera, logging, application,
// PlayerPrefs in a file, Resources, scene loading, coroutine yields and WWW over HttpClient (it honours
// the http_proxy setting). Only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Time
    {
        internal static bool inFixed;
        internal static float unscaledDelta = 0.02f;
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Outside a fixed step this is a fixed 0.02 seconds times timeScale, whereas Unity gives
        /// the measured length of the last frame, scaled.
        /// </summary>
        public static float deltaTime => inFixed ? fixedDeltaTime : unscaledDelta * timeScale;
        static readonly System.Diagnostics.Stopwatch sinceStartup = System.Diagnostics.Stopwatch.StartNew();
        /// <summary>Wall-clock time since the start, whatever GAME_SPEED and timeScale are.</summary>
        public static float realtimeSinceStartup => (float)sinceStartup.Elapsed.TotalSeconds;
    }

    public static class Input
    {
        struct FrameInput { public Touch[] touches; public KeyCode key; }
        static readonly Queue<FrameInput> script = new Queue<FrameInput>();
        static FrameInput now = new FrameInput { touches = new Touch[0] };
        public static bool multiTouchEnabled { get; set; }
        public static Touch[] touches => now.touches;
        public static int touchCount => now.touches.Length;
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 is answered, and only from scripted touches that are not Ended; Unity
        /// reads the real mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int b) => b == 0 && now.touches.Any(t => t.phase != TouchPhase.Ended);
        public static bool GetKeyDown(KeyCode k) => now.key == k && k != KeyCode.None;
        /// <summary>
        /// Always 0 in this stub; Unity returns the current value of the named input axis.
        /// </summary>
        public static float GetAxis(string axis) => 0;

        internal static void BeginFrame()
        {
            now = script.Count > 0 ? script.Dequeue() : new FrameInput { touches = new Touch[0] };
            if (now.touches.Length == 0) return;
            Touch t = now.touches[0];
            mousePosition = t.position;
            var e = new PointerEventData { position = t.position };
            // Pointer and drag events go to every enabled component that implements the handler,
            // with no hit test; Unity's event system sends them only to the object under the
            // pointer.
            foreach (Component h in Player.Components<Component>().ToList())
            {
                if (h is Behaviour b && !b.enabled) continue;
                try
                {
                    if (t.phase == TouchPhase.Began) { (h as IPointerDownHandler)?.OnPointerDown(e); (h as IBeginDragHandler)?.OnBeginDrag(e); }
                    if (t.phase == TouchPhase.Moved) (h as IDragHandler)?.OnDrag(e);
                    if (t.phase == TouchPhase.Ended) { (h as IEndDragHandler)?.OnEndDrag(e); (h as IPointerUpHandler)?.OnPointerUp(e); }
                }
                catch (Exception ex) { Debug.LogException(ex); }
            }
        }

        /// <summary>One finger from a to b over some frames: Began, Moved (or Stationary), Ended; then the frames run.</summary>
        public static void Gesture(Vector2 a, Vector2 b, int frames)
        {
            for (int i = 0; i <= frames; i++)
            {
                TouchPhase p = i == 0 ? TouchPhase.Began : i == frames ? TouchPhase.Ended : a == b ? TouchPhase.Stationary : TouchPhase.Moved;
                Vector2 at = Vector3.Lerp(a, b, (float)i / (frames - 1));
                script.Enqueue(new FrameInput { touches = new[] { new Touch { position = at, phase = p } } });
            }
            Player.Run((frames + 2) * 0.02f);
        }
        public static void PressKey(KeyCode k) => script.Enqueue(new FrameInput { touches = new Touch[0], key = k });
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1080 by 1920 here; Unity reports the real display size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;

        internal static string Show()
        {
            var sb = new StringBuilder("[screen] " + string.Join(" + ", Player.loadedScenes) + "\n");
            foreach (GameObject root in Player.objects.Where(o => !o.asset && !o.destroyed && o.transform.parent == null && o.activeSelf))
                Describe(root.transform, 1, sb);
            foreach (string l in GUILayout.lines) sb.Append("  [gui] ").Append(l).Append('\n');
            return sb.ToString().TrimEnd();
        }
        /// <summary>One object's place: world position, z rotation and local scale.</summary>
        internal static string Place(GameObject go)
        {
            Vector3 p = go.transform.position, s = go.transform.localScale;
            return FormattableString.Invariant($"[place] {go.name} at ({p.x:0.00}, {p.y:0.00}) rot {go.transform.eulerAngles.z:0.0} scale ({s.x:0.00}, {s.y:0.00})");
        }
        static void Describe(Transform t, int depth, StringBuilder sb)
        {
            GameObject go = t.gameObject;
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.components)
            {
                if (c is Text tx && tx.enabled) sb.Append(" \"").Append(tx.text?.Replace("\n", "\\n")).Append('"');
                if (c is InputField f) sb.Append(" [input: ").Append(f.text).Append(']');
                if (c is Button b) sb.Append(b.interactable && b.enabled ? " [button]" : " [button off]");
                Sprite sprite = (c as Image)?.sprite ?? (c as SpriteRenderer)?.sprite;
                if (sprite != null && !string.IsNullOrEmpty(sprite.name)) sb.Append(" <").Append(sprite.name).Append('>');
                if (c is ParticleSystem ps)
                {
                    var p = new ParticleSystem.Particle[ps.maxParticles];
                    int n = ps.GetParticles(p);
                    if (n > 0) sb.Append(FormattableString.Invariant($" [{n} particles at ({p.Take(n).Average(x => x.position.x):0.00}, {p.Take(n).Average(x => x.position.y):0.00})]"));
                }
            }
            sb.Append('\n');
            foreach (Transform c in t.children) if (c.gameObject.activeSelf) Describe(c, depth + 1, sb);
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Player.Components<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            // Seven world units span the screen width whatever the camera's size, projection or
            // rotation, since only its position is used; Unity projects through the camera's
            // actual settings.
            float ppu = Screen.width / 7f;
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * ppu + Screen.width / 2f, (p.y - c.y) * ppu + Screen.height / 2f, p.z - c.z);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log, "");
        public static void LogError(object message) => Write(message, LogType.Error, "ERROR: ");
        public static void LogException(Exception ex) =>
            Write(ex.GetType().Name + ": " + ex.Message + "\n" + string.Join("\n", (ex.StackTrace ?? "").Split('\n').Take(4)), LogType.Exception, "EXCEPTION: ");
        /// <summary>
        /// Empty in this stub; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0) { }
        static void Write(object message, LogType type, string prefix)
        {
            string text = message?.ToString() ?? "Null";
            Player.Print(prefix + text);
            Application.Raise(text, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceivedThreaded;
        /// <summary>
        /// The stack trace argument is always an empty string here; Unity passes the stack trace it
        /// captured for the message.
        /// </summary>
        internal static void Raise(string text, LogType type) => logMessageReceivedThreaded?.Invoke(text, "", type);
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Always local-network reachable here; Unity reports the device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "cannon-game");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static void Quit() => Player.Quit();
        /// <summary>
        /// Only prints the address; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Player.Print("[open url] " + url);
        /// <summary>
        /// Only prints the file name and writes no image; Unity saves a screenshot to that file.
        /// </summary>
        public static void CaptureScreenshot(string file) => Player.Print("[screenshot] " + file);
        public static void LoadLevelAdditive(string name) => SceneManagement.SceneManager.Queue(name, true, null);
        public static bool UnloadLevel(string name) { Player.AtEndOfFrame(() => Player.Unload(name)); return true; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        static Dictionary<string, string> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) data[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                return data;
            }
        }
        /// <summary>
        /// Each set rewrites the whole file at once; Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        static void Set(string key, string value)
        {
            Data[key] = value;
            File.WriteAllLines(FilePath, data.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static string GetString(string key, string def = "") => Data.TryGetValue(key, out string v) ? v : def;
        public static int GetInt(string key, int def = 0) => Data.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : def;
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public class TextAsset : Object
    {
        public string text;
        public override string ToString() => text;
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            if (Player.Assets.TryGetValue(path, out Object o)) return o;
            foreach (string ext in new[] { ".json", ".txt", ".bytes" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return Player.Assets[path] = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            return null;
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, stopped;
        object wait;
        float until;
        int frame;

        internal bool Ready()
        {
            if (Player.FrameCount <= frame) return false;
            switch (wait)
            {
                case WaitForSeconds _: return Time.time >= until;
                case WWW w: return w.isDone;
                case AsyncOperation op: return op.isDone;
                case Coroutine c: return c.done || c.stopped;
                default: return true;
            }
        }

        internal void Step()
        {
            frame = Player.FrameCount;
            while (!stopped)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { done = true; return; }
                    continue;
                }
                if (top.Current is IEnumerator inner) { stack.Push(inner); continue; }
                wait = top.Current;
                if (wait is WaitForSeconds s) until = Time.time + s.seconds;
                return;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
        /// <summary>
        /// Reads 0.9 until the load is done and then 1; Unity's progress climbs from 0 while the
        /// scene loads.
        /// </summary>
        public float progress => isDone ? 1 : 0.9f;
    }

    public class WWW : IDisposable
    {
        static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();
        readonly Task task;
        public string url { get; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; private set; }
        public bool isDone => task.IsCompleted;
        public string text => Encoding.UTF8.GetString(bytes);
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public void LoadImageIntoTexture(Texture2D t) => t.LoadImage(bytes);
        public void Dispose() { }

        public WWW(string url)
        {
            this.url = url;
            task = Fetch(url);
        }

        static HttpClient Client()
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? "";
            lock (clients)
            {
                if (!clients.TryGetValue(proxy, out HttpClient c))
                    clients[proxy] = c = new HttpClient(new HttpClientHandler { Proxy = proxy == "" ? null : new WebProxy(proxy), UseProxy = proxy != "" }) { Timeout = TimeSpan.FromSeconds(20) };
                return c;
            }
        }

        async Task Fetch(string address)
        {
            try
            {
                if (address.StartsWith("file://")) { bytes = await File.ReadAllBytesAsync(new Uri(address).LocalPath); return; }
                using (HttpResponseMessage r = await Client().GetAsync(address))
                {
                    bytes = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception ex) { error = ex.Message; }
        }
    }

    /// <summary>
    /// Always the loopback address here; Unity gives the device's own address.
    /// </summary>
    public struct NetworkPlayer { public string ipAddress => "127.0.0.1"; }
    public static class Network { public static NetworkPlayer player => new NetworkPlayer(); }

    public class Event { }
    public static class GUI { public static Color color { get; set; } = Color.white; }
    public class GUIStyleState { public Texture2D background; public Color textColor; }
    public class GUIStyle { public int fontSize; public GUIStyleState normal = new GUIStyleState(); }
    public static class GUILayout
    {
        internal static readonly List<string> lines = new List<string>();
        /// <summary>
        /// Records the text for the screen dump in Screen.Show instead of drawing it, and ignores
        /// the options; Unity draws a label during OnGUI.
        /// </summary>
        public static void Label(string text, params object[] options) => lines.Add(text);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly List<(string name, bool additive, AsyncOperation op)> pending = new List<(string, bool, AsyncOperation)>();
        internal static void Queue(string name, bool additive, AsyncOperation op) => pending.Add((name, additive, op));
        public static void LoadScene(string name) => Queue(name, false, null);
        public static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            Queue(name, false, op);
            return op;
        }

        internal static void RunPending()
        {
            while (pending.Count > 0 && (pending[0].op == null || pending[0].op.allowSceneActivation))
            {
                var p = pending[0];
                pending.RemoveAt(0);
                Player.LoadNow(p.name, p.additive);
                if (p.op != null) p.op.isDone = true;
            }
        }
    }
}
