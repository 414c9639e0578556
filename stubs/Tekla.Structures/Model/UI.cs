// Stand-in for Tekla Structures' API (Tekla.Structures.Model.UI, .Model.UI.Controls, .ModelInternal,
// .Model.Operations), a CAD host that is not rebuilt: written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model.UI
{
    /// <summary>
    /// Draws temporary graphics in the model view. The stand-in records what it is asked to draw, as given (in
    /// the current work plane), in one record shared by every instance.
    /// </summary>
    public class GraphicsDrawer
    {
        /// <summary>
        /// Stand-in only: everything drawn, in order.
        /// </summary>
        public static List<DrawnItem> Drawn { get; } = new List<DrawnItem>();

        public bool DrawLineSegment(Point point1, Point point2, Color color)
        {
            Drawn.Add(new DrawnItem("LineSegment", new[] { point1, point2 }, null, color));
            return true;
        }

        public bool DrawText(Point location, string text, Color color)
        {
            Drawn.Add(new DrawnItem("Text", new[] { location }, text, color));
            return true;
        }

        /// <summary>
        /// Draws a filled polygon (Tekla's internal method that pelnovel.UI.DrawFilledPolygon calls by reflection).
        /// </summary>
        private bool Draw(ArrayList points, Color color)
        {
            Drawn.Add(new DrawnItem("Polygon", points.Cast<Point>(), null, color));
            return true;
        }

        /// <summary>
        /// Stand-in only: one drawn item, with copies of its points.
        /// </summary>
        public class DrawnItem
        {
            internal DrawnItem(string kind, IEnumerable<Point> points, string text, Color color)
            {
                this.Kind = kind;
                this.Points = points.Select(point => new Point(point)).ToList();
                this.Text = text;
                this.Color = color;
            }

            /// <summary>
            /// "LineSegment", "Text" or "Polygon".
            /// </summary>
            public string Kind { get; }

            public List<Point> Points { get; }

            public string Text { get; }

            public Color Color { get; }
        }
    }

    /// <summary>
    /// A colour of the model view, each part from 0 to 1.
    /// </summary>
    public class Color
    {
        public Color(double red, double green, double blue)
        {
            this.Red = red;
            this.Green = green;
            this.Blue = blue;
        }

        public double Red { get; set; }

        public double Green { get; set; }

        public double Blue { get; set; }
    }
}

namespace Tekla.Structures.Model.UI.Controls
{
    /// <summary>
    /// Stand-in only: src/ names this namespace in a using line and uses nothing of it; this type keeps it in being.
    /// </summary>
    public static class ControlsNamespace
    {
    }
}

namespace Tekla.Structures.ModelInternal
{
    /// <summary>
    /// Stand-in only: src/ names this namespace in a using line and uses nothing of it; this type keeps it in being.
    /// </summary>
    public static class ModelInternalNamespace
    {
    }
}

namespace Tekla.Structures.Model.Operations
{
    /// <summary>
    /// Operations of the running Tekla Structures.
    /// </summary>
    public static class Operation
    {
        /// <summary>
        /// Stand-in only: the last prompt displayed.
        /// </summary>
        public static string LastPrompt { get; internal set; }

        /// <summary>
        /// Shows the prompt in the status bar: the stand-in keeps it and writes it to the console.
        /// </summary>
        public static void DisplayPrompt(string prompt)
        {
            LastPrompt = prompt;
            Console.WriteLine(prompt);
        }
    }
}
