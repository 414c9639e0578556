// Stand-in for Tekla Structures' API (Tekla.Structures.Geometry3d), written for this project: not Tekla Structures itself.
using System;
using System.Globalization;

namespace Tekla.Structures.Geometry3d
{
    /// <summary>
    /// A point in 3D space with mutable coordinates. Reference type: == and != compare references.
    /// </summary>
    public class Point
    {
        /// <summary>
        /// Two points closer than this in every coordinate are equal.
        /// </summary>
        private const double EqualityTolerance = 0.0001;

        #region CONSTRUCTORS

        /// <summary>
        /// Creates the point (0, 0, 0).
        /// </summary>
        public Point()
        {
        }

        /// <summary>
        /// Creates the point (x, y, 0).
        /// </summary>
        public Point(double x, double y) : this(x, y, 0)
        {
        }

        /// <summary>
        /// Creates the point (x, y, z).
        /// </summary>
        public Point(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Creates a copy of the given point.
        /// </summary>
        public Point(Point point) : this(point.X, point.Y, point.Z)
        {
        }

        #endregion

        #region PROPERTIES

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        #endregion

        #region OPERATORS

        /// <summary>
        /// Coordinate-wise sum; a point plus a vector is the moved point.
        /// </summary>
        public static Point operator +(Point first, Point second)
        {
            return new Point(first.X + second.X, first.Y + second.Y, first.Z + second.Z);
        }

        /// <summary>
        /// Coordinate-wise difference; the difference of two points is the vector between them.
        /// </summary>
        public static Point operator -(Point first, Point second)
        {
            return new Point(first.X - second.X, first.Y - second.Y, first.Z - second.Z);
        }

        #endregion

        #region METHODS

        /// <summary>
        /// True when the other object is a point with the same coordinates, within a small tolerance.
        /// </summary>
        public override bool Equals(object other)
        {
            Point point = other as Point;
            return point != null
                && Math.Abs(X - point.X) < EqualityTolerance
                && Math.Abs(Y - point.Y) < EqualityTolerance
                && Math.Abs(Z - point.Z) < EqualityTolerance;
        }

        /// <summary>
        /// Constant: Equals has a tolerance, so any coordinate-based hash would part equal points.
        /// Lists' Contains uses only Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// The coordinates as "(x, y, z)".
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", X, Y, Z);
        }

        #endregion
    }
}
