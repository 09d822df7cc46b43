using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GarnoNo
{
    public static class Helper
    {
        /// <summary>
        /// Converts a given direction Vector2 into a degree value
        /// </summary>
        /// <returns>The to degree.</returns>
        /// <param name="dir">Dir.</param>
        public static float DirectionToDegree(Vector2 dir)
        {
            // Expects a unit vector, since Asin and Acos return NaN outside -1..1. The result runs
            // from -90 to 270; for example, (0,-1) gives 270 and (-1,0) gives 180.
            float angle = 0;
            if (dir.x > 0)
                angle = Mathf.Asin(dir.y);
            else if (dir.y > 0)
                angle = Mathf.Acos(dir.x);
            else
            {
                // Here x <= 0 and y <= 0, so the angle falls between 180 and 270.
                float value = -dir.y;
                value = Mathf.Clamp(value, -1f, 1f);
                angle = Mathf.Asin(value) + Mathf.PI;
            }
            angle *= Mathf.Rad2Deg;

            return angle;
        }

        public static Vector2 DegreeToDirection(float deg)
        {
            return new Vector2(Mathf.Cos(deg * Mathf.Deg2Rad), Mathf.Sin(deg * Mathf.Deg2Rad));
        }

        /// <summary>
        /// Returns angle between vector2 from -180 to 180
        /// </summary>
        /// <returns>The between vector2.</returns>
        /// <param name="vec1">Vec1.</param>
        /// <param name="vec2">Vec2.</param>
        public static float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
        {
            Vector2 difference = vec2 - vec1;
            // The sign depends on whether vec2 is below vec1, giving -180..180; for example, (0,0)
            // to (0,-1) gives -90.
            float sign = (vec2.y < vec1.y) ? -1.0f : 1.0f;
            return Vector2.Angle(Vector2.right, difference) * sign;
        }

        public static float AngleBetweenVector3(Vector3 vec1, Vector3 vec2)
        {
            Vector3 difference = vec2 - vec1;
            float sign = (vec2.y < vec1.y) ? -1.0f : 1.0f;
            return Vector3.Angle(Vector3.right, difference) * sign;
        }

        /// <returns>Return index with priority random system </returns>
        /// <param name="args">Args, inkremental priority islemez sadece listeye gelme  sansi .</param>
        /// 
        public static int GetPriorityRandomIndex(params int[] args)
        {
            // Null or empty weights return -1, and so do weights that are all 0.
            int selectedRewardIndex = -1;

            //ayni tip odullerin sansi artar 
            if (args != null && args.Length > 0)
            {
                int sum = Sum(args);

                int current = 0;
                // Integer Random.Range excludes its max, so a is drawn from 0 to sum - 1; the first
                // running total above a wins, so each index wins as many draws as its weight.
                int a = UnityEngine.Random.Range(0, sum);

                for (int i = 0; i < args.Length; i++)
                {
                    current += args[i];

                    if (a < current)
                    {
                        selectedRewardIndex = i;
                        break;
                    }
                }
            }

            return selectedRewardIndex;
        }

        public static T GetPriorityRandom<T>(IEnumerable<T> list, Func<T, int> predicate)
        {
            T t = default(T);
            // The sequence is enumerated several times, so it must yield the same items in the
            // same order each time. Empty input returns default(T).
            int[] priorities = new int[list.Count()];
            int i = 0;

            foreach(var item in list)
            {
                priorities[i] = predicate(item);
                i++;
            }

            int index = GetPriorityRandomIndex(priorities);

            if (index >= 0 && index < list.Count())
            {
                t = list.ElementAt(index);
            }

            return t;
        }

        public static int Sum(params int[] args)
        {
            // Null or empty input gives 0; overflow wraps in the default unchecked context.
            int sum = 0;
            
            if (args != null && args.Length > 0)
            {
                foreach (int num in args)
                {
                    sum += num;
                }
            }

            return sum;
        }

        public static ulong Lerp(ulong start, ulong end, float t)
        {
            // Expects end >= start, since the unsigned difference wraps otherwise. The product is
            // a float, so large spans lose precision. For example, 100 to 200 at t 0.25 gives 125.
            t = Mathf.Clamp01(t);
            ulong diff = end - start;
            ulong value = (ulong) (diff * t);
			return start + value;
        }

        public static double Lerp(double start, double end, float t)
        {
            t = Mathf.Clamp01(t);
            double diff = end - start;
            double value = diff * t;
            return start + value;
        }

        public static float InverseLerp(ulong start, ulong end, ulong val)
        {
            // Equal bounds return 1 instead of dividing by zero. For example, 100..200 with 150
            // gives 0.5.
            if (start == end)
            {
                return 1;
            }

            // Argument order is (min, max, val), unlike Mathf.Clamp.
            val = Clamp(start, end, val);
            return (float)((double)(val - start) / (double)(end - start));
        }

        public static ulong Clamp(ulong min, ulong max, ulong val)
        {
            return val < min ? min : val > max ? max : val;
        }

        /// <param name="min">Min.</param>
        /// <param name="max">Max.</param>
        public static ulong Random(ulong min, ulong max)
        {
            // Float Random.Range includes 1, so max can be returned; min <= max is required as in
            // Lerp.
            float t = UnityEngine.Random.Range(0.0f, 1.0f);
            return Lerp(min, max, t);
        }

        /// <summary>
        /// The point always has y 0, and its radius is drawn uniformly from 0 to 1.
        /// </summary>
        public static Vector3 RandomInsideXZCircle()
        {
            //normalized value from 0 to 1
            float dist = UnityEngine.Random.value;
            //angle from 0 to 360
            float angle = UnityEngine.Random.value * 360.0f;
            //rotate matrix by x y z
            Matrix4x4 rotMatrix = Matrix4x4.Rotate(Quaternion.Euler(0f, angle, 0f));
            //multiply angle-matrix with the unit vector
            Vector3 randomUnitVector = rotMatrix * new Vector4(dist, 0f, 0f, 1f);

            return randomUnitVector;
        }
    }
}
