// Stand-in for the Leap Motion device API: the hands that the device sees in its current frame, set
// by the host. Millimetres, right-handed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Leap
{
    public struct Vector
    {
        public float x, y, z;
        public Vector(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public static class UnityVectorExtension
    {
        /// <summary>Unity's axes: z negated.</summary>
        public static Vector3 ToUnity(this Vector v) => new Vector3(v.x, v.y, -v.z);

        /// <summary>Unity's axes, in metres.</summary>
        public static Vector3 ToUnityScaled(this Vector v) => v.ToUnity() * 0.001f;
    }

    public class Bone
    {
        public enum BoneType { TYPE_METACARPAL, TYPE_PROXIMAL, TYPE_INTERMEDIATE, TYPE_DISTAL }

        public Vector Center, Direction;
    }

    public class Finger
    {
        public enum FingerType { TYPE_THUMB, TYPE_INDEX, TYPE_MIDDLE, TYPE_RING, TYPE_PINKY }

        public FingerType Type;
        public bool IsExtended;
        public Vector TipPosition, TipVelocity;
        /// <summary>By BoneType.</summary>
        public Bone[] Bones = new Bone[4];
    }

    /// <summary>A hand's fingers, thumb to pinky.</summary>
    public class FingerList : List<Finger>
    {
        public FingerList Extended()
        {
            var extended = new FingerList();
            extended.AddRange(this.Where(f => f.IsExtended));
            return extended;
        }
    }

    public class Hand
    {
        public int Id;
        public bool IsLeft;
        public Vector PalmPosition, PalmVelocity, PalmNormal, Direction;
        public FingerList Fingers = new FingerList();
    }

    /// <summary>What the device sees now.</summary>
    public class Frame
    {
        public static Frame Current = new Frame();

        public readonly List<Hand> Hands = new List<Hand>();
    }
}
