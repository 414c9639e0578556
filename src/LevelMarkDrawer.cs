using System;
using System.Collections.Generic;
using FennoDor;
using Tekla.Structures.Drawing;
using Line = Tekla.Structures.Drawing.Line;
using Part = Tekla.Structures.Model.Part;
using Point = Tekla.Structures.Geometry3d.Point;

/// <summary>
/// Draws a level mark for a model part in a drawing view, all from the constructor: a three-segment
/// leader through the picked points, a rectangular frame on its shelf holding the part's top and
/// bottom elevations, and optional part marks above and below the frame.
/// </summary>
internal class LevelMarkDrawer
{
	public enum MarkDirection
	{
		None,
		RightToLeft,
		LeftToRight
	}

	/// <summary>
	/// Selects whether the Mark1 settings with the solid's highest Z or the Mark2 settings with its
	/// lowest Z are used.
	/// </summary>
	public enum LevelType
	{
		Top,
		Bottom
	}

	private PluginData pluginData;

	private MarkDirection direction;

	/// <summary>
	/// Frame edges in order: start side, top, end side, bottom; the last entry is the bottom edge
	/// that the bottom text and bottom mark use.
	/// </summary>
	private List<Line> frameLines;

	/// <summary>
	/// Lower leg, horizontal shelf, upper leg, in that order; index 1 is the shelf that the frame
	/// and the part marks are built on.
	/// </summary>
	private List<Line> leaderLines;

	private Part part;

	private View view;

	public LevelMarkDrawer(PluginData data, Part modelPart, View drawingView, List<Point> pickedPoints)
	{
		view = drawingView;
		pluginData = data;
		part = modelPart;
		// Makes index 0 the higher pick and index 2 the lower, whatever order they were picked in;
		// index 1 stays the shelf center either way.
		if (pelnovel.Compare.GT(pickedPoints[2].Y, pickedPoints[0].Y))
		{
			pickedPoints.Reverse();
		}
		Point upperEnd = pickedPoints[0];
		Point lowerEnd = pickedPoints[2];
		Point shelfCenter = pickedPoints[1];
		// An upper end lying right of the lower end gives RightToLeft; equal X values give
		// LeftToRight.
		direction = (pelnovel.Compare.LT(lowerEnd.X, upperEnd.X) ? MarkDirection.RightToLeft : MarkDirection.LeftToRight);
		List<Line> list = CreateLeaderLines(upperEnd, lowerEnd, shelfCenter);
		if (list.Count != 3)
		{
			return;
		}
		leaderLines = list;
		// Both texts are first inserted at the origin only so their sizes can be measured; they
		// are reinserted at their frame positions and the measuring copies deleted further down.
		CreateLevelText(LevelType.Top, out var topText, out var topHeight, out var topWidth);
		CreateLevelText(LevelType.Bottom, out var bottomText, out var bottomHeight, out var bottomWidth);
		// The frame is 20% larger than the bigger of the two texts, e.g. text heights 3 and 4 give
		// a half-height of 4.8.
		double frameHalfHeight = (pelnovel.Compare.GT(topHeight, bottomHeight) ? topHeight : bottomHeight) * 1.2;
		double frameWidth = (pelnovel.Compare.GT(topWidth, bottomWidth) ? topWidth : bottomWidth) * 1.2;
		List<Line> list2 = (frameLines = CreateFrameLines(list[1], frameHalfHeight, frameWidth));
		list.ForEach(delegate(Line line)
		{
			line.Insert();
		});
		list2.ForEach(delegate(Line line)
		{
			line.Insert();
		});
		GetLevelTextPoints(list2, out var topTextPoint, out var bottomTextPoint);
		if (!topTextPoint.Equals(null) && !bottomTextPoint.Equals(null))
		{
			new Text(view, topTextPoint, topText.TextString, topText.Attributes).Insert();
			new Text(view, bottomTextPoint, bottomText.TextString, bottomText.Attributes).Insert();
			topText.Delete();
			bottomText.Delete();
			Point centerPoint2D = pelnovel.Geo.GetCenterPoint2D(frameLines[1].StartPoint, frameLines[1].EndPoint);
			Point bottomLineCenter = pelnovel.Geo.GetCenterPoint2D(frameLines[frameLines.Count - 1].StartPoint, frameLines[frameLines.Count - 1].EndPoint);
			// A combo index of 0 means the mark is wanted.
			bool createTopMark = pluginData.CbMark3CreateInd == 0;
			bool createBottomMark = pluginData.CbMark4CreateInd == 0;
			if (createTopMark)
			{
				// The point passed here is replaced inside InsertPartMark by one taken from the
				// frame edge and the mark's text alignment.
				InsertPartMark(pluginData.Mark1Items, pluginData.CbMark3TextProp, pluginData.CbTextMark3Attr, pluginData.CbMark3RebarPosInd, new Point(centerPoint2D.X, centerPoint2D.Y), true);
			}
			if (createBottomMark)
			{
				InsertPartMark(pluginData.Mark2Items, pluginData.CbMark4TextProp, pluginData.CbTextMark4Attr, pluginData.CbMark4RebarPosInd, new Point(bottomLineCenter.X, bottomLineCenter.Y), false);
			}
		}
	}

