using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Point = Tekla.Structures.Geometry3d.Point;
using Vector = Tekla.Structures.Geometry3d.Vector;

namespace pelnovel
{
    /// <summary>
    /// Sets the model's work plane and carries points along with it.
    /// The points given to Add are remembered; they are always in the coordinates of the plane that this object
    /// set last. Begin makes a new plane current and moves them into it, End goes back one level and moves
    /// them back. Begin and End nest.
    /// </summary>
    public class SetPlane
    {
        #region FIELDS

        private readonly Model model;

        private readonly List<Point> points = new List<Point>();

        private readonly Stack<TransformationPlane> previousPlanes = new Stack<TransformationPlane>();

        #endregion

        /// <summary>
        /// A plane setter of the model's work plane, without points.
        /// </summary>
        public SetPlane(Model model)
        {
            this.model = model;
        }

        #region POINTS

        /// <summary>
        /// Remembers the points (each object once) to move them with the plane.
        /// </summary>
        public void Add(Point[] points)
        {
            foreach (Point point in points)
            {
                this.AddPoint(point);
            }
        }

        /// <summary>
        /// Remembers the points (each object once) to move them with the plane.
        /// </summary>
        public void Add(List<Point> points)
        {
            this.Add(points.ToArray());
        }

        /// <summary>
        /// Remembers the points of the list (each object once) to move them with the plane.
        /// </summary>
        public void Add(ArrayList points)
        {
            this.Add(points.Cast<Point>().ToArray());
        }

        /// <summary>
        /// Remembers the points of the polygons (each object once) to move them with the plane.
        /// </summary>
        public void Add(Polygon[] polygons)
        {
            foreach (Polygon polygon in polygons)
            {
                this.Add(polygon.Points);
            }
        }

        /// <summary>
        /// Forgets all remembered points; they stay where they are.
        /// </summary>
        public void RemoveAllPoints()
        {
            this.points.Clear();
        }

        #endregion

        #region PLANES

        /// <summary>
        /// Makes the coordinate system, given in the coordinates of the current work plane, the current work plane
        /// and moves the remembered points into it.
        /// </summary>
        public void Begin(CoordinateSystem coordinateSystem)
        {
            WorkPlaneHandler workPlaneHandler = this.model.GetWorkPlaneHandler();
            TransformationPlane currentPlane = workPlaneHandler.GetCurrentTransformationPlane();
            Matrix toGlobal = currentPlane.TransformationMatrixToGlobal;
            Point origin = toGlobal.Transform(coordinateSystem.Origin);
            Vector axisX = new Vector(toGlobal.Transform(coordinateSystem.Origin + coordinateSystem.AxisX) - origin);
            Vector axisY = new Vector(toGlobal.Transform(coordinateSystem.Origin + coordinateSystem.AxisY) - origin);
            TransformationPlane newPlane = new TransformationPlane(new CoordinateSystem(origin, axisX, axisY));

            this.previousPlanes.Push(currentPlane);
            workPlaneHandler.SetCurrentTransformationPlane(newPlane);
            this.MovePoints(currentPlane, newPlane);
        }

        /// <summary>
        /// Makes the plane through the three points, given in the coordinates of the current work plane, the current
        /// work plane: origin at the first point, X axis towards the second, Y axis on the side of the third.
        /// The remembered points move into it.
        /// </summary>
        public void Begin(Point origin, Point pointOnAxisX, Point pointInPlane)
        {
            this.Begin(new CoordinateSystem(new Point(origin), new Vector(pointOnAxisX - origin), new Vector(pointInPlane - origin)));
        }

        /// <summary>
        /// Goes back to the work plane that was current before the last Begin and moves the remembered points
        /// back into it. Does nothing when no Begin is open.
        /// </summary>
        public void End()
        {
            if (this.previousPlanes.Count == 0)
            {
                return;
            }

            WorkPlaneHandler workPlaneHandler = this.model.GetWorkPlaneHandler();
            TransformationPlane currentPlane = workPlaneHandler.GetCurrentTransformationPlane();
            TransformationPlane previousPlane = this.previousPlanes.Pop();
            workPlaneHandler.SetCurrentTransformationPlane(previousPlane);
            this.MovePoints(currentPlane, previousPlane);
        }

        #endregion

        #region HELPERS

        private void AddPoint(Point point)
        {
            if (!this.points.Exists(heldPoint => ReferenceEquals(heldPoint, point)))
            {
                this.points.Add(point);
            }
        }

        /// <summary>
        /// Moves the remembered points, in place, from the coordinates of one plane into those of another.
        /// </summary>
        private void MovePoints(TransformationPlane fromPlane, TransformationPlane toPlane)
        {
            Matrix toGlobal = fromPlane.TransformationMatrixToGlobal;
            Matrix toLocal = toPlane.TransformationMatrixToLocal;
            foreach (Point point in this.points)
            {
                Point movedPoint = toLocal.Transform(toGlobal.Transform(point));
                point.X = movedPoint.X;
                point.Y = movedPoint.Y;
                point.Z = movedPoint.Z;
            }
        }

        #endregion
    }
}
