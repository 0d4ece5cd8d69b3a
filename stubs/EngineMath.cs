// Stand-in for the Unity engine's math types: vectors, rotations, colours and random numbers, as
// far as the game uses them.
using System;

namespace UnityEngine {
    public struct Vector3 {
        public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);

        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d) {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator *(float d, Vector3 a) {
            return a * d;
        }

        public static Vector3 operator /(Vector3 a, float d) {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }
    }

    public struct Quaternion {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        /// <summary>
        /// Degrees; z is applied first, then x, then y.
        /// </summary>
        public static Quaternion Euler(Vector3 euler) {
            return Turn(euler.y, 0f, 1f, 0f) * Turn(euler.x, 1f, 0f, 0f) * Turn(euler.z, 0f, 0f, 1f);
        }

        public static Quaternion Inverse(Quaternion q) {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v) {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = 2f * Cross(u, v);
            return v + q.w * t + Cross(u, t);
        }

        /// <summary>
        /// Read back from the rotation matrix, each angle in [0, 360).
        /// </summary>
        public Vector3 eulerAngles {
            get {
                double m12 = 2.0 * (y * z - w * x);
                double m02 = 2.0 * (x * z + w * y);
                double m22 = 1.0 - 2.0 * (x * x + y * y);
                double m10 = 2.0 * (x * y + w * z);
                double m11 = 1.0 - 2.0 * (x * x + z * z);
                return new Vector3(Degrees(Math.Asin(Math.Clamp(-m12, -1.0, 1.0))), Degrees(Math.Atan2(m02, m22)), Degrees(Math.Atan2(m10, m11)));
            }
        }

        private static Quaternion Turn(float degrees, float x, float y, float z) {
            double half = degrees * Math.PI / 360.0;
            float sin = (float)Math.Sin(half);
            return new Quaternion(x * sin, y * sin, z * sin, (float)Math.Cos(half));
        }

        private static float Degrees(double radians) {
            double degrees = radians * 180.0 / Math.PI % 360.0;
            float angle = (float)(degrees < 0.0 ? degrees + 360.0 : degrees);
            return angle >= 360f ? 0f : angle;
        }

        private static Vector3 Cross(Vector3 a, Vector3 b) {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }
    }

    public struct Color : IEquatable<Color> {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>
        /// Exact here, whereas Unity's Color == compares through Vector4 and so treats colours
        /// within a tiny distance as equal.
        /// </summary>
        public static bool operator ==(Color lhs, Color rhs) {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(Color lhs, Color rhs) {
            return !lhs.Equals(rhs);
        }

        public bool Equals(Color other) {
            return r == other.r && g == other.g && b == other.b && a == other.a;
        }

        public override bool Equals(object other) {
            return other is Color color && Equals(color);
        }

        public override int GetHashCode() {
            return HashCode.Combine(r, g, b, a);
        }
    }

    public static class Mathf {
        public const float PI = (float)Math.PI;

        public static float Abs(float f) {
            return Math.Abs(f);
        }

        public static float Sin(float f) {
            return (float)Math.Sin(f);
        }

        public static int RoundToInt(float f) {
            return (int)Math.Round(f);
        }

        public static int CeilToInt(float f) {
            return (int)Math.Ceiling(f);
        }

        public static int FloorToInt(float f) {
            return (int)Math.Floor(f);
        }
    }

    public static class Random {
        private static System.Random generator = new System.Random();

        /// <summary>
        /// In [0, 1].
        /// </summary>
        public static float value {
            get { return (float)generator.NextDouble(); }
        }

        /// <summary>
        /// max is left out.
        /// </summary>
        public static int Range(int min, int max) {
            return generator.Next(min, max);
        }

        /// <summary>
        /// A seed gives the sequence of .NET's System.Random, not the numbers Unity gives for the
        /// same seed.
        /// </summary>
        public static void InitState(int seed) {
            generator = new System.Random(seed);
        }
    }
}
