// Plain stand-in for the Unity engine's Random: random numbers from one System.Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random generator = new System.Random();

        // Restarts the sequence from a seed (tests use it for repeatable runs).
        public static void InitState(int seed) { generator = new System.Random(seed); }

        // A float in 0..1, both ends included.
        public static float value { get { return generator.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

        // An int from min (included) to max (excluded); min when the range is empty.
        public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }

        // A float from min to max, both ends included.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }

        // A colour of random hue, saturation and value within the ranges, alpha 1.
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, value);
            float s = Mathf.Lerp(saturationMin, saturationMax, value);
            float v = Mathf.Lerp(valueMin, valueMax, value);
            return FromHSV(h, s, v);
        }

        static Color FromHSV(float h, float s, float v)
        {
            float sector = (h - (float)Math.Floor(h)) * 6f;
            int i = (int)sector % 6;
            float f = sector - (int)sector;
            float p = v * (1f - s), q = v * (1f - s * f), t = v * (1f - s * (1f - f));
            switch (i)
            {
                case 0: return new Color(v, t, p);
                case 1: return new Color(q, v, p);
                case 2: return new Color(p, v, t);
                case 3: return new Color(p, q, v);
                case 4: return new Color(t, p, v);
                default: return new Color(v, p, q);
            }
        }
    }
}
