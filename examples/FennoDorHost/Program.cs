/*
 * Builds a one-panel model and a drawing view, gives the plug-in its picks and dialog data, runs
 * it and prints what it left in the view. Main inserts the panel, makes the drawing active and
 * adds the picks before DefineInput is called. Run receives the list that DefineInput returned,
 * and the closing loop lists every object the view then holds.
 */
using System;
using System.Collections.Generic;
using FennoDor;
using pelnovel;
using Tekla.Structures.Drawing;
using Tekla.Structures.Drawing.UI;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Line = Tekla.Structures.Drawing.Line;

namespace FennoDorHost
{
    /// <summary>
    /// Plays Tekla Structures' part for the plug-in on the stand-in: one floor panel in the model, a drawing with
    /// a plan view of it, the user's picks, the plug-in's data as Tekla hands it over; then the plug-in's own
    /// DefineInput and Run.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // The four contour points outline a 6000 by 1200 rectangle at height 3000. Insert
            // comes before the picks because the drawing part picked below is built from
            // panel.Identifier.
            ContourPlate panel = new ContourPlate { Name = "FLOOR PANEL" };
            panel.Profile.ProfileString = "PL220";
            panel.AddContourPoint(new Point(0, 0, 3000));
            panel.AddContourPoint(new Point(6000, 0, 3000));
            panel.AddContourPoint(new Point(6000, 1200, 3000));
            panel.AddContourPoint(new Point(0, 1200, 3000));
            panel.Insert();

            Drawing drawing = new Drawing();
            View planView = new View(drawing, new CoordinateSystem(), 50);
            new DrawingHandler().SetActiveDrawing(drawing);

            Picker.AddPick(new Tekla.Structures.Drawing.Part(planView, panel.Identifier), planView);
            // (3000, 600) is the centre of the panel's outline in XY. The two points that follow
            // share Y = -900.
            Picker.AddPick(new Point(3000, 600, 0), planView);
            Picker.AddPick(new Point(3600, -900, 0), planView);
            Picker.AddPick(new Point(5000, -900, 0), planView);

            PluginData data = new PluginData
            {
                CbMark1UnitsInd = 2,
                CbMark1FormatInd = 6,
                CbMark1PrecisionInd = int.MinValue,
                CbMark1TextProp = string.Empty,
                CbMark2UnitsInd = 2,
                CbMark2FormatInd = 6,
                CbMark2PrecisionInd = int.MinValue,
                CbMark2TextProp = string.Empty,
                CbMark3CreateInd = 0,
                CbMark3RebarPosInd = int.MinValue,
                CbMark3TextProp = string.Empty,
                CbTextMark3Attr = string.Empty,
                CbMark4CreateInd = 1,
                CbMark4RebarPosInd = int.MinValue,
                CbMark4TextProp = string.Empty,
                CbTextMark4Attr = string.Empty,
                Mark1Items = Drawings.GetPartCodeValue(Drawings.DrawingPartMark.AttributePartTypes.Template) + "<>NAME",
                Mark2Items = string.Empty
            };

            FennoDorPlugin plugin = new FennoDorPlugin(data);
            List<Tekla.Structures.Plugins.DrawingPluginBase.InputDefinition> input = plugin.DefineInput();
            Console.WriteLine("Input: " + (input == null ? "none" : input.Count.ToString()));
            plugin.Run(input);

            Console.WriteLine("The view holds:");
            foreach (DrawingObject drawingObject in planView.GetAllObjects())
            {
                // Each object is tried as Text, then as Line. Any other object prints only its
                // type name.
                Text text = drawingObject as Text;
                Line line = drawingObject as Line;
                if (text != null)
                {
                    Console.WriteLine("  Text \"" + text.TextString + "\" at " + text.InsertionPoint);
                }
                else if (line != null)
                {
                    Console.WriteLine("  Line " + line.StartPoint + " - " + line.EndPoint);
                }
                else
                {
                    Console.WriteLine("  " + drawingObject.GetType().Name);
                }
            }
        }
    }
}