	public bool InsertValueText(string valueText, int units, int format, int precision, string textAttributesFile, Point insertionPoint)
	{
		Text.TextAttributes textAttributes = new Text.TextAttributes();
		if (valueText != string.Empty)
		{
			textAttributes.LoadAttributes(textAttributesFile);
			pelnovel.Drawings.TextAttribute textAttribute = new pelnovel.Drawings.TextAttribute(units, format, precision);
			double Value = 0.0;
			part.GetReportProperty("WIDTH", ref Value);
			// The number drawn comes from parsing valueText; text that does not parse inserts
			// nothing, and the method returns true in every case.
			if (double.TryParse(valueText, out Value))
			{
				string textString = pelnovel.Drawings.ReturnDimensionValue(view, Value, textAttribute);
				new Text(view, insertionPoint, textString, textAttributes).Insert();
			}
		}
		return true;
	}

	public pelnovel.Drawings.DrawingPartMark InsertPartMark(string items, string textAttributesFile, string positionAttributesFile, int partPosition, Point insertionPoint, bool isTopMark)
	{
		pelnovel.Drawings.DrawingPartMark drawingPartMark = null;
		Text.TextAttributes textAttributes = new Text.TextAttributes();
		textAttributes.LoadAttributes(textAttributesFile);
		drawingPartMark = new pelnovel.Drawings.DrawingPartMark(part, view, items, textAttributesFile, positionAttributesFile, partPosition, "", view.Attributes.Scale);
		// The shelf is oriented so this line runs from lower X to higher X: a RightToLeft shelf
		// already runs that way, a LeftToRight one is reversed.
		Line line = ((direction == MarkDirection.RightToLeft) ? new Line(view, leaderLines[1].StartPoint, leaderLines[1].EndPoint) : new Line(view, leaderLines[1].EndPoint, leaderLines[1].StartPoint));
		double width = drawingPartMark.TotalSize.Width;
		insertionPoint = GetMarkInsertionPoint(textAttributes.Alignment, width, isTopMark);
		// A top mark is lifted one and a quarter mark heights above the top frame edge, a bottom
		// mark lowered a quarter height below the bottom edge.
		if (isTopMark)
		{
			insertionPoint.Y += drawingPartMark.TotalSize.Height + drawingPartMark.TotalSize.Height / 4.0;
		}
		else
		{
			insertionPoint.Y -= drawingPartMark.TotalSize.Height / 4.0;
		}
		drawingPartMark.Draw(line, insertionPoint);
		return drawingPartMark;
	}

