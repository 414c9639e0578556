using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;
using Point = Tekla.Structures.Geometry3d.Point;
using SolidGeometry = Tekla.Structures.Solid;
using Vector = Tekla.Structures.Geometry3d.Vector;

namespace pelnovel
{
    /// <summary>
    /// Intersections of lines, planes, circles and solids.
    /// The bool of the line methods tells how to take the given points: true, as the ends of a segment (or the
    /// start of a ray); false, as two points of an infinite line.
    /// </summary>
    public static class Intersect
    {
        /// <summary>
        /// Intersects the plane through the three points with the faces of the solid. For each face that the plane
        /// cuts (vertices on both sides of it), the list holds a list of the points where the plane meets the face's
        /// edges. Empty where the plane misses the solid or only touches it.
        /// </summary>
        public static ArrayList IntersectAllFaces(Tekla.Structures.Model.Solid solid, Point point1, Point point2, Point point3)
        {
            // The three points must not be collinear, or the normal has no direction.
            Vector normal = new Vector(point2 - point1).Cross(new Vector(point3 - point1));
            normal.Normalize();
            ArrayList faceIntersections = new ArrayList();
            SolidGeometry.FaceEnumerator faceEnumerator = solid.GetFaceEnumerator();
            while (faceEnumerator.MoveNext())
            {
                ArrayList crossingPoints = new ArrayList();
                SolidGeometry.LoopEnumerator loopEnumerator = faceEnumerator.Current.GetLoopEnumerator();
                while (loopEnumerator.MoveNext())
                {
                    List<Point> vertices = new List<Point>();
                    SolidGeometry.VertexEnumerator vertexEnumerator = loopEnumerator.Current.GetVertexEnumerator();
                    while (vertexEnumerator.MoveNext())
                    {
                        vertices.Add(vertexEnumerator.Current);
                    }

                    // Signed distance of each vertex from the plane; within tolerance it counts as
                    // on the plane (0).
                    List<double> distances = vertices.Select(vertex => Vector.Dot(normal, new Vector(vertex - point1))).ToList();
                    List<int> sides = distances.Select(distance => Compare.ZR(distance) ? 0 : Math.Sign(distance)).ToList();
                    // A loop wholly on one side, or only touching the plane, adds nothing.
                    if (!sides.Contains(1) || !sides.Contains(-1))
                    {
                        continue;
                    }

                    for (int index = 0; index < vertices.Count; index++)
                    {
                        int next = (index + 1) % vertices.Count;
                        // A vertex on the plane is added once, as itself. A sign change to the
                        // next vertex adds the interpolated crossing.
                        if (sides[index] == 0)
                        {
                            crossingPoints.Add(new Point(vertices[index]));
                        }
                        else if (sides[index] * sides[next] < 0)
                        {
                            // The signs differ, so ratio lies in (0, 1): distances 2 and -6 give
                            // 2/8 = 0.25, a quarter of the way along the edge.
                            double ratio = distances[index] / (distances[index] - distances[next]);
                            crossingPoints.Add(vertices[index] + new Vector(vertices[next] - vertices[index]) * ratio);
                        }
                    }
                }

                // Faces the plane misses are left out, so list positions do not follow face order.
                if (crossingPoints.Count > 0)
                {
                    faceIntersections.Add(crossingPoints);
                }
            }

            return faceIntersections;
        }

        /// <summary>
        /// Puts into the list (emptied first) the 0, 1 or 2 points where the infinite line through the two points
        /// meets the circle, in XY; two points come in the line's direction.
        /// </summary>
        public static void IntersectLineToCircle2D(Point point1, Point point2, Point center, double radius, ref List<Point> intersections)
        {
            intersections.Clear();
            Point foot = Geo.GetClosestPointBetweenPointAndLineSegment3D(new Point(center.X, center.Y),
                new Point(point1.X, point1.Y), new Point(point2.X, point2.Y), false);
            double distance = Geo.GetDistanceBeetveenTwoPoints2D(foot, center);
            if (Compare.EQ(distance, radius))
            {
                intersections.Add(foot);
            }
            else if (Compare.LT(distance, radius))
            {
                Vector direction = new Vector(point2.X - point1.X, point2.Y - point1.Y, 0);
                // Half-chord length sqrt(r² - d²): radius 5 at distance 3 gives 4, so the points
                // lie 4 before and after the foot.
                direction.Normalize(Math.Sqrt(radius * radius - distance * distance));
                intersections.Add(foot - direction);
                intersections.Add(foot + direction);
            }
        }

        /// <summary>
        /// The point where the line from start1 to end1 meets the line from start2 to end2 or, where they pass
        /// each other, the point halfway between their closest points (true: of the segments; false: of the
        /// infinite lines). Null where the lines are parallel.
        /// </summary>
        public static Point IntersectionPointBetweenTwoLinesegments3D(Point start1, Point end1, Point start2, Point end2, bool limitToSegments)
        {
            Vector direction1 = new Vector(end1 - start1);
            Vector direction2 = new Vector(end2 - start2);
            // Sine of the angle between the directions. Dividing by the lengths keeps the parallel
            // test independent of segment length.
            if (Compare.ZR(direction1.Cross(direction2).GetLength() / (direction1.GetLength() * direction2.GetLength())))
            {
                return null;
            }

            Point[] closestPoints = Geo.GetClosestPointsBetweenTwoLineSegments3D(start1, end1, start2, end2, limitToSegments);
            return Geo.GetCenterPoint3D(closestPoints[0], closestPoints[1]);
        }

        /// <summary>
        /// The point where the ray from the origin along the direction meets the plane of the normal through the
        /// plane point (true: only ahead of the origin; false: on the infinite line). Null where the ray is parallel
        /// to the plane (or, when true, the plane is behind the origin).
        /// </summary>
        public static Point RayToPlaneIntersection3D(Point rayOrigin, Vector rayDirection, Vector planeNormal, Point planePoint, bool limitToRay)
        {
            double directionDot = Vector.Dot(planeNormal, rayDirection);
            // A cosine near zero between normal and direction means the ray runs parallel to the
            // plane.
            if (Compare.ZR(directionDot / (planeNormal.GetLength() * rayDirection.GetLength())))
            {
                return null;
            }

            // position counts in multiples of rayDirection: normal (0,0,1), plane at Z 10, origin
            // at Z 0 and direction (0,0,2) give 5.
            double position = Vector.Dot(planeNormal, new Vector(planePoint - rayOrigin)) / directionDot;
            if (limitToRay && position < 0)
            {
                return null;
            }

            return rayOrigin + rayDirection * position;
        }
    }
}
