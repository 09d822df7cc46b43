using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}

namespace GarnoNo
{
    public static class FormulaHelper
    {
        public static ulong CalculateValue(double baseValue, float multiplier, int level)
        {
            // Pow runs in float and the cast truncates. For example, base 10, multiplier 1.5 and
            // level 2 give 22.
            ulong value = (ulong)(baseValue * Mathf.Pow(multiplier, level));
            return value;
        }

        public static double CalculateValuePrecise(double baseValue, float multiplier, int level)
        {
            double value = baseValue * Mathf.Pow(multiplier, level);
            return value;
        }

        public static double CalculateLinearValue(double initialValue, int level, float multiplier = 1f)
        {
            // Level 0 always gives 0.
            double value = initialValue * level * multiplier;
            return value;
        }
    }
}
