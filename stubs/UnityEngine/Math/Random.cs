// Engine stand-in: UnityEngine.Random, the real formulas, no rendering.
using System;

namespace UnityEngine
{
    public sealed class Random
    {
        private static int s_Seed;
        /// <summary>
        /// The generator is System.Random, seeded with 0 at startup and re-created on each seed
        /// set, so the same seed gives other numbers here than in Unity, which uses its own
        /// generator.
        /// </summary>
        private static System.Random s_Rng = new System.Random(0);

        public static int seed
        {
            get { return s_Seed; }
            set { s_Seed = value; s_Rng = new System.Random(value); }
        }

        // Float in [0, 1], both ends inclusive like Unity.
        public static float value { get { return s_Rng.Next(0, (1 << 24) + 1) / 16777216f; } }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // max exclusive; min == max returns min; min > max gives a value in (max, min] like Unity.
        public static int Range(int min, int max)
        {
            if (min < max) return s_Rng.Next(min, max);
            if (min > max) return min - (int)(s_Rng.NextDouble() * ((long)min - max));
            return min;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double r = Math.Sqrt(s_Rng.NextDouble());
                double theta = s_Rng.NextDouble() * 2.0 * Math.PI;
                return new Vector2((float)(r * Math.Cos(theta)), (float)(r * Math.Sin(theta)));
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                double z = s_Rng.NextDouble() * 2.0 - 1.0;
                double theta = s_Rng.NextDouble() * 2.0 * Math.PI;
                double r = Math.Sqrt(Math.Max(0.0, 1.0 - z * z));
                return new Vector3((float)(r * Math.Cos(theta)), (float)(r * Math.Sin(theta)), (float)z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 dir = onUnitSphere;
                double r = Math.Pow(s_Rng.NextDouble(), 1.0 / 3.0);
                return dir * (float)r;
            }
        }

        public static Quaternion rotation
        {
            get
            {
                // Shoemake's uniform random unit quaternion.
                double u1 = s_Rng.NextDouble(), u2 = s_Rng.NextDouble() * 2.0 * Math.PI, u3 = s_Rng.NextDouble() * 2.0 * Math.PI;
                double a = Math.Sqrt(1.0 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)),
                                      (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }

        public static Quaternion rotationUniform { get { return rotation; } }
    }
}
