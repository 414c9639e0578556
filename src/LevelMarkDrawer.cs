using System;
using System.Collections.Generic;
using FennoDor;
using Tekla.Structures.Drawing;
using Line = Tekla.Structures.Drawing.Line;
using Part = Tekla.Structures.Model.Part;
using Point = Tekla.Structures.Geometry3d.Point;

internal class LevelMarkDrawer
{
	public enum MarkDirection
	{
		None,
		RightToLeft,
		LeftToRight
	}

	public enum LevelType
	{
		Top,
		Bottom
	}

	private PluginData pluginData;

	private MarkDirection direction;

	private List<Line> frameLines;

	private List<Line> leaderLines;

	private Part part;

	private View view;

	public LevelMarkDrawer(PluginData data, Part modelPart, View drawingView, List<Point> pickedPoints)
	{
		view = drawingView;
		pluginData = data;
		part = modelPart;
		if (pelnovel.Compare.GT(pickedPoints[2].Y, pickedPoints[0].Y))
		{
			pickedPoints.Reverse();
		}
		Point upperEnd = pickedPoints[0];
		Point lowerEnd = pickedPoints[2];
		Point shelfCenter = pickedPoints[1];
		direction = (pelnovel.Compare.LT(lowerEnd.X, upperEnd.X) ? MarkDirection.RightToLeft : MarkDirection.LeftToRight);
		List<Line> list = CreateLeaderLines(upperEnd, lowerEnd, shelfCenter);
		if (list.Count != 3)
		{
			return;
		}
		leaderLines = list;
		CreateLevelText(LevelType.Top, out var topText, out var topHeight, out var topWidth);
		CreateLevelText(LevelType.Bottom, out var bottomText, out var bottomHeight, out var bottomWidth);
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
			bool createTopMark = pluginData.CbMark3CreateInd == 0;
			bool createBottomMark = pluginData.CbMark4CreateInd == 0;
			if (createTopMark)
			{
				InsertPartMark(pluginData.Mark1Items, pluginData.CbMark3TextProp, pluginData.CbTextMark3Attr, pluginData.CbMark3RebarPosInd, new Point(centerPoint2D.X, centerPoint2D.Y), true);
			}
			if (createBottomMark)
			{
				InsertPartMark(pluginData.Mark2Items, pluginData.CbMark4TextProp, pluginData.CbTextMark4Attr, pluginData.CbMark4RebarPosInd, new Point(bottomLineCenter.X, bottomLineCenter.Y), false);
			}
		}
	}

	public bool InsertValueText(string a, int c, int d, int m, string o, Point @as)
	{
		Text.TextAttributes textAttributes = new Text.TextAttributes();
		if (a != string.Empty)
		{
			textAttributes.LoadAttributes(o);
			pelnovel.Drawings.TextAttribute textAttribute = new pelnovel.Drawings.TextAttribute(c, d, m);
			double Value = 0.0;
			part.GetReportProperty("WIDTH", ref Value);
			if (double.TryParse(a, out Value))
			{
				string textString = pelnovel.Drawings.ReturnDimensionValue(view, Value, textAttribute);
				new Text(view, @as, textString, textAttributes).Insert();
			}
		}
		return true;
	}

	public pelnovel.Drawings.DrawingPartMark InsertPartMark(string a, string c, string d, int m, Point o, bool @as)
	{
		pelnovel.Drawings.DrawingPartMark drawingPartMark = null;
		Text.TextAttributes textAttributes = new Text.TextAttributes();
		textAttributes.LoadAttributes(c);
		drawingPartMark = new pelnovel.Drawings.DrawingPartMark(part, view, a, c, d, m, "", view.Attributes.Scale);
		Line line = ((direction == MarkDirection.RightToLeft) ? new Line(view, leaderLines[1].StartPoint, leaderLines[1].EndPoint) : new Line(view, leaderLines[1].EndPoint, leaderLines[1].StartPoint));
		double width = drawingPartMark.TotalSize.Width;
		o = GetMarkInsertionPoint(textAttributes.Alignment, width, @as);
		if (@as)
		{
			o.Y += drawingPartMark.TotalSize.Height + drawingPartMark.TotalSize.Height / 4.0;
		}
		else
		{
			o.Y -= drawingPartMark.TotalSize.Height / 4.0;
		}
		drawingPartMark.Draw(line, o);
		return drawingPartMark;
	}

	public bool CreateLevelText(LevelType a, out Text c, out double d, out double m)
	{
		bool result = false;
		Text text = null;
		d = 0.0;
		m = 0.0;
		string textProp = ((a == LevelType.Top) ? pluginData.CbMark1TextProp : pluginData.CbMark2TextProp);
		int unitsInd = ((a == LevelType.Top) ? pluginData.CbMark1UnitsInd : pluginData.CbMark2UnitsInd);
		int formatInd = ((a == LevelType.Top) ? pluginData.CbMark1FormatInd : pluginData.CbMark2FormatInd);
		int precisionInd = ((a == LevelType.Top) ? pluginData.CbMark1PrecisionInd : pluginData.CbMark2PrecisionInd);
		double num2 = part.GetSolid().MaximumPoint.Z;
		double num3 = part.GetSolid().MinimumPoint.Z;
		num2 = Math.Round(num2, 3);
		num3 = Math.Round(num3, 3);
		string text2 = ((a == LevelType.Top) ? num2.ToString() : num3.ToString());
		Text.TextAttributes attributes = new Text.TextAttributes(textProp);
		pelnovel.Drawings.TextAttribute valueAttributes = new pelnovel.Drawings.TextAttribute(unitsInd, formatInd, precisionInd);
		double Value = 0.0;
		if (double.TryParse(text2, out Value))
		{
			text2 = pelnovel.Drawings.ReturnDimensionValue(view, Value, valueAttributes);
			if (pelnovel.Compare.GT(Value, 0.0))
			{
				text2 = "+" + text2;
			}
			text = new Text(view, new Point(), text2, attributes);
			text.Insert();
			m = text.Attributes.Frame.GetObjectAlignedBoundingBox().Width;
			d = text.Attributes.Frame.GetAxisAlignedBoundingBox().Height;
			result = true;
		}
		c = text;
		return result;
	}

	private Point GetMarkInsertionPoint(TextAlignment a, double c, bool d)
	{
		Point result = null;
		Line line = null;
		if (d)
		{
			line = ((direction == MarkDirection.RightToLeft) ? new Line(view, frameLines[1].StartPoint, frameLines[1].EndPoint) : new Line(view, frameLines[1].EndPoint, frameLines[1].StartPoint));
		}
		else
		{
			line = ((direction == MarkDirection.RightToLeft) ? new Line(view, frameLines[frameLines.Count - 1].EndPoint, frameLines[frameLines.Count - 1].StartPoint) : new Line(view, frameLines[frameLines.Count - 1].StartPoint, frameLines[frameLines.Count - 1].EndPoint));
		}
		if (a == TextAlignment.Left)
		{
			result = line.StartPoint;
		}
		else if (a == TextAlignment.Right)
		{
			result = line.EndPoint;
			result.X -= c;
		}
		else
		{
			result = pelnovel.Geo.GetCenterPoint2D(line.StartPoint, line.EndPoint);
			result.X -= c / 2.0;
		}
		return result;
	}

	private List<Line> CreateLeaderLines(Point a, Point c, Point d)
	{
		List<Line> list = new List<Line>();
		double num = ((c.X > a.X) ? (c.X - a.X) : (a.X - c.X));
		Line.LineAttributes lineAttributes = new Line.LineAttributes();
		LineTypeAttributes line = lineAttributes.Line;
		DrawingColors color = DrawingColors.Black;
		line.Color = color;
		Point point = d;
		double num2 = 20.0 * num / 100.0;
		num2 = ((direction == MarkDirection.RightToLeft) ? num2 : (-1.0 * num2));
		point.X -= num2 / 2.0;
		Line line2 = new Line(view, c, point, lineAttributes);
		Point point2 = new Point(point);
		point2.X = point.X + num2;
		Line item = new Line(view, point, point2, lineAttributes);
		Line item2 = new Line(view, point2, a, lineAttributes);
		list.Add(line2);
		list.Add(item);
		list.Add(item2);
		return list;
	}

	private List<Line> CreateFrameLines(Line a, double c, double d)
	{
		List<Line> list = new List<Line>();
		Point point2 = ((direction == MarkDirection.RightToLeft) ? new Point(a.StartPoint) : new Point(a.EndPoint));
		Point point3 = new Point(point2);
		int num4 = -1 * (int)c;
		Point centerPoint2D = pelnovel.Geo.GetCenterPoint2D(a.StartPoint, a.EndPoint);
		int num5 = ((direction == MarkDirection.RightToLeft) ? 1 : (-1));
		point2.X = centerPoint2D.X - (double)num5 * (d / 2.0);
		point3.X = centerPoint2D.X + (double)num5 * (d / 2.0);
		Point point4 = new Point(point2);
		Point point5 = new Point(point2);
		Point point6 = new Point(point3);
		Point point7 = new Point(point3);
		point4.Y -= num4;
		point5.Y += num4;
		point6.Y -= num4;
		point7.Y += num4;
		list.Add(new Line(view, point5, point4));
		list.Add(new Line(view, point4, point6));
		list.Add(new Line(view, point6, point7));
		list.Add(new Line(view, point7, point5));
		return list;
	}

	private void GetLevelTextPoints(List<Line> a, out Point c, out Point d)
	{
		Point point = null;
		Point point2 = null;
		if (a.Count > 1)
		{
			c = pelnovel.Geo.GetCenterPoint2D(a[1].StartPoint, a[1].EndPoint);
			d = pelnovel.Geo.GetCenterPoint2D(a[a.Count - 1].EndPoint, a[a.Count - 1].StartPoint);
			double num = pelnovel.Geo.GetDistanceBeetveenTwoPoints2D(a[0].StartPoint, a[0].EndPoint) / 4.0;
			c.Y -= num;
			d.Y += num;
		}
		else
		{
			c = point;
			d = point2;
		}
	}
}
