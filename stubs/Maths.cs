// Stand-in for Unity's maths types (UnityEngine.Vector2, Vector2Int, Vector3, Rect, Quaternion, Mathf, Color):
// only the members the scripts and the example call, computed as the engine does.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 Scale(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.###}, {y:0.###})";
    }

    public struct Vector2Int
    {
        public int x, y;
        public Vector2Int(int x, int y) { this.x = x; this.y = y; }
        public static bool operator ==(Vector2Int a, Vector2Int b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2Int a, Vector2Int b) => !(a == b);
        public override bool Equals(object o) => o is Vector2Int v && v == this;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public static implicit operator Vector2(Vector2Int v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:0.###}, {y:0.###}, {z:0.###})";
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
        public Vector2 min => new Vector2(x, y);
        public Vector2 size => new Vector2(width, height);
        public Vector2 center => new Vector2(x + width / 2, y + height / 2);
        public float xMin => x;
    }

    /// <summary>Rotations about z only: z and w of the unit quaternion.</summary>
    public struct Quaternion
    {
        public float z, w;
        /// <summary>
        /// The x and y angles are ignored here, so only rotations about z come out right; Unity's
        /// Euler combines all three axes.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { z = MathF.Sin(z * MathF.PI / 360), w = MathF.Cos(z * MathF.PI / 360) };
        public float angleZ => MathF.Atan2(z, w) * 360 / MathF.PI;
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        /// <summary>
        /// Math.Clamp throws an ArgumentException when min is greater than max, whereas Unity's
        /// Mathf.Clamp never checks the bounds and simply returns a value.
        /// </summary>
        public static float Clamp(float v, float min, float max) => Math.Clamp(v, min, max);
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static float Round(float f) => MathF.Round(f);
        public static int RoundToInt(float f) => (int)MathF.Round(f);
        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp(t, 0, 1);
            return from + (to - from) * t * t * (3 - 2 * t);
        }

        /// <summary>A critically damped spring moving current toward target over Time.deltaTime.</summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float omega = 2 / Math.Max(0.0001f, smoothTime), x = omega * Time.deltaTime;
            float decay = 1 / (1 + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target, temp = (currentVelocity + omega * change) * Time.deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            // Unlike Unity's SmoothDamp, there is no maxSpeed limit and no overshoot guard. Unity
            // sets the result to target and recomputes the velocity when a step would pass it,
            // while this stub returns the raw spring value.
            return target + (change + temp) * decay;
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);

        public static Color HSVToRGB(float h, float s, float v)
        {
            float f = (h - MathF.Floor(h)) * 6, c = v * s, x = c * (1 - Math.Abs(f % 2 - 1)), m = v - c;
            return (int)f switch
            {
                0 => new Color(c + m, x + m, m),
                1 => new Color(x + m, c + m, m),
                2 => new Color(m, c + m, x + m),
                3 => new Color(m, x + m, c + m),
                4 => new Color(x + m, m, c + m),
                _ => new Color(c + m, m, x + m),
            };
        }

        public static void RGBToHSV(Color c, out float h, out float s, out float v)
        {
            v = Math.Max(c.r, Math.Max(c.g, c.b));
            float d = v - Math.Min(c.r, Math.Min(c.g, c.b));
            s = v > 0 ? d / v : 0;
            if (d == 0) h = 0;
            else if (v == c.r) h = (c.g - c.b) / d;
            else if (v == c.g) h = 2 + (c.b - c.r) / d;
            else h = 4 + (c.r - c.g) / d;
            h = (h / 6 + 1) % 1;
        }

        public override string ToString() => $"rgba({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})";
    }
}
