using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;
using LineSegment = Tekla.Structures.Geometry3d.LineSegment;
using Point = Tekla.Structures.Geometry3d.Point;
using Polygon = Tekla.Structures.Model.Polygon;
using Vector = Tekla.Structures.Geometry3d.Vector;

namespace pelnovel
{
    /// <summary>
    /// Geometry helpers on points, vectors, lines and polygons.
    /// Methods named 2D look only at X and Y, and the points they return lie at Z = 0.
    /// The bool of the line methods tells how to take the given points: true, as the ends of a segment (results
    /// stay between them); false, as two points of an infinite line.
    /// </summary>
    public static class Geo
    {
        #region POINTS

        /// <summary>
        /// The point halfway between the two points, in XY.
        /// </summary>
        public static Point GetCenterPoint2D(Point point1, Point point2)
        {
            return new Point((point1.X + point2.X) / 2, (point1.Y + point2.Y) / 2);
        }

        /// <summary>
        /// The point halfway between the two points.
        /// </summary>
        public static Point GetCenterPoint3D(Point point1, Point point2)
        {
            return new Point((point1.X + point2.X) / 2, (point1.Y + point2.Y) / 2, (point1.Z + point2.Z) / 2);
        }

        /// <summary>
        /// True when the points have the same X and Y.
        /// </summary>
        public static bool CompareTwoPoints2D(Point point1, Point point2)
        {
            return Compare.EQ(point1.X, point2.X) && Compare.EQ(point1.Y, point2.Y);
        }

        /// <summary>
        /// True when the points have the same X, Y and Z.
        /// </summary>
        public static bool CompareTwoPoints3D(Point point1, Point point2)
        {
            return CompareTwoPoints2D(point1, point2) && Compare.EQ(point1.Z, point2.Z);
        }

        /// <summary>
        /// The point of the smallest coordinates of the two points, taken one by one.
        /// </summary>
        public static Point GetSmallest(Point point1, Point point2)
        {
            return new Point(Math.Min(point1.X, point2.X), Math.Min(point1.Y, point2.Y), Math.Min(point1.Z, point2.Z));
        }

        /// <summary>
        /// The point of the biggest coordinates of the two points, taken one by one.
        /// </summary>
        public static Point GetBiggest(Point point1, Point point2)
        {
            return new Point(Math.Max(point1.X, point2.X), Math.Max(point1.Y, point2.Y), Math.Max(point1.Z, point2.Z));
        }

        /// <summary>
        /// The second point turned around the first one by the angle (radians, counter-clockwise), in XY.
        /// </summary>
        public static Point GetPointByAngleDistance2D(Point center, Point point, double angle)
        {
            return GetPointByAngleDistance2D(center, point, angle, GetDistanceBeetveenTwoPoints2D(center, point));
        }

        /// <summary>
        /// The point at the distance from the first point, in the direction towards the second point turned by the
        /// angle (radians, counter-clockwise), in XY.
        /// </summary>
        public static Point GetPointByAngleDistance2D(Point center, Point point, double angle, double distance)
        {
            double direction = Math.Atan2(point.Y - center.Y, point.X - center.X) + angle;
            return new Point(center.X + Math.Cos(direction) * distance, center.Y + Math.Sin(direction) * distance);
        }

        /// <summary>
        /// The point at the distance from the first point towards the second one.
        /// </summary>
        public static Point MovePointOnLine(Point start, Point towards, double distance)
        {
            Vector direction = new Vector(towards - start);
            direction.Normalize(distance);
            return start + direction;
        }

        #endregion

        #region DISTANCES

        /// <summary>
        /// Distance between the two points in XY.
        /// </summary>
        public static double GetDistanceBeetveenTwoPoints2D(Point point1, Point point2)
        {
            return GetVectorLength2D(point2.X - point1.X, point2.Y - point1.Y);
        }

        /// <summary>
        /// Distance between the two points.
        /// </summary>
        public static double GetDistanceBeetveenTwoPoints3D(Point point1, Point point2)
        {
            return new Vector(point2 - point1).GetLength();
        }

        /// <summary>
        /// Shortest distance between the line from start1 to end1 and the line from start2 to end2
        /// (true: between the segments; false: between the infinite lines).
        /// </summary>
        public static double GetDistanceBetweenTwoLineSegments3D(Point start1, Point end1, Point start2, Point end2, bool limitToSegments)
        {
            Point[] closestPoints = GetClosestPointsBetweenTwoLineSegments3D(start1, end1, start2, end2, limitToSegments);
            return GetDistanceBeetveenTwoPoints3D(closestPoints[0], closestPoints[1]);
        }

