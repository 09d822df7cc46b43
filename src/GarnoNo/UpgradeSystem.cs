/*
 * Declares an empty ReadOnly marker attribute, plus formulas that grow a value by level:
 * exponentially, as a whole number or a double, or linearly.
 */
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
            // The cast to ulong drops the fraction, so 10 * 1.5^3 = 33.75 gives 33.
            return (ulong)(baseValue * Mathf.Pow(multiplier, level));
        }

        public static double CalculateValuePrecise(double baseValue, float multiplier, int level)
        {
            return baseValue * Mathf.Pow(multiplier, level);
        }

        public static double CalculateLinearValue(double initialValue, int level, float multiplier = 1f)
        {
            return initialValue * level * multiplier;
        }
    }
}
