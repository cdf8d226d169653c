/*
 * Static random helpers over one shared System.Random; SetSeed replaces it so a sequence can be
 * repeated. Value is the base uniform draw in [0,1) that Range and Triangular are built on, so
 * Range excludes max when max is above min.
 */
using System;
using UnityEngine;

namespace HotFix
{

    /// <summary>
    /// Random std
    /// </summary>
    public  class Rnd    
    {

        public static System.Random rnd = new System.Random();

        public static void SetSeed(int seed) => rnd = new System.Random(seed);

        /// <summary>
        /// Inverse-CDF draw, where c is the mode's fraction of the range, or 0.5 when no mode is
        /// given. Example: low 0, high 10, u 0.2 gives 10*sqrt(0.1), about 3.16; u 0.8 is above c,
        /// so u becomes 0.2 and the ends swap, giving about 6.84.
        /// </summary>
        public static float Triangular(float low = 0.0f, float high = 1f, float? mode = null)
        {
            var u = Value;
            var c = mode.HasValue ? (mode.Value - low) / (high - low) : 0.5f;
            if (u > c)
            {
                u = 1f - u;
                c = 1f - c;
                var t = low;
                low = high;
                high = t;
            }
            return low + (high - low) * Mathf.Pow(u * c, 0.5f);
        }

        /// <summary>
        /// [0,1) 之间的随机数
        /// </summary>
        public static float Value => (float)rnd.NextDouble();  

        /// <summary>
        /// 方便易读
        /// </summary>
        public static float Range(float min, float max) => (max - min) * Value + min;

        /// <summary>
        /// 方便易读
        /// </summary>
        public static int Range(int min, int max) => min + (int)((max - min) * Value);
    }
}