        /// <summary>
        /// The point of the line segment's line closest to the point
        /// (true: on the segment; false: on the infinite line).
        /// </summary>
        public static Point GetClosestPointBetweenPointAndLineSegment3D(Point point, LineSegment lineSegment, bool limitToSegment)
        {
            return GetClosestPointBetweenPointAndLineSegment3D(point, lineSegment.Point1, lineSegment.Point2, limitToSegment);
        }

        /// <summary>
        /// The point of the line from start to end closest to the point
        /// (true: on the segment; false: on the infinite line).
        /// </summary>
        public static Point GetClosestPointBetweenPointAndLineSegment3D(Point point, Point start, Point end, bool limitToSegment)
        {
            Vector direction = new Vector(end - start);
            double position = Vector.Dot(new Vector(point - start), direction) / Vector.Dot(direction, direction);
            if (limitToSegment)
            {
                position = Math.Max(0, Math.Min(1, position));
            }

            return start + direction * position;
        }

        /// <summary>
        /// The closest points between the line from start1 to end1 (first point) and the line from start2 to end2
        /// (second point) (true: on the segments; false: on the infinite lines). For parallel lines, the first
        /// point is start1 (or the segment's point closest to the second segment).
        /// </summary>
        public static Point[] GetClosestPointsBetweenTwoLineSegments3D(Point start1, Point end1, Point start2, Point end2, bool limitToSegments)
        {
            Vector direction1 = new Vector(end1 - start1);
            Vector direction2 = new Vector(end2 - start2);
            Vector startOffset = new Vector(start1 - start2);
            double squaredLength1 = Vector.Dot(direction1, direction1);
            double squaredLength2 = Vector.Dot(direction2, direction2);
            double directionsDot = Vector.Dot(direction1, direction2);
            double offsetDot1 = Vector.Dot(direction1, startOffset);
            double offsetDot2 = Vector.Dot(direction2, startOffset);

            double position1 = 0;
            if (Compare.NZ(direction1.Cross(direction2).GetLength() / Math.Sqrt(squaredLength1 * squaredLength2)))
            {
                position1 = (directionsDot * offsetDot2 - offsetDot1 * squaredLength2)
                    / (squaredLength1 * squaredLength2 - directionsDot * directionsDot);
            }

            if (limitToSegments)
            {
                position1 = Math.Max(0, Math.Min(1, position1));
            }

            double position2 = (directionsDot * position1 + offsetDot2) / squaredLength2;
            if (limitToSegments && (position2 < 0 || position2 > 1))
            {
                position2 = Math.Max(0, Math.Min(1, position2));
                position1 = Math.Max(0, Math.Min(1, (directionsDot * position2 - offsetDot1) / squaredLength1));
            }

            return new Point[] { start1 + direction1 * position1, start2 + direction2 * position2 };
        }

        #endregion

        #region VECTORS AND ANGLES

        /// <summary>
        /// Length of the point's vector from the origin in XY.
        /// </summary>
        public static double GetVectorLength2D(Point vector)
        {
            return GetVectorLength2D(vector.X, vector.Y);
        }

