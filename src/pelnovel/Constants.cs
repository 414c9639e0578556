using System;

namespace pelnovel
{
    /// <summary>
    /// Mathematical constants used by the geometry of the library.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Multiply radians by this to get degrees.
        /// </summary>
        public const double RAD_TO_DEG = 180.0 / Math.PI;

        /// <summary>
        /// Multiply degrees by this to get radians.
        /// </summary>
        public const double DEG_TO_RAD = Math.PI / 180.0;

        /// <summary>
        /// The number pi.
        /// </summary>
        public const double PI = Math.PI;
    }
}
