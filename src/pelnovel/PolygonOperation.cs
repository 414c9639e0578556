using System.Collections.Generic;
using Point = Tekla.Structures.Geometry3d.Point;

namespace pelnovel
{
    /// <summary>
    /// Operations on polygons given as lists of points.
    /// </summary>
    public static class PolygonOperation
    {
        /// <summary>
        /// True when the polygon runs clockwise seen in its plane's XY (from +Z); its signed area is negative.
        /// </summary>
        public static bool GetPolygonOrientation(List<Point> polygon)
        {
            double doubleArea = 0;
            for (int index = 0; index < polygon.Count; index++)
            {
                Point current = polygon[index];
                Point next = polygon[(index + 1) % polygon.Count];
                doubleArea += current.X * next.Y - next.X * current.Y;
            }

            return Compare.LT(doubleArea, 0);
        }
    }
}
