/*
 * Builds one 6000 x 1200 floor panel at Z 3000 with part position, floor and load properties, plus
 * an active drawing and a 1:50 view, then checks what the level mark code draws into that view.
 * Each check turns the view's lines, texts and symbols into strings through the Write overloads
 * and compares the whole list in order, so the expected order is the drawing order. Other tests
 * cover the dimension value formatter, the part mark elements and their layout, and how the
 * plug-in's input collection handles picks, a missing drawing and a pick sequence broken off
 * early.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FennoDor;
using pelnovel;
using Tekla.Structures;
using Tekla.Structures.Drawing;
using Tekla.Structures.Drawing.Tools;
using Tekla.Structures.Drawing.UI;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.Operations;
using Xunit;

using DrawingPart = Tekla.Structures.Drawing.Part;
using Line = Tekla.Structures.Drawing.Line;

namespace FennoDor.Tests
{
    /// <summary>
    /// The level mark: a floor panel picked in a plan view, its levels and part marks, and the plug-in's input.
    /// </summary>
    public class LevelMarkTests
    {
        private readonly ContourPlate plate;
        private readonly Drawing drawing;
        private readonly View view;

        /// <summary>
        /// xUnit runs this constructor on a fresh instance before each test, so every test starts
        /// from the same panel, drawing and view. The contour at Z 3000 and the PL220 profile match
        /// the +3.000 and +2.780 level texts expected below (3000 - 220 = 2780).
        /// </summary>
        public LevelMarkTests()
        {
            StandIn.Reset();
            plate = new ContourPlate { Name = "PANEL" };
            plate.Profile.ProfileString = "PL220";
            plate.AddContourPoint(new Point(0, 0, 3000));
            plate.AddContourPoint(new Point(6000, 0, 3000));
            plate.AddContourPoint(new Point(6000, 1200, 3000));
            plate.AddContourPoint(new Point(0, 1200, 3000));
            plate.Insert();
            plate.SetUserProperty("PART_POS", "P1");
            plate.SetUserProperty("FLOOR", "F2");
            plate.SetUserProperty("LOAD", 2.5);
            drawing = new Drawing();
            view = new View(drawing, new CoordinateSystem(), 50);
            // Made active so the plug-in's input definition finds an open drawing; the no-drawing
            // test clears it again.
            new DrawingHandler().SetActiveDrawing(drawing);
        }

        /// <summary>
        /// Writes only X and Y, with at most two decimals and the invariant culture, so 2806.25
        /// stays 2806.25 and 2500.0 prints as 2500 on any machine locale.
        /// </summary>
        private static string Write(Point point)
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##},{1:0.##})", point.X, point.Y);
        }

        /// <summary>
        /// Anything that is neither a line nor a text is cast to a symbol, so these tests expect
        /// only those three kinds of object in the view.
        /// </summary>
        private static string Write(DrawingObject drawingObject)
        {
            Line line = drawingObject as Line;
            Text text = drawingObject as Text;
            Symbol symbol = drawingObject as Symbol;
            if (line != null)
            {
                return Write(line.StartPoint) + "-" + Write(line.EndPoint);
            }
            if (text != null)
            {
                return text.TextString + "@" + Write(text.InsertionPoint);
            }
            return symbol.SymbolInfo.SymbolFile + ":" + symbol.SymbolInfo.SymbolIndex + "@" + Write(symbol.InsertionPoint);
        }

        /// <summary>
        /// Keeps the order in which the view returns its objects, because the assertions compare
        /// the lists element by element.
        /// </summary>
        private List<string> Drawn()
        {
            return view.GetAllObjects().Select(Write).ToList();
        }

        /// <summary>
        /// Create index 0 on the fourth mark option lets Mark 2 be drawn, and index 1 leaves it
        /// out; the rest of the drawing is the same in both rows.
        /// </summary>
        [Theory]
        [InlineData(0, true)]
        [InlineData(1, false)]
        public void LevelMarkDrawerDrawsLeaderFrameLevelsAndMarks(int mark2CreateIndex, bool mark2Drawn)
        {
            PluginData data = new PluginData
            {
                CbMark1TextProp = "standard", CbMark2TextProp = "standard",
                CbMark1UnitsInd = 2, CbMark2UnitsInd = 2, CbMark1FormatInd = 6, CbMark2FormatInd = 6,
                CbMark3CreateInd = 0, CbMark4CreateInd = mark2CreateIndex, CbMark3RebarPosInd = 0, CbMark4RebarPosInd = 0,
                CbMark3TextProp = "standard", CbMark4TextProp = "standard", CbTextMark3Attr = "standard", CbTextMark4Attr = "standard",
                Mark1Items = "2<>NAME", Mark2Items = "0<>Length"
            };
            // The expected lines show how the picks are used: the leader runs from the third pick
            // (4000,600) to the right end of a 400-wide shelf centred on the second pick
            // (3000,2500), along the shelf, then on to the first pick (2000,3000).
            List<Point> picks = new List<Point> { new Point(2000, 3000, 0), new Point(3000, 2500, 0), new Point(4000, 600, 0) };

            new LevelMarkDrawer(data, plate, view, picks);

            // The level texts are 600 x 125 at 1:50: the frame is 720 x 300 around the shelf's centre (3000,2500); Mark 1 starts
            // 1.25 mark heights above its top left corner, Mark 2 a quarter below its bottom left corner.
            List<string> expected = new List<string>
            {
                "(4000,600)-(3200,2500)", "(3200,2500)-(2800,2500)", "(2800,2500)-(2000,3000)",
                "(3360,2350)-(3360,2650)", "(3360,2650)-(2640,2650)", "(2640,2650)-(2640,2350)", "(2640,2350)-(3360,2350)",
                "+3.000@(3000,2575)", "+2.780@(3000,2425)", "PANEL@(2640,2806.25)"
            };
            // With marks 125 high, Mark 2 sits at 2350 - 0.25 x 125 = 2318.75 and Mark 1 at 2650 +
            // 1.25 x 125 = 2806.25. The text 6000 is the panel's length, taken from the
            // "0<>Length" item.
            if (mark2Drawn)
            {
                expected.Add("6000@(2640,2318.75)");
            }
            Assert.Equal(expected, Drawn());
        }

        /// <summary>
        /// Each row gives a model value with units, format and precision indices. For example, 2786
        /// with units 2 and format 2 rounds to 2.8, format 6 with precision 5 gives 2.790, and
        /// units 3 turns 3657 into 12'-0".
        /// </summary>
        [Theory]
        [InlineData(3000, 2, 6, 0, "3.000")]
        [InlineData(-220, 2, 6, 0, "-0.220")]
        [InlineData(2780, 0, 0, 0, "2780")]
        [InlineData(3050, 1, 1, 0, "305")]
        [InlineData(3055, 1, 1, 0, "305.5")]
        [InlineData(2786, 2, 2, 0, "2.8")]
        [InlineData(2790, 2, 5, 0, "2.790")]
        [InlineData(2786, 2, 6, 5, "2.790")]
        [InlineData(2780, 2, 4, 1, "3.00")]
        [InlineData(2780, 2, 4, 2, "2.67")]
        [InlineData(2780, 2, 7, 3, "2 3/4")]
        [InlineData(3000, 3, 7, 9, "9'-10 1/8\"")]
        [InlineData(3657, 3, 0, 0, "12'-0\"")]
        [InlineData(2780, 4, 7, 6, "109 1/2\"")]
        [InlineData(3000, 5, 4, 0, "9.84'")]
        public void ReturnDimensionValueWritesUnitsFormatAndPrecision(double value, int units, int format, int precision, string expected)
        {
            Assert.Equal(expected, Drawings.ReturnDimensionValue(view, value, new Drawings.TextAttribute(units, format, precision)));
        }

        [Theory]
        [InlineData("0<>Length~1<>Length", 0, "6000 1200")]
        [InlineData("0.2.6.0<>Length~1.2.4.0<>Length", 0, "6.000 1.20")]
        [InlineData("2<>PROFILE~4<>FLOOR~4<>LOAD~3<>slab", 0, "PL220 F2 2.5 slab")]
        [InlineData("3<>A~5<>xsteel - Symbol 12~3<>B", 0, "A|xsteel:12|B")]
        [InlineData("3<>A", 1, "P1|A")]
        [InlineData("3<>A", 2, "A|P1")]
        public void DrawingPartMarkWritesItsElements(string items, int partPosition, string expected)
        {
            new Drawings.DrawingPartMark(plate, view, items, "standard", "standard", partPosition, "", 50)
                .Draw(new Line(view, new Point(0, 0), new Point(1, 0)), new Point(0, 0));

            // Only the part before @ is compared, so this test ignores where each element lands.
            Assert.Equal(expected, string.Join("|", Drawn().Select(drawn => drawn.Split('@')[0])));
        }

        [Fact]
        public void DrawingPartMarkMeasuresAndLaysOutAlongTheLine()
        {
            Drawings.DrawingPartMark mark = new Drawings.DrawingPartMark(plate, view, "3<>AB~5<>sym - Symbol 1", "standard", "standard", 0, "", 50);

            mark.Draw(new Line(view, new Point(100, 200), new Point(100, 900)), new Point(100, 200));

            // The total width of 387.5 is the text's run plus the symbol's. The symbol starts at
            // 200 + 262.5 = 462.5, so AB takes 262.5 and the symbol takes 125. Along this vertical
            // line the layout advances in Y while X stays at 100.
            Assert.Equal(387.5, mark.TotalSize.Width, 6);
            Assert.Equal(125.0, mark.TotalSize.Height, 6);
            Assert.Equal(new[] { "AB@(100,200)", "sym:1@(100,462.5)" }, Drawn());
        }

        [Fact]
        public void DefineInputTakesThePanelAndThreePoints()
        {
            DrawingPart drawingPart = new DrawingPart(view, plate.Identifier);
            View otherView = new View(drawing, new CoordinateSystem(), 1);
            // The pick made in otherView is left out of the input, so the three points keep their
            // pick order without it.
            Picker.AddPick(drawingPart, view);
            Picker.AddPick(new Point(2000, 3000, 0), view);
            Picker.AddPick(new Point(1, 1, 0), otherView);
            Picker.AddPick(new Point(3000, 2500, 0), view);
            Picker.AddPick(new Point(4000, 600, 0), view);

            List<Tekla.Structures.Plugins.DrawingPluginBase.InputDefinition> input = new FennoDorPlugin(new PluginData()).DefineInput();

            Assert.Equal(4, input.Count);
            // Assert.Same checks that the first definition holds the very drawing part object that
            // was picked.
            Assert.Same(drawingPart, InputDefinitionFactory.GetDrawingObject(input[0]));
            Assert.Equal(new[] { "(2000,3000)", "(3000,2500)", "(4000,600)" }, input.Skip(1).Select(definition => Write(InputDefinitionFactory.GetPoint(definition))));
        }

        [Fact]
        public void DefineInputWithoutActiveDrawingPromptsAndTakesNothing()
        {
            new DrawingHandler().SetActiveDrawing(null);

            // Without an active drawing the result is null, not an empty list, and the user is
            // prompted.
            Assert.Null(new FennoDorPlugin(new PluginData()).DefineInput());
            Assert.Equal("No active drawing: open a drawing first.", Operation.LastPrompt);
        }

        [Fact]
        public void DefineInputBrokenOffKeepsOnlyThePanel()
        {
            // Only one point follows the panel where three are needed, and the input returned
            // holds just the panel.
            Picker.AddPick(new DrawingPart(view, plate.Identifier), view);
            Picker.AddPick(new Point(2000, 3000, 0), view);

            Assert.Single(new FennoDorPlugin(new PluginData()).DefineInput());
        }
    }
}
