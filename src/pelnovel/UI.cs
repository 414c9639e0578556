using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Windows.Media.Media3D;
using Tekla.Structures.Model.UI;
using Tekla.Structures.Geometry3d;
using Point = Tekla.Structures.Geometry3d.Point;
using Vector = Tekla.Structures.Geometry3d.Vector;
using Button = System.Windows.Controls.Button;
using ButtonBase = System.Windows.Controls.Primitives.ButtonBase;
using Control = System.Windows.Forms.Control;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using KeyEventHandler = System.Windows.Input.KeyEventHandler;

using pelnovel;

namespace pelnovel
{
    /// <summary>
    /// A list of useful UI related functions for showing debug things and use graphics.
    /// </summary>
    public static class UI
    {
        #region GRAPHICS

        /// <summary>
        /// Draw a plane of an existing CoordinateSystem
        /// </summary>
        /// <param name="planeCoord"></param>
        /// <param name="lineColor"></param>
        /// <param name="textColor"></param>
        /// <param name="comment"></param>
        public static void DrawPlane(CoordinateSystem planeCoord, Color lineColor, Color textColor, string comment)
        {
            GraphicsDrawer GD = new GraphicsDrawer();
            // The axes are copied so the Normalize calls below resize the copies and leave the
            // caller's CoordinateSystem unchanged.
            planeCoord = new CoordinateSystem(planeCoord.Origin, new Vector(planeCoord.AxisX), new Vector(planeCoord.AxisY));

            Vector planeNormal = planeCoord.AxisX.Cross(planeCoord.AxisY);
            // Every drawn axis is 1500 model units long, whatever the input length. For example,
            // AxisX (2,0,0) becomes (1500,0,0). Z is the cross product of X and Y.
            planeNormal.Normalize(1500);
            planeCoord.AxisX.Normalize(1500);
            planeCoord.AxisY.Normalize(1500);

            Point PlusX = new Point(planeCoord.Origin + planeCoord.AxisX);
            Point PlusY = new Point(planeCoord.Origin + planeCoord.AxisY);
            Point PlusZ = new Point(planeCoord.Origin + planeNormal);

            GD.DrawLineSegment(planeCoord.Origin, PlusX, lineColor);
            GD.DrawLineSegment(planeCoord.Origin, PlusY, lineColor);
            GD.DrawLineSegment(planeCoord.Origin, PlusZ, lineColor);
            GD.DrawText(PlusX, "X", textColor);
            GD.DrawText(PlusY, "Y", textColor);
            GD.DrawText(PlusZ, "Z", textColor);
            GD.DrawText(planeCoord.Origin, comment, textColor);
        }
        /// <summary>
        /// Draw the global CoordinateSystem with input line and text Color
        /// </summary>
        /// <param name="lineColor"></param>
        /// <param name="textColor"></param>
        public static void DrawPlane(Color lineColor, Color textColor)
        {
            UI.DrawPlane(new CoordinateSystem(), lineColor, textColor, string.Empty);
        }
        /// <summary>
        /// Draw the global CoordinateSystem with red lines and blue text
        /// </summary>
        public static void DrawPlane(string comment)
        {
            UI.DrawPlane(new CoordinateSystem(), UI.red, UI.blue, comment);
        }
        /// <summary>
        /// Draw the input CoordinateSystem with red lines and blue text
        /// </summary>
        public static void DrawPlane(CoordinateSystem planeCoord)
        {
            UI.DrawPlane(planeCoord, UI.red, UI.blue, string.Empty);
        }
        /// <summary>
        /// Draw the global CoordinateSystem with red lines and blue text
        /// </summary>
        public static void DrawPlane()
        {
            UI.DrawPlane(new CoordinateSystem(), red, blue, string.Empty);
        }
        /// <summary>
        /// Draw a point with Red Color
        /// </summary>
        /// <param name="point"></param>
        /// <param name="text"></param>
        public static void DrawPoint(Point point, string text)
        {
            DrawPoint(point, text, red);
        }
        /// <summary>
        /// Draw a point in the 3D Model view
        /// </summary>
        /// <param name="point">The input starting point</param>
        /// <param name="text">The input text show on the point</param>
        /// <param name="textColor"></param>
        public static void DrawPoint(Point point, string text, Color textColor)
        {
            GraphicsDrawer GD = new GraphicsDrawer();

            // The leading space starts the label one character past the point.
            GD.DrawText(point, " " + text, textColor);
        }
        /// <summary>
        /// Draw a line between 2 input points, with text on them, in red
        /// </summary>
        /// <param name="p1">Start Point</param>
        /// <param name="p2">End Point</param>
        /// <param name="comment1">Start PointText</param>
        /// <param name="comment2">End PointText</param>
        public static void DrawLine(Point p1, Point p2, string comment1, string comment2)
        {
            DrawPoint(p1, comment1);
            DrawPoint(p2, comment2);
            DrawLine(p1, p2, UI.red);
        }
        /// <summary>
        /// Draw a line between the Points
        /// </summary>
        /// <param name="p1">Start Point</param>
        /// <param name="p2">End Point</param>
        /// <param name="lineColor"></param>
        public static void DrawLine(Point p1, Point p2, Color lineColor)
        {
            GraphicsDrawer GD = new GraphicsDrawer();
            GD.DrawLineSegment(p1, p2, lineColor);
        }
        /// <summary>
        /// Draw input LineSegment
        /// </summary>
        /// <param name="lineSegment"></param>
        public static void DrawLine(LineSegment lineSegment)
        {
            DrawLine(lineSegment.Point1, lineSegment.Point2, UI.red);
        }
        /// <summary>
        /// Draw a line between 2 input points
        /// </summary>
        /// <param name="lineSegment">The input line segment</param>
        /// <param name="text">Text shown at the center of the line</param>
        public static void DrawLine(LineSegment lineSegment, string text)
        {
            GraphicsDrawer GD = new GraphicsDrawer();
            DrawLine(lineSegment.Point1, lineSegment.Point2, UI.red);
            // The text sits at the midpoint of the segment.
            GD.DrawText(Geo.GetCenterPoint3D(lineSegment.Point1, lineSegment.Point2), " " + text, UI.red);

        }
        /// <summary>
        /// Draw a line between 2 input points, with Color.Red
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        public static void DrawLine(Point p1, Point p2)
        {
            DrawLine(p1, p2, red);
        }

