// Stand-in for Unity's maths types (UnityEngine.Vector3, Quaternion, Mathf); the rotations are
// handed to System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 zero => new(0, 0, 0);
        public static Vector3 one => new(1, 1, 1);
        public static Vector3 forward => new(0, 0, 1);
        public static Vector3 back => new(0, 0, -1);
        public static Vector3 left => new(-1, 0, 0);
        public static Vector3 right => new(1, 0, 0);
        public float magnitude => ((N.Vector3)this).Length();

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => ((N.Vector3)this).GetHashCode();
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";

        public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var distance = Distance(current, target);
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }

        public static implicit operator N.Vector3(Vector3 v) => new(v.x, v.y, v.z);
        public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity => N.Quaternion.Identity;

        public static Vector3 operator *(Quaternion rotation, Vector3 point) => N.Vector3.Transform(point, rotation);

        /// <summary> Turns +Z to forward, with +Y up. </summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            var direction = N.Vector3.Normalize(forward);
            // A zero vector normalises to NaN here and gives a NaN rotation, where Unity returns
            // the identity rotation.
            return N.Quaternion.CreateFromYawPitchRoll(MathF.Atan2(direction.X, direction.Z), -MathF.Asin(direction.Y), 0);
        }

        public static implicit operator N.Quaternion(Quaternion q) => new(q.x, q.y, q.z, q.w);
        public static implicit operator Quaternion(N.Quaternion q) => new() { x = q.X, y = q.Y, z = q.Z, w = q.W };
    }

    public static class Mathf
    {
        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
        public static int Max(int a, int b) => Math.Max(a, b);
    }
}
