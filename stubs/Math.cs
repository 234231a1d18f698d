// Stand-in for Unity's math types (UnityEngine: Vector3, Quaternion, Mathf, Color, Ray, RaycastHit).
// Quaternion math hands on to System.Numerics.
using System;
using Num = System.Numerics;

namespace UnityEngine {
    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float magnitude => (float)Math.Sqrt((double)x * x + (double)y * y + (double)z * z);
        /// <summary>
        /// Only an exact zero length gives zero here. Unity returns zero for any length below 1e-5,
        /// so very short vectors are scaled up here where Unity gives zero.
        /// </summary>
        public Vector3 normalized => magnitude > 0 ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static Vector3 Cross(Vector3 a, Vector3 b) {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        // Unsigned angle in degrees, 0 when either vector has no length.
        public static float Angle(Vector3 from, Vector3 to) {
            float lengths = from.magnitude * to.magnitude;
            if (lengths == 0) return 0;
            return (float)(Math.Acos(Math.Clamp(Dot(from, to) / lengths, -1f, 1f)) * 180 / Math.PI);
        }

        internal Num.Vector3 ToNum() => new Num.Vector3(x, y, z);
        internal static Vector3 From(Num.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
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

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // Unity's order: z first, then x, then y; System.Numerics' yaw-pitch-roll is the same order.
        public static Quaternion Euler(float x, float y, float z) {
            const double rad = Math.PI / 180;
            return From(Num.Quaternion.CreateFromYawPitchRoll((float)(y * rad), (float)(x * rad), (float)(z * rad)));
        }

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.ToNum() * b.ToNum());
        public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.From(Num.Vector3.Transform(v.ToNum(), q.ToNum()));

        public static Quaternion Inverse(Quaternion q) => From(Num.Quaternion.Inverse(q.ToNum()));

        public static float Angle(Quaternion a, Quaternion b) {
            // Nearly equal rotations give a small nonzero angle here. Unity returns 0 once the dot
            // product exceeds 1 − 1e-6.
            double dot = Math.Min(Math.Abs((double)Num.Quaternion.Dot(a.ToNum(), b.ToNum())), 1);
            return (float)(2 * Math.Acos(dot) * 180 / Math.PI);
        }

        // Turns from toward to by at most maxDegreesDelta.
        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta) {
            float angle = Angle(from, to);
            if (angle == 0 || angle <= maxDegreesDelta) return to;
            return From(Num.Quaternion.Slerp(from.ToNum(), to.ToNum(), maxDegreesDelta / angle));
        }

        // Angles in degrees, each in 0..360, read back in the order Euler builds them.
        public Vector3 eulerAngles {
            get {
                double m12 = 2 * ((double)y * z - (double)w * x);
                double pitch = Math.Asin(Math.Clamp(-m12, -1, 1));
                double yaw, roll;
                if (Math.Abs(m12) < 0.999999) {
                    yaw = Math.Atan2(2 * ((double)x * z + (double)w * y), 1 - 2 * ((double)x * x + (double)y * y));
                    roll = Math.Atan2(2 * ((double)x * y + (double)w * z), 1 - 2 * ((double)x * x + (double)z * z));
                } else {
                    yaw = Math.Atan2(-2 * ((double)x * z - (double)w * y), 1 - 2 * ((double)y * y + (double)z * z));
                    roll = 0;
                }
                return new Vector3(Positive(pitch), Positive(yaw), Positive(roll));
            }
            set { this = Euler(value); }
        }

        // Radians to degrees in 0..360; float noise around the seam reads as 0.
        private static float Positive(double radians) {
            double degrees = Math.Round(radians * 180 / Math.PI, 4) % 360;
            return (float)(degrees < 0 ? degrees + 360 : degrees);
        }

        internal Num.Quaternion ToNum() => new Num.Quaternion(x, y, z, w);
        internal static Quaternion From(Num.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
    }

    public static class Mathf {
        public const float Rad2Deg = (float)(180 / Math.PI);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Abs(float f) => Math.Abs(f);
        // Halves go to the even number, as in Unity.
        public static float Round(float f) => (float)Math.Round(f, MidpointRounding.ToEven);
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);

        // Shortest signed difference from current to target, in -180..180.
        public static float DeltaAngle(float current, float target) {
            // A difference of exactly −180 (or −540, and so on) stays −180 here, where Unity's
            // DeltaAngle gives 180. Other inputs land on the same value.
            float delta = (target - current) % 360;
            if (delta > 180) delta -= 360;
            else if (delta < -180) delta += 360;
            return delta;
        }
    }

    public struct Color {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black => new Color(0, 0, 0, 1);

        public static Color Lerp(Color a, Color b, float t) {
            t = Mathf.Clamp(t, 0, 1);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public struct Ray {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit {
        public Vector3 point;
        public Transform transform;
    }
}
