// A plain stand-in for the Unity engine, not the engine: vectors, rotations, colours, time and
// random numbers, written from how src/ uses them.
namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public float magnitude => Mathf.Sqrt(x * x + y * y + z * z);

        public static Vector3 Normalize(Vector3 v) => v.magnitude > 0 ? v / v.magnitude : new Vector3();

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
        public static Vector3 operator /(Vector3 v, float f) => new Vector3(v.x / f, v.y / f, v.z / f);

        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    /// <summary>A rotation about z, the only kind in this game, kept as an angle in degrees.</summary>
    public struct Quaternion
    {
        float angle;

        public static readonly Quaternion identity = new Quaternion();

        /// <summary>z in degrees, from 0 to 360.</summary>
        public Vector3 eulerAngles => new Vector3(0, 0, (angle % 360 + 360) % 360);

        /// <summary>
        /// Euler keeps only z and ignores x and y, unlike Unity, which builds a full three-axis
        /// rotation.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { angle = z };
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
        public static Quaternion Inverse(Quaternion q) => Euler(0, 0, -q.angle);

        public static Quaternion operator *(Quaternion a, Quaternion b) => Euler(0, 0, a.angle + b.angle);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float cos = Mathf.Cos(q.angle * Mathf.Deg2Rad), sin = Mathf.Sin(q.angle * Mathf.Deg2Rad);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }
    }

    public static class Mathf
    {
        public const float PI = System.MathF.PI;
        public const float Rad2Deg = 180 / PI;
        public const float Deg2Rad = PI / 180;
        public static float Atan2(float y, float x) => System.MathF.Atan2(y, x);
        public static float Sqrt(float f) => System.MathF.Sqrt(f);
        public static float Sin(float f) => System.MathF.Sin(f);
        public static float Cos(float f) => System.MathF.Cos(f);
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        /// <summary>
        /// NextDouble stays below 1, so this stub never returns maxInclusive itself, unlike Unity,
        /// whose float Range can return the maximum.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);

        /// <summary>The maximum is excluded.</summary>
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive > minInclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color clear => new Color(0, 0, 0, 0);
        public static Color white => new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// deltaTime is fixed at 1/30 s here, whereas Unity's changes with each frame's real duration.
    /// </summary>
    public static class Time
    {
        /// <summary>A frame is 1/30 s of game time.</summary>
        public static float deltaTime => 1 / 30f;
    }
}
