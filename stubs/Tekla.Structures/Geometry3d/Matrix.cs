// Stand-in for Tekla Structures' API (Tekla.Structures.Geometry3d), written for this project: not Tekla Structures itself.
using System;

namespace Tekla.Structures.Geometry3d
{
    /// <summary>
    /// An affine transformation in 4 rows × 3 columns: rows 0 to 2 are the images of the unit X, Y and Z
    /// vectors, row 3 the translation. A point (x, y, z) goes to x·row0 + y·row1 + z·row2 + row3.
    /// </summary>
    public class Matrix
    {
        private readonly double[,] values = new double[4, 3];

        /// <summary>
        /// The identity transformation.
        /// </summary>
        public Matrix()
        {
            values[0, 0] = 1;
            values[1, 1] = 1;
            values[2, 2] = 1;
        }

        /// <summary>
        /// The transformation whose rows are the three given vectors and the translation.
        /// </summary>
        internal Matrix(Point row0, Point row1, Point row2, Point translation)
        {
            Point[] rows = { row0, row1, row2, translation };
            for (int row = 0; row < 4; row++)
            {
                values[row, 0] = rows[row].X;
                values[row, 1] = rows[row].Y;
                values[row, 2] = rows[row].Z;
            }
        }

        /// <summary>
        /// The transformed copy of the point.
        /// </summary>
        public Point Transform(Point point)
        {
            double[] result = new double[3];
            for (int column = 0; column < 3; column++)
            {
                result[column] = point.X * values[0, column] + point.Y * values[1, column]
                    + point.Z * values[2, column] + values[3, column];
            }
            return new Point(result[0], result[1], result[2]);
        }

        /// <summary>
        /// Composition: (first * second).Transform(p) == first.Transform(second.Transform(p)).
        /// </summary>
        public static Matrix operator *(Matrix first, Matrix second)
        {
            Matrix result = new Matrix();
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 3; column++)
                {
                    double value = row == 3 ? first.values[3, column] : 0;
                    for (int index = 0; index < 3; index++)
                    {
                        value += second.values[row, index] * first.values[index, column];
                    }
                    result.values[row, column] = value;
                }
            }
            return result;
        }

        public static Point operator *(Matrix matrix, Point point)
        {
            return matrix.Transform(point);
        }
    }

    /// <summary>
    /// Creates transformation matrices.
    /// </summary>
    public static class MatrixFactory
    {
        /// <summary>
        /// Rotation by the angle (radians, right-hand rule) about the axis through the global origin.
        /// </summary>
        public static Matrix Rotate(double angle, Vector axis)
        {
            Vector unitAxis = axis.GetNormal();
            return new Matrix(Rotate(new Vector(1, 0, 0), angle, unitAxis), Rotate(new Vector(0, 1, 0), angle, unitAxis),
                Rotate(new Vector(0, 0, 1), angle, unitAxis), new Point());
        }

        /// <summary>
        /// Transformation from global coordinates to the local coordinates of the coordinate system.
        /// </summary>
        public static Matrix ToCoordinateSystem(CoordinateSystem coordinateSystem)
        {
            Vector[] axes = GetUnitAxes(coordinateSystem);
            Vector origin = new Vector(coordinateSystem.Origin);
            return new Matrix(new Point(axes[0].X, axes[1].X, axes[2].X), new Point(axes[0].Y, axes[1].Y, axes[2].Y),
                new Point(axes[0].Z, axes[1].Z, axes[2].Z),
                new Point(-Vector.Dot(origin, axes[0]), -Vector.Dot(origin, axes[1]), -Vector.Dot(origin, axes[2])));
        }

        /// <summary>
        /// Transformation from the local coordinates of the coordinate system to global coordinates.
        /// </summary>
        public static Matrix FromCoordinateSystem(CoordinateSystem coordinateSystem)
        {
            Vector[] axes = GetUnitAxes(coordinateSystem);
            return new Matrix(axes[0], axes[1], axes[2], coordinateSystem.Origin);
        }

        /// <summary>
        /// The rotated copy of the vector (Rodrigues' formula; the axis has length 1).
        /// </summary>
        private static Vector Rotate(Vector vector, double angle, Vector unitAxis)
        {
            return vector * Math.Cos(angle) + unitAxis.Cross(vector) * Math.Sin(angle)
                + unitAxis * (Vector.Dot(unitAxis, vector) * (1 - Math.Cos(angle)));
        }

        /// <summary>
        /// The orthonormal local axes X, Y, Z of the coordinate system: X along AxisX, Z = AxisX × AxisY, Y = Z × X.
        /// </summary>
        private static Vector[] GetUnitAxes(CoordinateSystem coordinateSystem)
        {
            Vector axisX = coordinateSystem.AxisX.GetNormal();
            Vector axisZ = axisX.Cross(coordinateSystem.AxisY).GetNormal();
            return new[] { axisX, axisZ.Cross(axisX), axisZ };
        }
    }
}
