using System;

namespace SybeMex.Utilities
{
    /// <summary>
    /// Comparisons of lengths and other doubles within a fixed tolerance, so that rounding noise
    /// does not decide a test. The tolerance is far below a millimetre (1 mm is about 0.00328 ft),
    /// so a change of one millimetre is always seen as a change.
    /// </summary>
    public static class DoubleUtilities
    {
        /// <summary>
        /// The largest difference that still counts as equal, in the units of the values (feet for
        /// model lengths).
        /// </summary>
        public const double Tolerance = 1e-6;

        /// <summary>
        /// True when the value is zero within the tolerance.
        /// </summary>
        public static bool IsZero(this double value)
        {
            return Math.Abs(value) <= Tolerance;
        }

        /// <summary>
        /// True when the two values differ by no more than the tolerance.
        /// </summary>
        public static bool IsDoublesEqual(this double first, double second)
        {
            return Math.Abs(first - second) <= Tolerance;
        }

        /// <summary>
        /// True when the value lies between the two limits, both included, within the tolerance.
        /// </summary>
        public static bool IsBetween(this double value, double min, double max)
        {
            return value >= min - Tolerance && value <= max + Tolerance;
        }

        /// <summary>
        /// True when the first value is smaller than the second or equal to it within the tolerance.
        /// </summary>
        public static bool IsLessOrEqual(double first, double second)
        {
            return first <= second + Tolerance;
        }

        /// <summary>
        /// True when the first value is larger than the second by more than the tolerance.
        /// </summary>
        public static bool IsMoreAndNotEqual(double first, double second)
        {
            return first > second + Tolerance;
        }
    }
}
