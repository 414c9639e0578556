// Stand-in for Tekla Structures' API (Tekla.Structures.Drawing), written for this project:
// Tekla Structures is a CAD host that is not rebuilt here.
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Drawing
{
    /// <summary>
    /// A straight line in a drawing view; it keeps the very points it is given.
    /// </summary>
    public class Line : DrawingObject
    {
        public Line(View view, Point startPoint, Point endPoint)
            : base(view)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        /// <summary>
        /// This stub ignores the attributes, unlike Tekla Structures, which draws the line with
        /// them.
        /// </summary>
        public Line(View view, Point startPoint, Point endPoint, LineAttributes attributes)
            : this(view, startPoint, endPoint)
        {
        }

        public Point StartPoint { get; set; }

        public Point EndPoint { get; set; }

        /// <summary>
        /// The view keeps the line as it is drawn now: later changes to its point objects reach a drawing only through Modify.
        /// </summary>
        public override bool Insert()
        {
            ParentView.InsertedObjects.Add(new Line(ParentView, new Point(StartPoint), new Point(EndPoint)));
            return true;
        }

        public class LineAttributes
        {
            public LineTypeAttributes Line { get; } = new LineTypeAttributes();
        }
    }

    public class LineTypeAttributes
    {
        public DrawingColors Color { get; set; }
    }

    public enum DrawingColors
    {
        Black
    }

    public enum LineTypes
    {
        SolidLine,
        DashedLine,
        SlashedLine,
        DashDot,
        DottedLine,
        DashDoubleDot,
        SlashDash,
        UndefinedLine
    }
}
