// Plain stand-in of the Unity engine (UnityEngine): objects, game objects, components, transforms and
// the script lifecycle (Awake, OnEnable, Start, OnDisable, OnDestroy), deferred Destroy with "fake null",
// and Instantiate copying a hierarchy with its references remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objName;
        public virtual string name { get => objName; set => objName = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives only the name, while Unity's ToString also appends the type in brackets, as in
        /// "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object o) { if (o) Player.DestroyLater(o); }
        public static void Destroy(Object o, float t) { if (o) Player.After(t, () => Destroy(o)); }
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go) go.transform.root.gameObject.scene = Player.DontDestroyScene;
        }

        public static Object Instantiate(Object original) => Player.Clone(original, null, null, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Player.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Player.Clone(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Player.Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Player.Clone(original, parent, position, rotation);
    }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool asset;
        [NonSerialized] internal string scene;
        bool active = true;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            asset = Player.BuildingAssets;
            scene = Player.CurrentScene;
            components.Add(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            components[0].gameObject = this;
            Player.Created(this);
            foreach (Type t in types) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Player.Activate(this);
            else if (was && !activeInHierarchy) Player.Deactivate(this);
        }

        public Component AddComponent(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            if (t == typeof(RectTransform))
            {
                if (transform is RectTransform rt) return rt;
                var r = new RectTransform();
                Transform old = transform;
                r.CopyTransform(old);
                components[0] = r;
                r.gameObject = this;
                foreach (Transform c in r.children) c.parentT = r;
                if (r.parentT != null) r.parentT.children[r.parentT.children.IndexOf(old)] = r;
                return r;
            }
            var comp = (Component)Activator.CreateInstance(t, true);
            comp.gameObject = this;
            components.Add(comp);
            Player.Added(comp);
            return comp;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.Collect<T>(includeInactive);
        public void SendMessage(string method, object arg = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) =>
            Player.Send(this, method, arg, o == SendMessageOptions.RequireReceiver);
        /// <summary>
        /// Compares the tag as a plain string, so any tag is accepted, whereas Unity reports an
        /// error for a tag that is not defined in the project.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public static GameObject Find(string path) => Player.Find(path);
        /// <summary>
        /// A tag that is not defined gives null in this stub, or the first active non-asset object
        /// holding that string, unlike Unity, which throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Player.objects.FirstOrDefault(g => !g.asset && g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject { get => go; internal set => go = value; }
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.Collect<T>(includeInactive);
        public void SendMessage(string method, object arg = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => go.SendMessage(method, arg, o);
    }

    public class Behaviour : Component
    {
        [NonSerialized] bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour mb && go != null && go.activeInHierarchy && mb.awoken)
                    Player.Message(mb, value ? "OnEnable" : "OnDisable");
                if (value && this is Animator a && go != null && go.activeInHierarchy) a.Reset();
            }
        }
        public bool isActiveAndEnabled => on && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public static void print(object message) => Debug.Log(message);
        public Coroutine StartCoroutine(IEnumerator routine) => Player.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string method, object arg = null)
        {
            MethodInfo m = Player.FindMethod(GetType(), method);
            if (m == null) { Debug.LogError("Coroutine '" + method + "' couldn't be started!"); return null; }
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            return Player.StartRoutine(this, (IEnumerator)m.Invoke(this, args), method);
        }
        public void StopCoroutine(string method) => Player.StopRoutines(this, method);
        public void Invoke(string method, float time) => Player.AddInvoke(this, method, time, -1);
        public void InvokeRepeating(string method, float time, float rate) => Player.AddInvoke(this, method, time, rate);
        public void CancelInvoke() => Player.CancelInvokes(this, null);
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void CopyTransform(Transform t)
        {
            localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale;
            parentT = t.parentT; children.AddRange(t.children);
        }

        public Transform parent { get => parentT; set => SetParent(value); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool was = go.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            // An object given a null parent moves into CurrentScene here, whereas in Unity an
            // unparented object stays in the scene it was already in.
            if (p == null) go.scene = Player.CurrentScene;
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool now = go.activeInHierarchy;
            if (!was && now) Player.Activate(go); else if (was && !now) Player.Deactivate(go);
        }
        static float Div(float a, float b) => b == 0 ? a : a / b;

        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        /// <summary>
        /// Unlike Unity, which sets up and right with a full 3D from-to rotation, FromTo only takes
        /// the angle between the two vectors in the xy plane and returns a pure z rotation, so any
        /// z part of the value is ignored; for example setting up to (1, 0, 0) gives Atan2(0, 1) -
        /// Atan2(1, 0) = 0 - 90 degrees, a z rotation of -90 degrees.
        /// </summary>
        public Vector3 up { get => rotation * Vector3.up; set => rotation = FromTo(Vector3.up, value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = FromTo(Vector3.right, value); }
        public Vector3 forward => rotation * Vector3.forward;
        static Quaternion FromTo(Vector3 from, Vector3 to)
        {
            float a = Mathf.Atan2(to.y, to.x) - Mathf.Atan2(from.y, from.x);
            return Quaternion.Euler(0, 0, a * Mathf.Rad2Deg);
        }
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
        }
        public void Rotate(Vector3 e) => Rotate(e, Space.Self);
        public void Rotate(Vector3 e, Space space)
        {
            if (space == Space.Self) localRotation = localRotation * Quaternion.Euler(e);
            else rotation = Quaternion.Euler(e) * rotation;
        }

        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.go.name == part && !c.destroyed);
                if (t == null) return null;
            }
            return t;
        }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        internal IEnumerable<Transform> Walk(bool includeInactive)
        {
            if (!includeInactive && !go.activeSelf) yield break;
            yield return this;
            foreach (Transform c in children.ToList()) foreach (Transform d in c.Walk(includeInactive)) yield return d;
        }
        internal T[] Collect<T>(bool includeInactive) =>
            Walk(includeInactive).SelectMany(t => t.go.components).Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
