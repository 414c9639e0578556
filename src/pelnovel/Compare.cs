using System;

namespace pelnovel
{
    /// <summary>
    /// Comparisons of doubles that treat values closer than a small tolerance as equal.
    /// </summary>
    public static class Compare
    {
        /// <summary>
        /// Two values closer than this are equal (the model's unit is a millimetre, angles are in degrees or radians).
        /// </summary>
        private const double Tolerance = 0.0001;

        /// <summary>
        /// True when the values are equal within the tolerance.
        /// </summary>
        public static bool EQ(double value1, double value2)
        {
            return Math.Abs(value1 - value2) < Tolerance;
        }

        /// <summary>
        /// True when the values differ by the tolerance or more.
        /// </summary>
        public static bool NE(double value1, double value2)
        {
            return !EQ(value1, value2);
        }

        /// <summary>
        /// True when the first value is greater than the second by the tolerance or more.
        /// </summary>
        public static bool GT(double value1, double value2)
        {
            return value1 - value2 >= Tolerance;
        }

        /// <summary>
        /// True when the first value is less than the second by the tolerance or more.
        /// </summary>
        public static bool LT(double value1, double value2)
        {
            return value2 - value1 >= Tolerance;
        }

        /// <summary>
        /// True when the first value is greater than or equal to the second within the tolerance.
        /// </summary>
        public static bool GE(double value1, double value2)
        {
            return !LT(value1, value2);
        }

        /// <summary>
        /// True when the first value is less than or equal to the second within the tolerance.
        /// </summary>
        public static bool LE(double value1, double value2)
        {
            return !GT(value1, value2);
        }

        /// <summary>
        /// True when the value is zero within the tolerance.
        /// </summary>
        public static bool ZR(double value)
        {
            return EQ(value, 0);
        }

        /// <summary>
        /// True when the value is not zero within the tolerance.
        /// </summary>
        public static bool NZ(double value)
        {
            return !ZR(value);
        }
    }
}