	public bool CreateLevelText(LevelType levelType, out Text levelText, out double height, out double width)
	{
		bool result = false;
		Text text = null;
		height = 0.0;
		width = 0.0;
		string textProp = ((levelType == LevelType.Top) ? pluginData.CbMark1TextProp : pluginData.CbMark2TextProp);
		int unitsInd = ((levelType == LevelType.Top) ? pluginData.CbMark1UnitsInd : pluginData.CbMark2UnitsInd);
		int formatInd = ((levelType == LevelType.Top) ? pluginData.CbMark1FormatInd : pluginData.CbMark2FormatInd);
		int precisionInd = ((levelType == LevelType.Top) ? pluginData.CbMark1PrecisionInd : pluginData.CbMark2PrecisionInd);
		// Levels come from the Z range of the part's solid, rounded to three decimals before being
		// formatted with the chosen units, format and precision.
		double topLevel = part.GetSolid().MaximumPoint.Z;
		double bottomLevel = part.GetSolid().MinimumPoint.Z;
		topLevel = Math.Round(topLevel, 3);
		bottomLevel = Math.Round(bottomLevel, 3);
		string valueText = ((levelType == LevelType.Top) ? topLevel.ToString() : bottomLevel.ToString());
		Text.TextAttributes attributes = new Text.TextAttributes(textProp);
		pelnovel.Drawings.TextAttribute valueAttributes = new pelnovel.Drawings.TextAttribute(unitsInd, formatInd, precisionInd);
		double Value = 0.0;
		if (double.TryParse(valueText, out Value))
		{
			valueText = pelnovel.Drawings.ReturnDimensionValue(view, Value, valueAttributes);
			// Only values above zero get a leading plus sign; zero stays unsigned.
			if (pelnovel.Compare.GT(Value, 0.0))
			{
				valueText = "+" + valueText;
			}
			text = new Text(view, new Point(), valueText, attributes);
			text.Insert();
			// Width is read from the object-aligned box and height from the axis-aligned box of
			// the text frame.
			width = text.Attributes.Frame.GetObjectAlignedBoundingBox().Width;
			height = text.Attributes.Frame.GetAxisAlignedBoundingBox().Height;
			result = true;
		}
		levelText = text;
		return result;
	}

	private Point GetMarkInsertionPoint(TextAlignment alignment, double markWidth, bool isTopMark)
	{
		Point result = null;
		Line line = null;
		if (isTopMark)
		{
			// For either direction the chosen frame edge runs from its lower-X corner to its
			// higher-X corner, so Left alignment starts the mark at the left corner, Right
			// alignment ends it flush with the right corner, and any other alignment centers it.
			line = ((direction == MarkDirection.RightToLeft) ? new Line(view, frameLines[1].StartPoint, frameLines[1].EndPoint) : new Line(view, frameLines[1].EndPoint, frameLines[1].StartPoint));
		}
		else
		{
			line = ((direction == MarkDirection.RightToLeft) ? new Line(view, frameLines[frameLines.Count - 1].EndPoint, frameLines[frameLines.Count - 1].StartPoint) : new Line(view, frameLines[frameLines.Count - 1].StartPoint, frameLines[frameLines.Count - 1].EndPoint));
		}
		if (alignment == TextAlignment.Left)
		{
			result = line.StartPoint;
		}
		else if (alignment == TextAlignment.Right)
		{
			result = line.EndPoint;
			result.X -= markWidth;
		}
		else
		{
			result = pelnovel.Geo.GetCenterPoint2D(line.StartPoint, line.EndPoint);
			result.X -= markWidth / 2.0;
		}
		return result;
	}

