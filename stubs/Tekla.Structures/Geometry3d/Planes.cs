// Stand-in for Tekla Structures' API (Tekla.Structures.Geometry3d), written for this project: not Tekla Structures itself.
namespace Tekla.Structures.Geometry3d
{
    /// <summary>
    /// An infinite plane through a point.
    /// </summary>
    public class GeometricPlane
    {
        /// <summary>
        /// The plane through the origin spanned by the two vectors.
        /// </summary>
        public GeometricPlane(Point origin, Vector vectorX, Vector vectorY)
        {
            Origin = new Point(origin);
            Normal = vectorX.Cross(vectorY).GetNormal();
        }

        public Point Origin { get; set; }

        /// <summary>
        /// Unit normal of the plane (vectorX × vectorY).
        /// </summary>
        public Vector Normal { get; set; }
    }

    /// <summary>
    /// A coordinate system: an origin and the directions of its X and Y axes.
    /// </summary>
    public class CoordinateSystem
    {
        /// <summary>
        /// The global coordinate system.
        /// </summary>
        public CoordinateSystem() : this(new Point(), new Vector(1, 0, 0), new Vector(0, 1, 0))
        {
        }

        /// <summary>
        /// The coordinate system of the given origin and axes (kept, not copied).
        /// </summary>
        public CoordinateSystem(Point origin, Vector axisX, Vector axisY)
        {
            Origin = origin;
            AxisX = axisX;
            AxisY = axisY;
        }

        public Point Origin { get; set; }

        public Vector AxisX { get; set; }

        public Vector AxisY { get; set; }
    }
}
