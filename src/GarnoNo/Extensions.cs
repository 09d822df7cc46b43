using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GarnoNo
{
    public static class Extensions
    {
        private static readonly string[] numSuffixes = { "K", "M", "B" };

        public static Color ChangeAlpha(this Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }

        public static Vector2 xy(this Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public static Vector3 xy0(this Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }

        public static string AbbrivateNum(this int num)
        {
            return ((ulong)num).AbbrivateNum();
        }

        /// <summary>
        /// Below 1000 the plain number; above, one decimal cut (not rounded) and K, M or B:
        /// 1500 gives "1.5K", 2345678 gives "2.3M", 2000 gives "2K".
        /// </summary>
        public static string AbbrivateNum(this ulong num)
        {
            if (num < 1000)
            {
                return num.ToString();
            }

            int suffix = 0;
            ulong unit = 1000;
            while (num / unit >= 1000 && suffix < numSuffixes.Length - 1)
            {
                unit *= 1000;
                suffix++;
            }
            ulong tenths = num / (unit / 10);
            string whole = (tenths / 10).ToString();
            return (tenths % 10 == 0 ? whole : whole + "." + tenths % 10) + numSuffixes[suffix];
        }

        /// <summary>
        /// A random element, or the default value when there is none.
        /// </summary>
        public static T GetRandom<T>(this IEnumerable<T> source)
        {
            List<T> list = source.ToList();
            if (list.Count == 0)
            {
                return default(T);
            }
            return list[Random.Range(0, list.Count)];
        }
    }
}
