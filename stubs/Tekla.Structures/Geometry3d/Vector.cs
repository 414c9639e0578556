// Stand-in for Tekla Structures' API (Tekla.Structures.Geometry3d), written for this project: not Tekla Structures itself.
using System;

namespace Tekla.Structures.Geometry3d
{
    /// <summary>
    /// A direction and length in 3D space.
    /// </summary>
    public class Vector : Point
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Creates the vector (x, y, z).
        /// </summary>
        public Vector(double x, double y, double z) : base(x, y, z)
        {
        }

        /// <summary>
        /// Creates the vector from the origin to the given point.
        /// </summary>
        public Vector(Point point) : base(point)
        {
        }

        #endregion

        #region OPERATORS

        public static Vector operator +(Vector first, Vector second)
        {
            return new Vector(first.X + second.X, first.Y + second.Y, first.Z + second.Z);
        }

        public static Vector operator *(Vector vector, double multiplier)
        {
            return new Vector(vector.X * multiplier, vector.Y * multiplier, vector.Z * multiplier);
        }

        public static Vector operator *(double multiplier, Vector vector)
        {
            return vector * multiplier;
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Dot product of the two vectors.
        /// </summary>
        public static double Dot(Vector first, Vector second)
        {
            return first.X * second.X + first.Y * second.Y + first.Z * second.Z;
        }

        /// <summary>
        /// Cross product this × other (right-hand rule).
        /// </summary>
        public Vector Cross(Vector other)
        {
            return new Vector(Y * other.Z - Z * other.Y, Z * other.X - X * other.Z, X * other.Y - Y * other.X);
        }

        /// <summary>
        /// Length of the vector.
        /// </summary>
        public double GetLength()
        {
            return Math.Sqrt(Dot(this, this));
        }

        /// <summary>
        /// Scales the vector to length 1 and returns its former length. A zero vector stays as it is.
        /// </summary>
        public double Normalize()
        {
            return Normalize(1);
        }

        /// <summary>
        /// Scales the vector to the given length and returns its former length. A zero vector stays as it is.
        /// </summary>
        public double Normalize(double length)
        {
            double oldLength = GetLength();
            if (oldLength > 0)
            {
                X *= length / oldLength;
                Y *= length / oldLength;
                Z *= length / oldLength;
            }
            return oldLength;
        }

        /// <summary>
        /// A copy of the vector with length 1.
        /// </summary>
        public Vector GetNormal()
        {
            Vector normal = new Vector(this);
            normal.Normalize();
            return normal;
        }

        /// <summary>
        /// Angle between this vector and the other, in radians (0 to π).
        /// </summary>
        public double GetAngleBetween(Vector other)
        {
            double cosine = Dot(this, other) / (GetLength() * other.GetLength());
            return Math.Acos(Math.Max(-1, Math.Min(1, cosine)));
        }

        #endregion
    }
}
