// Stand-in for Tekla Structures' API (Tekla.Structures.Geometry3d), written for this project: not Tekla Structures itself.
using System;

namespace Tekla.Structures.Geometry3d
{
    /// <summary>
    /// Intersections of lines and planes.
    /// </summary>
    public static class Intersection
    {
        /// <summary>
        /// The shortest segment between the two lines: Point1 on the first line, Point2 on the second
        /// (equal points where the lines cross). Null for parallel lines.
        /// </summary>
        public static LineSegment LineToLine(Line line1, Line line2)
        {
            Vector direction1 = line1.Direction;
            Vector direction2 = line2.Direction;
            if (direction1.GetNormal().Cross(direction2.GetNormal()).GetLength() < Parallel.Tolerance)
            {
                return null;
            }
            Vector between = new Vector(line1.Origin - line2.Origin);
            double squared1 = Vector.Dot(direction1, direction1);
            double squared2 = Vector.Dot(direction2, direction2);
            double product = Vector.Dot(direction1, direction2);
            double along1 = Vector.Dot(direction1, between);
            double along2 = Vector.Dot(direction2, between);
            double denominator = squared1 * squared2 - product * product;
            double parameter1 = (product * along2 - squared2 * along1) / denominator;
            double parameter2 = (squared1 * along2 - product * along1) / denominator;
            return new LineSegment(line1.Origin + direction1 * parameter1, line2.Origin + direction2 * parameter2);
        }

        /// <summary>
        /// The line where the two planes meet; null for parallel planes.
        /// </summary>
        public static Line PlaneToPlane(GeometricPlane plane1, GeometricPlane plane2)
        {
            if (Parallel.PlaneToPlane(plane1, plane2))
            {
                return null;
            }
            Vector normal1 = plane1.Normal.GetNormal();
            Vector normal2 = plane2.Normal.GetNormal();
            double level1 = Vector.Dot(normal1, new Vector(plane1.Origin));
            double level2 = Vector.Dot(normal2, new Vector(plane2.Origin));
            double cosine = Vector.Dot(normal1, normal2);
            double denominator = 1 - cosine * cosine;
            Vector point = normal1 * ((level1 - level2 * cosine) / denominator)
                + normal2 * ((level2 - level1 * cosine) / denominator);
            return new Line(point, normal1.Cross(normal2));
        }

        /// <summary>
        /// The point where the line meets the plane; null when the line is parallel to the plane.
        /// </summary>
        public static Point LineToPlane(Line line, GeometricPlane plane)
        {
            if (Parallel.LineToPlane(line, plane))
            {
                return null;
            }
            double parameter = Vector.Dot(plane.Normal, new Vector(plane.Origin - line.Origin))
                / Vector.Dot(plane.Normal, line.Direction);
            return line.Origin + line.Direction * parameter;
        }

        /// <summary>
        /// The point where the segment meets the plane; null when it does not reach the plane or is parallel to it.
        /// </summary>
        public static Point LineSegmentToPlane(LineSegment segment, GeometricPlane plane)
        {
            Point point = LineToPlane(new Line(segment.Point1, segment.Point2), plane);
            if (point == null)
            {
                return null;
            }
            double length = Distance.PointToPoint(segment.Point1, segment.Point2);
            bool within = Distance.PointToPoint(segment.Point1, point) + Distance.PointToPoint(point, segment.Point2)
                < length + Parallel.Tolerance * (1 + length);
            return within ? point : null;
        }
    }

    /// <summary>
    /// Parallelism of lines and planes.
    /// </summary>
    public static class Parallel
    {
        /// <summary>
        /// Sine of the largest angle counted as parallel.
        /// </summary>
        internal const double Tolerance = 1e-9;

        /// <summary>
        /// True when the planes are parallel.
        /// </summary>
        public static bool PlaneToPlane(GeometricPlane plane1, GeometricPlane plane2)
        {
            return plane1.Normal.GetNormal().Cross(plane2.Normal.GetNormal()).GetLength() < Tolerance;
        }

        /// <summary>
        /// True when the line is parallel to the plane (or lies in it).
        /// </summary>
        public static bool LineToPlane(Line line, GeometricPlane plane)
        {
            return Math.Abs(Vector.Dot(line.Direction.GetNormal(), plane.Normal.GetNormal())) < Tolerance;
        }
    }

    /// <summary>
    /// Distances between points, segments and planes.
    /// </summary>
    public static class Distance
    {
        public static double PointToPoint(Point point1, Point point2)
        {
            return new Vector(point2 - point1).GetLength();
        }

        /// <summary>
        /// Distance from the point to the plane (not signed).
        /// </summary>
        public static double PointToPlane(Point point, GeometricPlane plane)
        {
            return Math.Abs(Vector.Dot(plane.Normal.GetNormal(), new Vector(point - plane.Origin)));
        }

        /// <summary>
        /// Distance from the point to the nearest point of the segment.
        /// </summary>
        public static double PointToLineSegment(Point point, LineSegment segment)
        {
            Vector direction = new Vector(segment.Point2 - segment.Point1);
            double squaredLength = Vector.Dot(direction, direction);
            double parameter = squaredLength > 0
                ? Vector.Dot(direction, new Vector(point - segment.Point1)) / squaredLength
                : 0;
            return PointToPoint(point, segment.Point1 + direction * Math.Max(0, Math.Min(1, parameter)));
        }
    }
}
