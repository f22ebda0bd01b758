// Stand-in for Unity's built-in components and assets: physics (Rigidbody, joints, SphereCollider,
// Physics.Raycast), Renderer and Material, Light, ParticleSystem, textures and text assets.
// Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, VelocityChange }

    /// <summary>Moved by each physics step unless kinematic; drag and angular drag damp it.</summary>
    public class Rigidbody : Component
    {
        public float mass = 1f, drag, angularDrag = 0.05f;
        public bool isKinematic;
        public Vector3 velocity, angularVelocity;

        /// <summary>
        /// Velocity changes at once here, by force / mass * Time.deltaTime, while Unity applies
        /// added forces during its next physics step.
        /// </summary>
        public void AddForce(Vector3 force)
        {
            if (!isKinematic) velocity += force / mass * Time.deltaTime;
        }

        /// <summary>
        /// Torque is divided by mass here, while Unity divides it by the body's inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) angularVelocity += mode == ForceMode.VelocityChange ? torque : torque / mass * Time.deltaTime;
        }

        /// <summary>
        /// Step adds no gravity and resolves no collisions, unlike a Unity rigidbody, whose
        /// useGravity is true by default.
        /// </summary>
        internal void Step()
        {
            if (isKinematic) return;
            transform.position += velocity * Time.deltaTime;
            var angle = angularVelocity.magnitude * Time.deltaTime * Mathf.Rad2Deg;
            if (angle > 0) transform.rotation = Quaternion.AngleAxis(angle, angularVelocity) * transform.rotation;
            velocity *= Mathf.Clamp01(1 - drag * Time.deltaTime);
            angularVelocity *= Mathf.Clamp01(1 - angularDrag * Time.deltaTime);
        }
    }

    public struct JointSpring
    {
        public float targetPosition;
    }

    /// <summary>Joints keep their values; they do not pull.</summary>
    public class SpringJoint : Component
    {
        public Vector3 connectedAnchor;
    }

    public class HingeJoint : Component
    {
        public JointSpring spring;
    }

    public class SphereCollider : Component
    {
        public float radius = 0.5f;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>The nearest sphere collider on an active object in the mask's layers that the ray
        /// meets within maxDistance; its centre is its transform's, its radius scaled with it.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            var hit = false;
            foreach (var sphere in Engine.Live.OfType<SphereCollider>().Where(s => s.gameObject.activeInScene && (layerMask & 1 << s.gameObject.layer) != 0))
            {
                var scale = sphere.transform.lossyScale;
                var radius = sphere.radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
                var offset = ray.origin - sphere.transform.position;
                var b = Vector3.Dot(offset, ray.direction);
                var discriminant = b * b - offset.sqrMagnitude + radius * radius;
                if (discriminant < 0) continue;
                var distance = -b - (float)Math.Sqrt(discriminant);
                // A ray that starts inside a sphere hits its far side here, while Unity's Raycast
                // does not detect a collider that contains the ray's origin.
                if (distance < 0) distance = -b + (float)Math.Sqrt(discriminant);
                if (distance < 0 || distance > hitInfo.distance) continue;
                hit = true;
                hitInfo = new RaycastHit { transform = sphere.transform, distance = distance };
            }
            return hit;
        }
    }

    /// <summary>Colours and textures by property name.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        public Material() { }

        public Material(Material source)
        {
            if (source == null) return;
            _colors = new Dictionary<string, Color>(source._colors);
            _textures = new Dictionary<string, Texture>(source._textures);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => _textures.GetValueOrDefault("_MainTex"); set => SetTexture("_MainTex", value); }

        public Color GetColor(string propertyName) => _colors.GetValueOrDefault(propertyName);
        public void SetColor(string propertyName, Color value) => _colors[propertyName] = value;
        public void SetTexture(string propertyName, Texture value) => _textures[propertyName] = value;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        [NonSerialized] private bool _ownMaterial;

        /// <summary>On first access the renderer gets its own copy of its material.</summary>
        public Material material
        {
            get
            {
                if (!_ownMaterial) sharedMaterial = new Material(sharedMaterial);
                _ownMaterial = true;
                return sharedMaterial;
            }
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f, range = 10f;
        public Color color = Color.white;
        public int cullingMask = -1;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startSpeed = 5f, startSize = 1f, startLifetime = 5f, startDelay, emissionRate = 10f;
        /// <summary>
        /// Starts stopped and emits nothing, while a Unity particle system plays on awake by
        /// default.
        /// </summary>
        [NonSerialized] private bool _playing;

        public bool isPlaying => _playing;
        public bool isStopped => !_playing;
        public void Play() => _playing = true;
        public void Stop() => _playing = false;
    }

    public class Texture : Object { }

    public class MovieTexture : Texture
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
