// Stand-in for the Unity engine: vectors, colours, random numbers and curves, written for this project's scripts.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y);
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"({x:0.##}, {y:0.##})");
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return a * d;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return a + (b - a) * t;
        }

        public override string ToString()
        {
            // Drops trailing zeros, as "(50, 300, 0)", where Unity prints a fixed count of
            // decimals.
            return FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color clear => new Color(0, 0, 0, 0);

        public override string ToString()
        {
            // Likewise "RGBA(1, 1, 1, 1)" here, where Unity always prints three decimals.
            return FormattableString.Invariant($"RGBA({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})");
        }
    }

    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = Color.clear;
            // Only "#" with 3, 6 or 8 hex digits parses here; Unity also accepts colour names such
            // as "red" and the four-digit form.
            string hex = htmlString != null && htmlString.StartsWith("#") ? htmlString.Substring(1) : "";
            if ((hex.Length != 3 && hex.Length != 6 && hex.Length != 8) || !hex.All(Uri.IsHexDigit))
            {
                return false;
            }
            int width = hex.Length == 3 ? 1 : 2;
            float Channel(int i) => i * width < hex.Length
                ? Convert.ToInt32(width == 1 ? new string(hex[i], 2) : hex.Substring(i * 2, 2), 16) / 255f
                : 1f;
            color = new Color(Channel(0), Channel(1), Channel(2), Channel(3));
            return true;
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
        }

        /// <summary>
        /// Unity randomises saturation and value too; this stub fixes both at 1.
        /// </summary>
        public static Color ColorHSV()
        {
            float h = (float)random.NextDouble() * 6f;
            float x = 1f - Math.Abs(h % 2f - 1f);
            switch ((int)h)
            {
                case 0: return new Color(1, x, 0);
                case 1: return new Color(x, 1, 0);
                case 2: return new Color(0, 1, x);
                case 3: return new Color(0, x, 1);
                case 4: return new Color(x, 0, 1);
                default: return new Color(1, 0, x);
            }
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public int length => keys.Length;

        public Keyframe this[int index] => keys[index];

        /// <summary>
        /// Interpolates linearly between neighbouring keys, where Unity blends along the keys'
        /// tangents.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    float t = (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
                    return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * t;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
