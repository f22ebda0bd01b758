// Stand-in for the Unity editor and player: the scene's objects, Instantiate and Destroy, the
// message calls and the frame loop, with the editor's assets and layer settings.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The editor's layer settings: Unity's built-in layers, and the user layers that
        /// the host names.</summary>
        public static readonly string[] Layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        /// <summary>The assets that Resources.Load finds, by path.</summary>
        public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        /// <summary>Every component, in the order it was created.</summary>
        internal static readonly List<Component> Live = new List<Component>();
        internal static readonly List<Object> Doomed = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();

        static Engine() => Array.Resize(ref Layers, 32);

        /// <summary>Unloads the scene: every object is destroyed, the assets are dropped and the
        /// clock starts again.</summary>
        public static void Reset()
        {
            foreach (var c in Live) c.destroyed = c.gameObject.destroyed = true;
            Live.Clear();
            Doomed.Clear();
            Assets.Clear();
            Time.time = 0;
            Time.frameCount = 0;
        }

        /// <summary>A new prefab: an asset, not a scene object.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { isAsset = true };

        /// <summary>Runs one frame: Start, FixedUpdate, the physics step, Update, coroutines,
        /// LateUpdate, then the destruction of what was destroyed. It lasts at least
        /// Time.deltaTime of real time.</summary>
        public static void Frame()
        {
            var clock = Stopwatch.StartNew();
            Time.time += Time.deltaTime;
            Time.frameCount++;
            for (var i = 0; i < Live.Count; i++)
            {
                if (Live[i].started || !Runs(Live[i])) continue;
                Live[i].started = true;
                Call(Live[i], "Start");
            }
            Send("FixedUpdate");
            foreach (var body in Live.OfType<Rigidbody>().Where(b => b.gameObject.activeInScene).ToList()) body.Step();
            Send("Update");
            foreach (var b in Live.OfType<MonoBehaviour>().Where(b => b.started && Runs(b)).ToList()) b.RunCoroutines();
            Send("LateUpdate");
            foreach (var o in Doomed.ToList()) Kill(o);
            Doomed.Clear();
            var rest = TimeSpan.FromSeconds(Time.deltaTime) - clock.Elapsed;
            if (rest > TimeSpan.Zero) Thread.Sleep(rest);
        }

        private static void Send(string message)
        {
            for (var i = 0; i < Live.Count; i++)
                if (Live[i].started && Runs(Live[i])) Call(Live[i], message);
        }

        internal static bool Runs(Component c) =>
            c is MonoBehaviour b && b.awakened && b.enabled && !b.destroyed && b.gameObject.activeInScene;

        /// <summary>Calls a message method, private ones included; like Unity, an exception is
        /// reported and the frame goes on.</summary>
        internal static void Call(Component c, string message)
        {
            var type = c.GetType();
            if (!Methods.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                Methods[(type, message)] = method;
            }
            try
            {
                method?.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine($"{type.Name}.{message}: {e.InnerException}");
            }
        }

        /// <summary>Awake, then OnEnable, for a script on an active scene object.</summary>
        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour b) || b.awakened || !b.gameObject.activeInScene) return;
            b.awakened = true;
            Call(b, "Awake");
            if (b.enabled) Call(b, "OnEnable");
        }

        private static void Kill(Object o)
        {
            var components = o is GameObject g ? g.Tree().ToList() : new List<Component> { (Component)o };
            foreach (var c in components.Where(Runs)) Call(c, "OnDisable");
            if (o is GameObject root)
            {
                root.transform.parent?.children.Remove(root.transform);
                foreach (var c in components) c.gameObject.destroyed = true;
            }
            foreach (var c in components)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                Live.Remove(c);
            }
        }

        /// <summary>Clones the original's whole object tree: each component carries the original's
        /// state (a script its public fields), references within the tree point into the clone,
        /// then the clones awake.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(root, map);
            clone.transform.localRotation = rotation ?? root.transform.rotation;
            clone.transform.localPosition = position ?? root.transform.position;
            clone.transform.localScale = root.transform.localScale;
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsNotSerialized && (field.IsPublic || t.Assembly == typeof(Engine).Assembly))
                            field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                    }
                }
            }
            foreach (var c in clone.Tree().ToList()) Awaken(c);
            return map[original];
        }

        private static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name, original.transform.GetType()) { layer = original.layer };
            clone.active = original.activeSelf;
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (var c in original.components.Where(c => !(c is Transform) && !c.destroyed))
                map[c] = clone.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var child in original.transform.children.Where(t => !t.destroyed))
            {
                var copy = CloneTree(child.gameObject, map).transform;
                clone.transform.Adopt(copy);
                copy.localPosition = child.localPosition;
                copy.localRotation = child.localRotation;
                copy.localScale = child.localScale;
            }
            return clone;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var clone)) return clone;
            if (!(value is Array array)) return value;
            var copy = (Array)array.Clone();
            for (var i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
            return copy;
        }
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.Assets.TryGetValue(path, out var asset) ? asset : null;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName) => Array.IndexOf(Engine.Layers, layerName);

        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
    }
}
