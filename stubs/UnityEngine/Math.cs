// Stand-in for the Unity engine: plain value types (vectors, quaternion, colour, Mathf, Random,
// Bounds, Ray, LayerMask, AnimationCurve) and a few engine enums, written from Unity's documented
// behaviour so that the game's scripts compile and run under .NET without Unity. This is not the
// engine's code.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }

        public float magnitude { get { return (float)Math.Sqrt((double)x * x + (double)y * y); } }

        public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }

        public override bool Equals(object other) { return other is Vector2 o && x.Equals(o.x) && y.Equals(o.y); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
    }

    public struct Vector3
    {
        public const float kEpsilon = 1e-5f;

        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) { this.x = x; this.y = y; this.z = 0f; }

        /// <summary>
        /// Only reads a component in this stub; Unity's Vector3 indexer also sets one, so code that
        /// assigns through v[i] compiles under Unity but not here.
        /// </summary>
        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
                }
            }
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
        public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public float magnitude { get { return (float)Math.Sqrt((double)x * x + (double)y * y + (double)z * z); } }

        public Vector3 normalized
        {
            get { float m = magnitude; return m > kEpsilon ? this / m : zero; }
        }


        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        // Unity compares vectors approximately: equal when the difference is shorter than 1e-5.
        public static bool operator ==(Vector3 lhs, Vector3 rhs)
        {
            float dx = lhs.x - rhs.x, dy = lhs.y - rhs.y, dz = lhs.z - rhs.z;
            return dx * dx + dy * dy + dz * dz < kEpsilon * kEpsilon;
        }

        public static bool operator !=(Vector3 lhs, Vector3 rhs) { return !(lhs == rhs); }

        public override bool Equals(object other) { return other is Vector3 o && x.Equals(o.x) && y.Equals(o.y) && z.Equals(o.z); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
    }

    public struct Vector4
    {
        public const float kEpsilon = 1e-5f;

        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static float Dot(Vector4 a, Vector4 b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

        public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w); }

        public static bool operator ==(Vector4 lhs, Vector4 rhs) { Vector4 d = lhs - rhs; return Dot(d, d) < kEpsilon * kEpsilon; }
        public static bool operator !=(Vector4 lhs, Vector4 rhs) { return !(lhs == rhs); }

        public override bool Equals(object other) { return other is Vector4 o && x.Equals(o.x) && y.Equals(o.y) && z.Equals(o.z) && w.Equals(o.w); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        // Unity's Euler angles: in degrees, a rotation about z, then about x, then about y
        // (rotation = Y * X * Z).
        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * Math.PI / 360.0, hy = y * Math.PI / 360.0, hz = z * Math.PI / 360.0;
            double sx = Math.Sin(hx), cx = Math.Cos(hx);
            double sy = Math.Sin(hy), cy = Math.Cos(hy);
            double sz = Math.Sin(hz), cz = Math.Cos(hz);
            // qy * qx * qz written out.
            double qw = cy * cx * cz + sy * sx * sz;
            double qx = cy * sx * cz + sy * cx * sz;
            double qy = sy * cx * cz - cy * sx * sz;
            double qz = cy * cx * sz - sy * sx * cz;
            return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw);
        }

        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        public Vector3 eulerAngles
        {
            get
            {
                double qx = x, qy = y, qz = z, qw = w;
                double n = qx * qx + qy * qy + qz * qz + qw * qw;
                if (n < 1e-20) return Vector3.zero;
                double s = 2.0 / n;
                double m00 = 1 - s * (qy * qy + qz * qz);
                double m02 = s * (qx * qz + qw * qy);
                double m10 = s * (qx * qy + qw * qz);
                double m11 = 1 - s * (qx * qx + qz * qz);
                double m12 = s * (qy * qz - qw * qx);
                double m20 = s * (qx * qz - qw * qy);
                double m22 = 1 - s * (qx * qx + qy * qy);

                double ex, ey, ez;
                double sinX = -m12;
                if (sinX >= 0.999999)
                {
                    ex = Math.PI / 2; ez = 0; ey = Math.Atan2(-m20, m00);
                }
                else if (sinX <= -0.999999)
                {
                    ex = -Math.PI / 2; ez = 0; ey = Math.Atan2(-m20, m00);
                }
                else
                {
                    ex = Math.Asin(sinX);
                    ey = Math.Atan2(m02, m22);
                    ez = Math.Atan2(m10, m11);
                }
                return new Vector3(Deg360(ex), Deg360(ey), Deg360(ez));
            }
        }

        private static float Deg360(double radians)
        {
            double d = radians * 180.0 / Math.PI;
            d %= 360.0;
            if (d < 0) d += 360.0;
            d += 0.0; // no negative zero
            float f = (float)d;
            if (f >= 360f) f = 0f;
            return f;
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double ax = axis.x, ay = axis.y, az = axis.z;
            double len = Math.Sqrt(ax * ax + ay * ay + az * az);
            if (len < 1e-12) return identity;
            double half = angle * Math.PI / 360.0;
            double s = Math.Sin(half) / len;
            return new Quaternion((float)(ax * s), (float)(ay * s), (float)(az * s), (float)Math.Cos(half));
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            float n = Dot(rotation, rotation);
            if (n < 1e-20f) return identity;
            return new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
        }

        public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        // Rotates the point by the rotation.
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // v' = v + 2w (q x v) + 2 q x (q x v), with q the vector part.
            float tx = 2f * (q.y * v.z - q.z * v.y);
            float ty = 2f * (q.z * v.x - q.x * v.z);
            float tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + (q.y * tz - q.z * ty),
                v.y + q.w * ty + (q.z * tx - q.x * tz),
                v.z + q.w * tz + (q.x * ty - q.y * tx));
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; this.a = 1f; }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        // Unity's yellow is not pure: (1, 0.92, 0.016).
        public static Color yellow { get { return new Color(1f, 235f / 255f, 4f / 255f, 1f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }

        // Unity compares colours as Vector4s, approximately.
        public static bool operator ==(Color lhs, Color rhs) { return (Vector4)lhs == (Vector4)rhs; }
        public static bool operator !=(Color lhs, Color rhs) { return !(lhs == rhs); }

        public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }

        public override bool Equals(object other) { return other is Color o && r.Equals(o.r) && g.Equals(o.g) && b.Equals(o.b) && a.Equals(o.a); }
        public override int GetHashCode() { return ((Vector4)this).GetHashCode(); }
    }

    public static class Mathf
    {
        public const float PI = 3.14159265358979f;
        public const float Deg2Rad = PI * 2f / 360f;
        public const float Rad2Deg = 1f / Deg2Rad;

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Acos(float f) { return (float)Math.Acos(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }

        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }

        public static int Max(params int[] values)
        {
            if (values == null || values.Length == 0) return 0;
            int m = values[0];
            for (int i = 1; i < values.Length; i++) if (values[i] > m) m = values[i];
            return m;
        }

        // Unity's Round rounds halves to the even number (as System.Math.Round): 2.5 -> 2.
        public static float Round(float f) { return (float)Math.Round(f); }

        public static float Clamp01(float value)
        {
            if (value < 0f) return 0f;
            if (value > 1f) return 1f;
            return value;
        }

        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    // One shared generator for the whole program.
    public static class Random
    {
        /// <summary>
        /// Draws come from System.Random, so a given seed repeats its own sequence here but does
        /// not give the numbers Unity's generator gives for that seed.
        /// </summary>
        private static System.Random s_Random = new System.Random();
        private static readonly object s_Lock = new object();

        // Starts the sequence again from a seed (the same seed gives the same draws).
        public static void InitState(int seed)
        {
            lock (s_Lock) { s_Random = new System.Random(seed); }
        }

        // A float in [0, 1], both ends included.
        public static float value
        {
            get
            {
                lock (s_Lock) { return (float)(s_Random.Next(0, 0x1000001) / (double)0x1000000); }
            }
        }

        // A float in [min, max], both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // An int in [min, max): the upper bound is excluded; min when max equals min; when max is
        // below min, an int in (max, min].
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            lock (s_Lock)
            {
                if (max > min) return (int)s_Random.NextInt64(min, max);
                return (int)s_Random.NextInt64((long)max + 1, (long)min + 1);
            }
        }
    }

    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get { return m_Origin; } }
        public Vector3 direction { get { return m_Direction; } }

        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
    }

    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center { get { return m_Center; } }
        public Vector3 size { get { return m_Extents * 2f; } }
        public Vector3 min { get { return m_Center - m_Extents; } }
        public Vector3 max { get { return m_Center + m_Extents; } }

        // Boxes that touch count as intersecting.
        public bool Intersects(Bounds bounds)
        {
            Vector3 aMin = min, aMax = max, bMin = bounds.min, bMax = bounds.max;
            return aMin.x <= bMax.x && aMax.x >= bMin.x
                && aMin.y <= bMax.y && aMax.y >= bMin.y
                && aMin.z <= bMax.z && aMax.z >= bMin.z;
        }

        // Slab test. True when the ray's line meets the box in front of (or around) the origin;
        // distance is where the ray enters the box, along the ray. When the origin is inside the
        // box, the entry lies behind it and distance is negative (or zero on the surface).
        public bool IntersectRay(Ray ray, out float distance)
        {
            Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
            double tMin = double.NegativeInfinity, tMax = double.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                double oi = o[i], di = d[i], loi = lo[i], hii = hi[i];
                if (Math.Abs(di) < 1e-12)
                {
                    if (oi < loi || oi > hii) { distance = 0f; return false; }
                    continue;
                }
                double t1 = (loi - oi) / di, t2 = (hii - oi) / di;
                if (t1 > t2) { double t = t1; t1 = t2; t2 = t; }
                if (t1 > tMin) tMin = t1;
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) { distance = 0f; return false; }
            }
            if (tMax < 0) { distance = 0f; return false; }
            distance = (float)tMin;
            return true;
        }
    }

    // A fixed table of layer names.
    public struct LayerMask
    {
        private int m_Mask;

        public int value { get { return m_Mask; } }

        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        private static readonly string[] s_Names = BuildNames();

        private static string[] BuildNames()
        {
            string[] n = new string[32];
            n[0] = "Default";
            n[1] = "TransparentFX";
            n[2] = "Ignore Raycast";
            n[4] = "Water";
            n[5] = "UI";
            // Layers 8 to 14 are fixed names in this stub; in Unity the user layers (8 to 31) take
            // their names from the project's tag and layer settings, so NameToLayer answers
            // whatever the project defines there.
            n[8] = "3DUI";
            n[9] = "Player";
            n[10] = "Enemy";
            n[11] = "Object";
            n[12] = "Ground";
            n[13] = "Wall";
            n[14] = "Bullet";
            return n;
        }

        // The layer's number, or -1 when no layer has that name.
        public static int NameToLayer(string layerName)
        {
            if (layerName == null) return -1;
            for (int i = 0; i < s_Names.Length; i++)
                if (s_Names[i] == layerName) return i;
            return -1;
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
    }

    public class AnimationCurve
    {
        /// <summary>
        /// No key can be added in this stub: no constructor takes keys and nothing sets m_Keys, so
        /// length stays 0 and Evaluate always returns 0. Unity's AnimationCurve takes keys through
        /// its constructor and AddKey.
        /// </summary>
        private Keyframe[] m_Keys = new Keyframe[0];

        public int length { get { return m_Keys.Length; } }

        // Outside the keys it holds the end key's value; between two keys it follows Unity's
        // Hermite cubic of their values and tangents.
        public float Evaluate(float time)
        {
            int n = m_Keys.Length;
            if (n == 0) return 0f;
            if (n == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
            int i = 0;
            while (i < n - 2 && time >= m_Keys[i + 1].time) i++;
            Keyframe k0 = m_Keys[i], k1 = m_Keys[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            float t = (time - k0.time) / dt;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value; // stepped
            float t2 = t * t, t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }
    }

    public enum KeyCode
    {
        Space = 32,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2,
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotation = 112,
    }

    public enum SendMessageOptions
    {
        DontRequireReceiver = 1,
    }
}
