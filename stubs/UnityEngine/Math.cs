// Stand-in for the Unity engine's math types: vectors, colours, rects, Mathf and Random.
using System;

namespace UnityEngine {
    /// <summary>
    /// Only a zero-length vector gives zero here; Unity's normalized also gives zero for lengths up
    /// to 1e-5.
    /// </summary>
    public struct Vector2 {
        public float x, y;
        public Vector2 (float x, float y) { this.x = x; this.y = y; }
        public static Vector2 down { get { return new Vector2(0, -1); } }
        public float magnitude { get { return ((Vector3)this).magnitude; } }
        public static Vector2 operator * (Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3 (Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2 (Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString () { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { return magnitude > 0 ? this * (1 / magnitude) : zero; } }
        public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator * (float d, Vector3 a) { return a * d; }
        public override string ToString () { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Color {
        public float r, g, b, a;
        public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public struct Rect {
        public float x, y, width, height;
        public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class RectOffset {
        public int left, right, top, bottom;
    }

    public static class Mathf {
        public const float Epsilon = float.Epsilon;
        public static float Min (float a, float b) { return Math.Min(a, b); }
        public static float Max (float a, float b) { return Math.Max(a, b); }
        public static int Min (int a, int b) { return Math.Min(a, b); }
        public static int Max (int a, int b) { return Math.Max(a, b); }
        public static float Abs (float f) { return Math.Abs(f); }
        public static float Sqrt (float f) { return (float)Math.Sqrt(f); }
    }

    public static class Random {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// NextDouble never returns 1, while Unity's Random.value can return 1.
        /// </summary>
        public static float value { get { return (float)random.NextDouble(); } }
        public static float Range (float min, float max) { return min + (max - min) * value; }
        public static int Range (int min, int max) { return random.Next(min, max); }
    }
}
