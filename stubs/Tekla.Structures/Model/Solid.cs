// Stand-in for Tekla Structures' API (Tekla.Structures.Model, Tekla.Structures.Solid), a CAD host that is not
// rebuilt: written for this project.
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;
using SolidGeometry = Tekla.Structures.Solid;

namespace Tekla.Structures.Model
{
    /// <summary>
    /// The solid of a part, in the work plane that was current when the part handed it out.
    /// </summary>
    public class Solid
    {
        /// <summary>
        /// The faces, each one loop of vertices.
        /// </summary>
        private readonly List<List<Point>> faces;

        internal Solid(List<List<Point>> faces)
        {
            this.faces = faces;
            List<Point> vertices = faces.SelectMany(face => face).ToList();
            this.MinimumPoint = new Point(vertices.Min(point => point.X), vertices.Min(point => point.Y),
                vertices.Min(point => point.Z));
            this.MaximumPoint = new Point(vertices.Max(point => point.X), vertices.Max(point => point.Y),
                vertices.Max(point => point.Z));
        }

        public enum SolidCreationTypeEnum
        {
            RAW,
            NORMAL
        }

        /// <summary>
        /// The smallest corner of the axis-aligned box around the solid.
        /// </summary>
        public Point MinimumPoint { get; }

        /// <summary>
        /// The largest corner of the axis-aligned box around the solid.
        /// </summary>
        public Point MaximumPoint { get; }

        public SolidGeometry.FaceEnumerator GetFaceEnumerator()
        {
            return new SolidGeometry.FaceEnumerator(this.faces);
        }
    }
}

namespace Tekla.Structures.Solid
{
    /// <summary>
    /// Runs through the faces of a solid.
    /// </summary>
    public class FaceEnumerator
    {
        private readonly List<List<Point>> faces;
        private int index = -1;

        internal FaceEnumerator(List<List<Point>> faces)
        {
            this.faces = faces;
        }

        public Face Current
        {
            get { return new Face(this.faces[this.index]); }
        }

        public bool MoveNext()
        {
            return ++this.index < this.faces.Count;
        }
    }

    /// <summary>
    /// A face of a solid: the stand-in's faces have one loop.
    /// </summary>
    public class Face
    {
        private readonly List<Point> vertices;

        internal Face(List<Point> vertices)
        {
            this.vertices = vertices;
        }

        public LoopEnumerator GetLoopEnumerator()
        {
            return new LoopEnumerator(this.vertices);
        }
    }

    /// <summary>
    /// Runs through the loops of a face.
    /// </summary>
    public class LoopEnumerator
    {
        private readonly List<Point> vertices;
        private bool moved;

        internal LoopEnumerator(List<Point> vertices)
        {
            this.vertices = vertices;
        }

        public Loop Current
        {
            get { return new Loop(this.vertices); }
        }

        public bool MoveNext()
        {
            bool first = !this.moved;
            this.moved = true;
            return first;
        }
    }

    /// <summary>
    /// A closed loop of vertices on a face.
    /// </summary>
    public class Loop
    {
        private readonly List<Point> vertices;

        internal Loop(List<Point> vertices)
        {
            this.vertices = vertices;
        }

        public VertexEnumerator GetVertexEnumerator()
        {
            return new VertexEnumerator(this.vertices);
        }
    }

    /// <summary>
    /// Runs through the vertices of a loop; each one is handed out as a new point.
    /// </summary>
    public class VertexEnumerator
    {
        private readonly List<Point> vertices;
        private int index = -1;

        internal VertexEnumerator(List<Point> vertices)
        {
            this.vertices = vertices;
        }

        public Point Current
        {
            get { return new Point(this.vertices[this.index]); }
        }

        public bool MoveNext()
        {
            return ++this.index < this.vertices.Count;
        }
    }
}