        public static Color black = new Color(0.0, 0.0, 0.0);
        public static Color white = new Color(1.0, 1.0, 1.0);
        public static Color red = new Color(1.0, 0.0, 0.0);
        public static Color green = new Color(0.0, 1.0, 0.0);
        public static Color blue = new Color(0.0, 0.0, 1.0);
        public static Color Pink = new Color(1, 0, 1);
        public static Color purple = new Color(0.3, 0.1, 0.3);

        /// <summary>
        /// Draw the polygon.
        /// </summary>
        /// <param name="polygon"></param>
        /// <param name="color"></param>
        /// <param name="type">Text drawn at the points</param>
        /// <param name="inputText">Text to draw</param>
        /// <param name="offsetX">Offset along X Axis in Model</param>
        /// <param name="offsetY">Offset along Y Axis in Model</param>
        /// <param name="offsetZ">Offset along Z Axis in Model</param>
        public static void DrawPolygon(Tekla.Structures.Model.Polygon polygon, Color color, DrawPolygonTextType type = DrawPolygonTextType.None, string inputText = "", double offsetX = 0, double offsetY = 0, double offsetZ = 0)
        {
            // Both single-element foreach loops run their body exactly once. They only scope the
            // loop variables.
            foreach (ArrayList points in new ArrayList[1] { polygon.Points })
            {
                for (int i = 0; i < points.Count; i++)
                {
                    Point p1 = new Point(points[i] as Point);
                    // The last point connects back to point 0 to close the outline. Four points
                    // give edges 0-1, 1-2, 2-3 and 3-0. An empty list draws nothing.
                    bool last = (i == points.Count - 1);
                    foreach (bool b in new bool[1] { last })
                    {
                        Point p2;
                        if (b)
                        {
                            p2 = new Point(points[0] as Point);
                        }
                        else
                        {
                            p2 = new Point(points[i + 1] as Point);
                        }
                        // Offsets are applied to the new Point copies, so the polygon's stored
                        // points are not moved.
                        p1.X += offsetX;
                        p1.Y += offsetY;
                        p1.Z += offsetZ;

                        p2.X += offsetX;
                        p2.Y += offsetY;
                        p2.Z += offsetZ;

                        UI.DrawLine(p1, p2, color);

                        // Labels go on each edge's start point, so every vertex is labelled once,
                        // with its own index.
                        switch (type)
                        {
                            case DrawPolygonTextType.PointIndex:
                                DrawPoint(p1, i.ToString(), color);
                                break;
                            case DrawPolygonTextType.InputText:
                                DrawPoint(p1, inputText, color);
                                break;
                            case DrawPolygonTextType.InputTextAndPointIndex:
                                DrawPoint(p1, inputText + ", " + i.ToString(), color);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Draw the polygon.
        /// </summary>
        /// <param name="polygon"></param>
        /// <param name="color"></param>
        /// <param name="type">Text drawn at the points</param>
        /// <param name="inputText">Text to draw</param>
        /// <param name="offsetX">Offset along X Axis in Model</param>
        /// <param name="offsetY">Offset along Y Axis in Model</param>
        /// <param name="offsetZ">Offset along Z Axis in Model</param>
        public static void DrawPolygon(List<Point> polygon, Color color, DrawPolygonTextType type = DrawPolygonTextType.None, string inputText = "",
            double offsetX = 0, double offsetY = 0, double offsetZ = 0)
        {
            Tekla.Structures.Model.Polygon model_polygon = Geo.ConvertPolygon(polygon)
                ;
            UI.DrawPolygon(model_polygon, color, type, inputText, offsetX, offsetY, offsetZ);
        }
        /// <summary>
        /// Control the type of text drawn by DrawPolygon in UI class
        /// </summary>
        public enum DrawPolygonTextType
        {
            None,
            PointIndex,
            InputText,
            InputTextAndPointIndex
        }
        /// <summary>
        /// Renders a filled polygon in the 3D Model view.
        /// Attention! This is an internal Tekla.Structures.Model.UI.GraphicsDrawer.DrawFilledPolygon function
        /// </summary>
        /// <param name="polygon">The different points defining the polygon.</param>
        /// <param name="doubleSided">True to draw the polygon from both sides, false otherwise</param>
        public static bool DrawFilledPolygon(Tekla.Structures.Model.Polygon polygon, Color color, bool doubleSided = true)
        {
            return DrawFilledPolygon(Geo.ConvertPolygon(polygon), color, doubleSided);
        }
        /// <summary>
        /// Renders a filled polygon in the 3D Model view.
        /// Attention! This is an internal Tekla.Structures.Model.UI.GraphicsDrawer.DrawFilledPolygon function
        /// </summary>
        /// <param name="polygon">The different points defining the polygon.</param>
        /// <param name="doubleSided">True to draw the polygon from both sides, false otherwise</param>
        public static bool DrawFilledPolygon(List<Point> polygon, Color color, bool doubleSided = true)
        {
            bool result = false;
            try
            {
                // GraphicsDrawer has no public filled-polygon call, so its non-public instance
                // method "Draw" is looked up by reflection and called with (ArrayList, Color). If
                // the lookup finds nothing, the Invoke below throws and the catch returns false
                // instead of propagating.
                MethodInfo miDraw = typeof(Tekla.Structures.Model.UI.GraphicsDrawer).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance); // .Draw(ArrayList, Color)
                Tekla.Structures.Model.UI.GraphicsDrawer gd = new Tekla.Structures.Model.UI.GraphicsDrawer();
                // Works on a copy, so the Reverse below never reorders the caller's list.
                ArrayList poly = new ArrayList(polygon.ToList() as ICollection);
                result = (bool)miDraw.Invoke(gd, new object[] { poly, color });
                if (doubleSided)
                {
                    // Reversing the point order flips the winding, so the second draw puts a face
                    // on the other side. For points A,B,C the second pass draws C,B,A.
                    poly.Reverse();
                    // The result stays true only if both passes return true.
                    result = result && (bool)miDraw.Invoke(gd, new object[] { poly, color });
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                result = false;
            }
            return result;
        }
        #endregion
    }

    /// <summary>
    /// A utility class for dialog help functionality
    /// </summary>
    public class UIHelp
    {
        private string helpFilePath;
        private string helpKeyword;
        private System.Windows.Forms.Form form;
        private System.Windows.Forms.HelpProvider helpProvider;
        private Tekla.Structures.Dialog.UIControls.SaveLoad saveLoad;

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="form">The Form currently running</param>
        /// <param name="helpProvider">The helpProvider of the Form currently</param>
        /// <param name="saveLoad">SaveLoad of the Form currently</param>
        /// <param name="number">The helpKeyword under help file, always .chm file with "er[number]"</param>
        public UIHelp(System.Windows.Forms.Form form, System.Windows.Forms.HelpProvider helpProvider,
            Tekla.Structures.Dialog.UIControls.SaveLoad saveLoad, string number)
        {
            this.form = form;
            // Plugin forms (PluginFormBase) use the help file that covers save/load. Every other
            // form gets the file without it.
            if (this.form is Tekla.Structures.Dialog.PluginFormBase)
            {
                this.helpFilePath = "UI_help_file.chm";
            }
            else
            {
                this.helpFilePath = "UI_help_file_no_saveload.chm";
            }
            this.helpProvider = helpProvider;
            this.saveLoad = saveLoad;
            // The keyword targets an anchor in comp_settings.htm inside the .chm. For number "12"
            // it becomes "html/comp_settings.htm#errmsg12$er12".
            this.helpKeyword = "html/comp_settings.htm" + "#errmsg" + number + "$" + "er" + number;
            // The path is resolved and the provider is set up only when the form loads, so the
            // .chm lookup happens once the form is shown.
            this.form.Load += new EventHandler(this.form_Load);
        }
        /// <summary>
        /// The Constructor
        /// </summary>
        /// <param name="form">The Form currently running</param>
        /// <param name="helpUrl">The Url of Form Source html</param>
        /// <param name="saveLoad">SaveLoad of the Form currently</param>
        public UIHelp(System.Windows.Forms.Form form, string helpUrl, Tekla.Structures.Dialog.UIControls.SaveLoad saveLoad)
        {
            this.form = form;
            this.saveLoad = saveLoad;
            // This constructor uses Tekla help topics through HelpViewer, not a .chm. helpFilePath
            // is never set here.
            this.helpKeyword = helpUrl;
            this.form.Load += new EventHandler(this.form_LoadHelpTopic);
        }
        /// <summary>
        /// The Constructor
        /// </summary>
        /// <param name="form">The Form currently running</param>
        /// <param name="helpProvider">The helpProvider of the Form currently</param>
        /// <param name="number">The helpKeyword under help file, always .chm file with "er[number]"</param>
        public UIHelp(System.Windows.Forms.Form form, System.Windows.Forms.HelpProvider helpProvider, string number) :
            this(form, helpProvider, (Tekla.Structures.Dialog.UIControls.SaveLoad)null, number)
        {
        }
        /// <summary>
        /// The Constructor
        /// </summary>
        /// <param name="window">The WPF window of this Plugin</param>
        /// <param name="number">The helpKeyword under help file, always .chm file with "er[number]"</param>
        public UIHelp(System.Windows.Window window, string number)
        {
            // A null window leaves this object with no handlers attached.
            if (window == null)
                return;

            if (window is Tekla.Structures.Dialog.PluginWindowBase)
                this.helpFilePath = "UI_help_file.chm";
            else
                this.helpFilePath = "UI_help_file_no_saveload.chm";

            this.helpKeyword = "html/comp_settings.htm" + "#errmsg" + number + "$" + "er" + number;

            // This runs right away in the constructor, unlike the WinForms path, which resolves
            // the file in form_Load.
            this.ResolveHelpFilePath();

            // If no help file is found, neither F1 nor the help button is rewired, and the window
            // keeps its default behaviour.
            if (!File.Exists(this.helpFilePath))
            {
                return;
            }

            window.KeyDown += new KeyEventHandler(this.Window_PreviewKeyDown);

            // Every WpfSaveLoad anywhere in the window's logical tree is handled. The tree is
            // copied to a list before any handlers are changed.
            foreach (Tekla.Structures.Dialog.UIControls.WpfSaveLoad saveLoad in UIHelp.FindLogicalChildren<Tekla.Structures.Dialog.UIControls.WpfSaveLoad>((DependencyObject)window).ToList<Tekla.Structures.Dialog.UIControls.WpfSaveLoad>())
            {
                Button btnHelp = UIHelp.FindLogicalChildren<Button>((DependencyObject)saveLoad).
                    Where<Button>((Func<Button, bool>)(button => button.Name == "btnHelp")).FirstOrDefault<Button>();
                if (btnHelp != null)
                {
                    // Removes every Click handler the WpfSaveLoad attached to its help button.
                    // Afterwards only the handler added on the next line opens help.
                    this.RemoveRoutedEventHandlers(btnHelp, ButtonBase.ClickEvent);
                    btnHelp.Click += new RoutedEventHandler(this.Help_Button_Click);
                }
            }
        }
        /// <summary>
        /// The Constructor
        /// </summary>
        /// <param name="helpUrl">The Url of Window source html</param>
        /// <param name="window">The WPF window of this Plugin</param>
        public UIHelp(string helpUrl, System.Windows.Window window)
        {
            // The window variant of the topic-based help. As with the form variant, no .chm path
            // is involved.
            this.helpKeyword = helpUrl;
            if (window == null)
                return;
            window.KeyDown += new KeyEventHandler(this.Window_PreviewKeyDownHelpTopic);
            foreach (Tekla.Structures.Dialog.UIControls.WpfSaveLoad saveLoad in UIHelp.FindLogicalChildren<Tekla.Structures.Dialog.UIControls.WpfSaveLoad>((DependencyObject)window).ToList<Tekla.Structures.Dialog.UIControls.WpfSaveLoad>())
            {
                Button btnHelp = UIHelp.FindLogicalChildren<Button>((DependencyObject)saveLoad).
                    Where<Button>((Func<Button, bool>)(button => button.Name == "btnHelp")).FirstOrDefault<Button>();
                if (btnHelp != null)
                {
                    this.RemoveRoutedEventHandlers(btnHelp, ButtonBase.ClickEvent);
                    btnHelp.Click += new RoutedEventHandler(this.Help_Button_ClickHelpTopic);
                }
            }
        }

        /// <summary>
        /// Depth-first walk of the logical tree. It yields matches at any depth, including matches
        /// nested inside other matches, in tree order.
        /// </summary>
        private static IEnumerable<T> FindLogicalChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            // This is false only for a null argument. Non-DependencyObject children such as
            // strings are skipped below.
            if (depObj is DependencyObject)
            {
                foreach (object obj in LogicalTreeHelper.GetChildren(depObj))
                {
                    if (obj is DependencyObject)
                    {
                        if (obj is T)
                        {
                            yield return (T)obj;
                        }
                        foreach (T logicalChild in UIHelp.FindLogicalChildren<T>(obj as DependencyObject))
                            yield return logicalChild;
                    }
                }
            }
        }

        private RoutedEventHandlerInfo[] GetRoutedEventHandlers(
          UIElement element,
          RoutedEvent routedEvent)
        {
            PropertyInfo property = typeof(UIElement).GetProperty("EventHandlersStore", BindingFlags.Instance | BindingFlags.NonPublic);
            // Reads the non-public EventHandlersStore of the element and calls its
            // GetRoutedEventHandlers through reflection, because WPF has no public way to list the
            // handlers already attached to an event.
            return (RoutedEventHandlerInfo[])property.GetValue((object)element, (object[])null).GetType().GetMethod("GetRoutedEventHandlers", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(property.GetValue((object)element, (object[])null), new object[1]
            {
              (object) routedEvent
            });
        }

        private void RemoveRoutedEventHandlers(Button button, RoutedEvent routedEvent)
        {
            // Each handler is removed through the Click event, one registration at a time.
            foreach (RoutedEventHandlerInfo eventHandlers in this.GetRoutedEventHandlers((UIElement)button, routedEvent))
                button.Click -= (RoutedEventHandler)eventHandlers.Handler;
        }

        private void OpenHelpFile(KeyEventArgs e)
        {
            // Only F1 opens help. Marking the key handled stops it from being processed further.
            if (e.Key != Key.F1)
                return;
            e.Handled = true;
            Help.ShowHelp((Control)null, this.helpFilePath, this.helpKeyword);
        }

        private void form_Load(object sender, EventArgs e)
        {
            // When the file is missing, help is left unconfigured, and the provider and SaveLoad
            // keep their own settings.
            this.ResolveHelpFilePath();

            if (!File.Exists(this.helpFilePath))
                return;

            this.helpProvider.HelpNamespace = this.helpFilePath;
            this.helpProvider.SetHelpNavigator((Control)this.form, HelpNavigator.Topic);
            this.helpProvider.SetHelpKeyword((Control)this.form, this.helpKeyword);
            // With the constructor that takes no SaveLoad, this is null and only the provider is
            // configured.
            if (this.saveLoad == null)
                return;
            this.saveLoad.HelpUrl = this.helpFilePath;
            // SaveLoad gets the same keyword the provider now holds for the form, so its help
            // button and F1 open the same topic.
            this.saveLoad.HelpKeyword = this.helpProvider.GetHelpKeyword((Control)this.form);
        }

        private void form_LoadHelpTopic(object sender, EventArgs e)
        {
            this.form.HelpRequested += new HelpEventHandler(this.Form_HelpRequested);
            // Without a SaveLoad, only the form's own HelpRequested event opens help.
            if (this.saveLoad == null)
                return;
            this.saveLoad.HelpOpenClicked += new EventHandler(this.SaveLoad_HelpOpenClicked);
        }

        private void SaveLoad_HelpOpenClicked(object sender, EventArgs e)
        {
            Tekla.Structures.Dialog.HelpViewer.DisplayHelpTopic(this.helpKeyword);
        }

        private void Form_HelpRequested(object sender, HelpEventArgs e)
        {
            Tekla.Structures.Dialog.HelpViewer.DisplayHelpTopic(this.helpKeyword);
        }

        /// <summary>
        /// Search order: XSDOTNETPATH, then XSBINPATH, then XSMACROPATH\UI_help\En. The first
        /// folder that contains the file wins.
        /// </summary>
        private void ResolveHelpFilePath()
        {
            string folder = string.Empty;
            Misc.GetTeklaAdvancedOption("XSDOTNETPATH", ref folder);
            string path = Path.Combine(folder, this.helpFilePath);
            if (!File.Exists(path))
            {
                Misc.GetTeklaAdvancedOption("XSBINPATH", ref folder);
                path = Path.Combine(folder, this.helpFilePath);
            }
            if (!File.Exists(path))
            {
                Misc.GetTeklaAdvancedOption("XSMACROPATH", ref folder);
                path = Path.Combine(Path.Combine(folder, "UI_help\\En"), this.helpFilePath);
            }

            // If no candidate exists, the last candidate (under the macro path) is kept. Callers
            // check File.Exists before using it.
            this.helpFilePath = path;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            this.OpenHelpFile(e);
        }

        private void Help_Button_Click(object sender, RoutedEventArgs e)
        {
            Help.ShowHelp((Control)null, this.helpFilePath, this.helpKeyword);
        }

        private void Window_PreviewKeyDownHelpTopic(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.F1)
                return;
            e.Handled = true;
            Tekla.Structures.Dialog.HelpViewer.DisplayHelpTopic(this.helpKeyword);
        }

        private void Help_Button_ClickHelpTopic(object sender, RoutedEventArgs e)
        {
            Tekla.Structures.Dialog.HelpViewer.DisplayHelpTopic(this.helpKeyword);
        }
    }
}