        /// <summary>
        /// Length of the vector of the two components.
        /// </summary>
        public static double GetVectorLength2D(double x, double y)
        {
            return Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// The vector from the start to the end.
        /// </summary>
        public static Vector GetVectorLineSegment(Point start, Point end)
        {
            return new Vector(end - start);
        }

        /// <summary>
        /// The unit vector that lies in the plane of the two vectors and is normal to the first one, on the side of
        /// the second one.
        /// </summary>
        public static Vector GetNormalVectorInPlane(Vector vector, Vector vectorInPlane)
        {
            Vector normal = vector.Cross(vectorInPlane).Cross(vector);
            normal.Normalize();
            return normal;
        }

        /// <summary>
        /// Angle at the vertex between the directions towards the two points, in radians (0 to pi).
        /// </summary>
        public static double GetAngle3D(Point vertex, Point point1, Point point2)
        {
            return new Vector(point1 - vertex).GetAngleBetween(new Vector(point2 - vertex));
        }

        /// <summary>
        /// Angle between the vector from start1 to end1 and the vector from start2 to end2, in radians (0 to pi).
        /// </summary>
        public static double VectorAngle(Point start1, Point end1, Point start2, Point end2)
        {
            return new Vector(end1 - start1).GetAngleBetween(new Vector(end2 - start2));
        }

        #endregion

        #region POLYGONS

        /// <summary>
        /// A coordinate system whose XY plane holds the polygon: origin at its first point, X axis towards the next
        /// point apart from it, Y axis towards the point farthest from the X axis. When all points lie on one line,
        /// the Y axis is horizontal (global X when the line is vertical).
        /// </summary>
        public static CoordinateSystem GetCoordinateSystemFromPolygon(List<Point> polygon)
        {
            Point origin = new Point(polygon[0]);
            Vector axisX = polygon.Select(point => new Vector(point - origin)).First(vector => Compare.NZ(vector.GetLength()));
            Vector unitAxisX = axisX.GetNormal();
            Vector axisY = polygon.Select(point => new Vector(point - origin))
                .OrderByDescending(vector => unitAxisX.Cross(vector).GetLength()).First();
            if (Compare.ZR(unitAxisX.Cross(axisY).GetLength()))
            {
                axisY = new Vector(0, 0, 1).Cross(axisX);
                if (Compare.ZR(axisY.GetLength()))
                {
                    axisY = new Vector(1, 0, 0);
                }
            }

            return new CoordinateSystem(origin, axisX, axisY);
        }

        /// <summary>
        /// The points of the model polygon (the same objects).
        /// </summary>
        public static List<Point> ConvertPolygon(Polygon polygon)
        {
            return polygon.Points.Cast<Point>().ToList();
        }

        /// <summary>
        /// A model polygon of the points (the same objects).
        /// </summary>
        public static Polygon ConvertPolygon(List<Point> points)
        {
            Polygon polygon = new Polygon();
            polygon.Points.AddRange(points);
            return polygon;
        }

        /// <summary>
        /// The points of the bar's shape (the same objects).
        /// </summary>
        public static List<Point> ConvertPolygon(Tekla.Structures.Model.RebarGeometry rebarGeometry)
        {
            return ConvertPolygon(rebarGeometry.Shape);
        }

        /// <summary>
        /// The points of the polyline (the same objects).
        /// </summary>
        public static List<Point> ConvertPolygon(PolyLine polyLine)
        {
            return polyLine.Points.Cast<Point>().ToList();
        }

        /// <summary>
        /// The bar's path with each bend replaced by its arc: radius the bending radius plus half the diameter,
        /// tangent to both legs, given by points a tenth of a degree apart (their chords fall short of the arc by
        /// about one part in ten million). The length of the returned path is the bar's developed length.
        /// The bending radiuses hold one value per bend (boxed doubles).
        /// </summary>
        public static List<Point> RoundPath2D(List<Point> points, ArrayList bendingRadiuses, double diameter)
        {
            List<Point> roundedPath = new List<Point> { new Point(points[0]) };
            for (int index = 1; index < points.Count - 1; index++)
            {
                Point corner = points[index];
                Vector toPrevious = new Vector(points[index - 1] - corner);
                Vector toNext = new Vector(points[index + 1] - corner);
                double bendAngle = Math.PI - toPrevious.GetAngleBetween(toNext);
                if (Compare.ZR(bendAngle))
                {
                    roundedPath.Add(new Point(corner));
                    continue;
                }

                double radius = (double)bendingRadiuses[index - 1] + diameter / 2;
                toPrevious.Normalize();
                toNext.Normalize();
                Vector bisector = new Vector(toPrevious + toNext);
                bisector.Normalize();
                Point center = corner + bisector * (radius / Math.Cos(bendAngle / 2));
                Point arcStart = corner + toPrevious * (radius * Math.Tan(bendAngle / 2));
                Vector fromCenter = new Vector(arcStart - center);
                fromCenter.Normalize();
                Vector alongPath = toPrevious * -1;

                int steps = (int)Math.Ceiling(bendAngle * Constants.RAD_TO_DEG * 10);
                for (int step = 0; step <= steps; step++)
                {
                    double angle = bendAngle * step / steps;
                    roundedPath.Add(center + fromCenter * (radius * Math.Cos(angle)) + alongPath * (radius * Math.Sin(angle)));
                }
            }

            roundedPath.Add(new Point(points[points.Count - 1]));
            return roundedPath;
        }

        #endregion
    }
}