	private List<Line> CreateLeaderLines(Point upperEnd, Point lowerEnd, Point shelfCenter)
	{
		List<Line> list = new List<Line>();
		double horizontalDistance = ((lowerEnd.X > upperEnd.X) ? (lowerEnd.X - upperEnd.X) : (upperEnd.X - lowerEnd.X));
		Line.LineAttributes lineAttributes = new Line.LineAttributes();
		lineAttributes.Line.Color = DrawingColors.Black;
		Point shelfStart = shelfCenter;
		// The shelf is 20% of the horizontal span: upper X 100 and lower X 0 give RightToLeft,
		// length 20, so the shelf runs from center−10 to center+10 with the lower leg ending at
		// center−10 and the upper leg starting at center+10.
		double shelfLength = 20.0 * horizontalDistance / 100.0;
		// A negative length flips the shelf so that its start always faces the lower leg.
		shelfLength = ((direction == MarkDirection.RightToLeft) ? shelfLength : (-1.0 * shelfLength));
		shelfStart.X -= shelfLength / 2.0;
		Line line2 = new Line(view, lowerEnd, shelfStart, lineAttributes);
		Point shelfEnd = new Point(shelfStart);
		shelfEnd.X = shelfStart.X + shelfLength;
		Line item = new Line(view, shelfStart, shelfEnd, lineAttributes);
		Line item2 = new Line(view, shelfEnd, upperEnd, lineAttributes);
		list.Add(line2);
		list.Add(item);
		list.Add(item2);
		return list;
	}

	private List<Line> CreateFrameLines(Line shelf, double halfHeight, double width)
	{
		List<Line> list = new List<Line>();
		Point startSide = ((direction == MarkDirection.RightToLeft) ? new Point(shelf.StartPoint) : new Point(shelf.EndPoint));
		Point endSide = new Point(startSide);
		// The cast truncates, so a half-height of 4.8 becomes 4 and the frame is 8 high;
		// subtracting this negative value raises the top corners and adding it lowers the bottom
		// corners.
		int minusHalfHeight = -1 * (int)halfHeight;
		Point centerPoint2D = pelnovel.Geo.GetCenterPoint2D(shelf.StartPoint, shelf.EndPoint);
		// With this sign the frame's start side lands on the same side as the shelf start, toward
		// the lower leg, and the frame is centered on the shelf's midpoint.
		int sideSign = ((direction == MarkDirection.RightToLeft) ? 1 : (-1));
		startSide.X = centerPoint2D.X - sideSign * (width / 2.0);
		endSide.X = centerPoint2D.X + sideSign * (width / 2.0);
		Point startTop = new Point(startSide);
		Point startBottom = new Point(startSide);
		Point endTop = new Point(endSide);
		Point endBottom = new Point(endSide);
		startTop.Y -= minusHalfHeight;
		startBottom.Y += minusHalfHeight;
		endTop.Y -= minusHalfHeight;
		endBottom.Y += minusHalfHeight;
		list.Add(new Line(view, startBottom, startTop));
		list.Add(new Line(view, startTop, endTop));
		list.Add(new Line(view, endTop, endBottom));
		list.Add(new Line(view, endBottom, startBottom));
		return list;
	}

	private void GetLevelTextPoints(List<Line> frame, out Point topPoint, out Point bottomPoint)
	{
		Point point = null;
		Point point2 = null;
		if (frame.Count > 1)
		{
			topPoint = pelnovel.Geo.GetCenterPoint2D(frame[1].StartPoint, frame[1].EndPoint);
			bottomPoint = pelnovel.Geo.GetCenterPoint2D(frame[frame.Count - 1].EndPoint, frame[frame.Count - 1].StartPoint);
			// The offset is a quarter of the side edge height; with a side of 8 the top text sits
			// 2 below the top edge and the bottom text 2 above the bottom edge.
			double offset = pelnovel.Geo.GetDistanceBeetveenTwoPoints2D(frame[0].StartPoint, frame[0].EndPoint) / 4.0;
			topPoint.Y -= offset;
			bottomPoint.Y += offset;
		}
		else
		{
			// With fewer than two edges both points are returned as null.
			topPoint = point;
			bottomPoint = point2;
		}
	}
}
