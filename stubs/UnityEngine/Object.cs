// Stand-in for Unity's scene objects: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name;

        public virtual string name { get => _name; set => _name = value; }

        /// <summary>A destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b) =>
            IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        /// <summary>
        /// The clone keeps the original's name here, while Unity appends "(Clone)" to it.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Engine.Clone(original, position, rotation);

        public static void Destroy(Object obj) => Engine.Doomed.Add(obj);

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.Live.OfType<T>().FirstOrDefault(c => ((Component)(Object)c).gameObject.activeInScene);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>Set on a prefab's root: a prefab is an asset, and its scripts never run.</summary>
        internal bool isAsset;
        internal bool active = true;

        public int layer;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        /// <summary>Given typeof(RectTransform), the object gets a RectTransform, as UI objects do.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Any other listed types are ignored here, while Unity's constructor adds a component
            // of each type given.
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool activeInScene => activeInHierarchy && !transform.root.gameObject.isAsset && !destroyed;

        public void SetActive(bool value)
        {
            if (active == value) return;
            var running = Tree().Where(Engine.Runs).ToList();
            active = value;
            foreach (var c in value ? Tree().ToList() : running)
            {
                if (value && !c.awakened) Engine.Awaken(c);
                else if (c is Behaviour b && b.enabled && c.gameObject.activeInScene == value) Engine.Call(c, value ? "OnEnable" : "OnDisable");
            }
        }

        public T AddComponent<T>() where T : Component
        {
            var c = Attach((T)Activator.CreateInstance(typeof(T), true));
            Engine.Awaken(c);
            return c;
        }

        internal T Attach<T>(T c) where T : Component
        {
            c.gameObject = this;
            components.Add(c);
            Engine.Live.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>This object's components and its children's, depth first, active objects only.</summary>
        public T[] GetComponentsInChildren<T>() => Tree().Where(c => c.gameObject.activeInHierarchy).OfType<T>().ToArray();

        /// <summary>Calls the method on every component of this object, as the host does with
        /// OnBecameVisible and OnBecameInvisible.</summary>
        public void SendMessage(string methodName)
        {
            // Nothing is reported when no component has the method, while Unity's default
            // SendMessageOptions.RequireReceiver logs an error.
            foreach (var c in components.ToList()) Engine.Call(c, methodName);
        }

        internal IEnumerable<Component> Tree() =>
            components.Where(c => !c.destroyed).Concat(transform.children.ToList().SelectMany(t => t.gameObject.Tree()));
    }

    public class Component : Object
    {
        internal bool awakened, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                var running = awakened && gameObject.activeInScene;
                _enabled = value;
                if (running) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Coroutines of a disabled behaviour, or of one on an inactive object, stay in this list
        /// and resume once it runs again. Unity keeps running them when only the behaviour is
        /// disabled, and stops them when the object is deactivated.
        /// </summary>
        [NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine };
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines() => coroutines.Clear();

        internal void RunCoroutines()
        {
            foreach (var c in coroutines.ToList())
                if (Time.frameCount > c.frame && Time.time >= c.resumeAt && coroutines.Contains(c)) c.Step();
            coroutines.RemoveAll(c => c.done);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: it resumes in a later frame, once its wait is over.</summary>
    public class Coroutine
    {
        internal IEnumerator routine;
        internal int frame;
        internal float resumeAt;
        internal bool done;

        internal void Step()
        {
            frame = Time.frameCount;
            done = !routine.MoveNext();
            // Only WaitForSeconds delays the resume here, and any other yielded value resumes in
            // the next frame. Unity instead waits for a yielded Coroutine or IEnumerator to
            // finish.
            resumeAt = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
        }
    }

    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>Setting the parent keeps the world pose.</summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                var (p, r, s) = (position, rotation, lossyScale);
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
                localScale = value == null ? s : Divide(s, value.lossyScale);
            }
        }

        /// <summary>Adds a child whose local pose is kept, as a clone's children are.</summary>
        internal void Adopt(Transform child)
        {
            child._parent = this;
            children.Add(child);
        }

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count(c => !c.destroyed);

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);
        public Vector3 InverseTransformPoint(Vector3 point) => Divide(Quaternion.Inverse(rotation) * (point - position), lossyScale);
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public void LookAt(Vector3 target, Vector3 worldUp) => rotation = Quaternion.LookRotation(target - position, worldUp);

        private static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }

    public class RectTransform : Transform { }
}
