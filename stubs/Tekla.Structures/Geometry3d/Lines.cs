// Stand-in for Tekla Structures' API (Tekla.Structures.Geometry3d), written for this project: not Tekla Structures itself.
using System.Collections;

namespace Tekla.Structures.Geometry3d
{
    /// <summary>
    /// An infinite line through a point along a direction.
    /// </summary>
    public class Line
    {
        /// <summary>
        /// The line through the two points.
        /// </summary>
        public Line(Point point1, Point point2) : this(point1, new Vector(point2 - point1))
        {
        }

        /// <summary>
        /// The line through the point along the direction.
        /// </summary>
        public Line(Point origin, Vector direction)
        {
            Origin = new Point(origin);
            Direction = new Vector(direction);
        }

        public Point Origin { get; set; }

        public Vector Direction { get; set; }
    }

    /// <summary>
    /// The straight segment between two points.
    /// </summary>
    public class LineSegment
    {
        /// <summary>
        /// A segment between two new points at the origin.
        /// </summary>
        public LineSegment() : this(new Point(), new Point())
        {
        }

        /// <summary>
        /// The segment between the two given points (kept, not copied).
        /// </summary>
        public LineSegment(Point point1, Point point2)
        {
            Point1 = point1;
            Point2 = point2;
        }

        public Point Point1 { get; set; }

        public Point Point2 { get; set; }
    }

    /// <summary>
    /// A chain of points.
    /// </summary>
    public class PolyLine
    {
        /// <summary>
        /// A polyline without points.
        /// </summary>
        public PolyLine() : this(new ArrayList())
        {
        }

        /// <summary>
        /// A polyline through the given points (the list is kept, not copied).
        /// </summary>
        public PolyLine(ArrayList points)
        {
            Points = points;
        }

        /// <summary>
        /// The points (Geometry3d.Point objects).
        /// </summary>
        public ArrayList Points { get; set; }
    }
}
