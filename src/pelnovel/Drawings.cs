using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tekla.Structures.Drawing;

using Line = Tekla.Structures.Drawing.Line;
using Part = Tekla.Structures.Model.Part;
using Point = Tekla.Structures.Geometry3d.Point;
using Vector = Tekla.Structures.Geometry3d.Vector;

namespace pelnovel
{
    /// <summary>
    /// Drawing helpers: part marks made of elements and dimension values written in the units,
    /// format and precision that the dialogs offer.
    /// </summary>
    public static class Drawings
    {
        #region Dimension values

        /// <summary>
        /// Millimetres in one unit of the units list: mm, cm, m, ft-in, inch, ft.
        /// </summary>
        private static readonly double[] UnitSizes = { 1.0, 10.0, 1000.0, 25.4, 25.4, 304.8 };

        private const int UNITS_FEET_INCHES = 3;
        private const int UNITS_INCH = 4;
        private const int UNITS_FEET = 5;

        /// <summary>
        /// Decimals of the format list: ###, ###[.#], ###.#, ###[.##], ###.##, ###[.###], ###.###, ### ###/#.
        /// </summary>
        private static readonly int[] FormatDecimals = { 0, 1, 1, 2, 2, 3, 3, 0 };

        /// <summary>
        /// Formats of the format list whose decimals are shown only when they are not zero.
        /// </summary>
        private static readonly bool[] FormatOptionalDecimals = { false, true, false, true, false, true, false, false };

        private const int FORMAT_FRACTION = 7;

        /// <summary>
        /// Rounding steps of the precision list: 0.00 (none), 0.50, 0.33, 0.25, 0.10, 0.01, 1/2, 1/4, 1/8, 1/16.
        /// </summary>
        private static readonly double[] PrecisionSteps = { 0.0, 0.5, 1.0 / 3.0, 0.25, 0.1, 0.01, 0.5, 0.25, 0.125, 0.0625 };

        /// <summary>
        /// How a dimension value is written: indexes into the dialog's units, format and precision lists.
        /// </summary>
        public class TextAttribute
        {
            public TextAttribute(int units, int format, int precision)
            {
                Units = units;
                Format = format;
                Precision = precision;
            }

            public int Units { get; private set; }

            public int Format { get; private set; }

            public int Precision { get; private set; }
        }

        /// <summary>
        /// Returns a value in model millimetres as text in the units, format and precision of the attribute.
        /// </summary>
        /// <param name="view">The view the value is written in.</param>
        /// <param name="value">The value in millimetres.</param>
        /// <param name="attribute">The units, format and precision.</param>
        /// <returns>The text, e.g. 3.000 for 3000 in m with ###.###, or 9'-10 1/8" in ft-in with ### ###/# and 1/16.</returns>
        public static string ReturnDimensionValue(View view, double value, TextAttribute attribute)
        {
            double rounded = RoundValue(Math.Abs(value) / UnitSizes[attribute.Units], attribute);
            string sign = (value < 0.0 && rounded > 0.0) ? "-" : string.Empty;
            switch (attribute.Units)
            {
                case UNITS_FEET_INCHES:
                    double feet = Math.Floor((rounded + 1e-9) / 12.0);
                    return sign + feet.ToString("F0", CultureInfo.InvariantCulture) + "'-" + WriteValue(Math.Max(rounded - feet * 12.0, 0.0), attribute) + "\"";
                case UNITS_INCH:
                    return sign + WriteValue(rounded, attribute) + "\"";
                case UNITS_FEET:
                    return sign + WriteValue(rounded, attribute) + "'";
                default:
                    return sign + WriteValue(rounded, attribute);
            }
        }

        /// <summary>
        /// Rounds a positive value to the precision step and then to the format.
        /// </summary>
        private static double RoundValue(double value, TextAttribute attribute)
        {
            double step = PrecisionSteps[attribute.Precision];
            if (step > 0.0)
            {
                value = Math.Round(value / step, MidpointRounding.AwayFromZero) * step;
            }
            if (attribute.Format == FORMAT_FRACTION)
            {
                double denominator = GetFractionDenominator(attribute);
                return Math.Round(value * denominator, MidpointRounding.AwayFromZero) / denominator;
            }
            return Math.Round(value, FormatDecimals[attribute.Format], MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Returns the denominator of the fractions: the number of precision steps in one unit (1 for no rounding).
        /// </summary>
        private static double GetFractionDenominator(TextAttribute attribute)
        {
            double step = PrecisionSteps[attribute.Precision];
            return (step > 0.0) ? Math.Round(1.0 / step) : 1.0;
        }

        /// <summary>
        /// Writes a rounded positive value in the format of the attribute.
        /// </summary>
        private static string WriteValue(double value, TextAttribute attribute)
        {
            if (attribute.Format == FORMAT_FRACTION)
            {
                int denominator = (int)GetFractionDenominator(attribute);
                int steps = (int)Math.Round(value * denominator, MidpointRounding.AwayFromZero);
                int whole = steps / denominator;
                int numerator = steps % denominator;
                if (numerator == 0)
                {
                    return whole.ToString(CultureInfo.InvariantCulture);
                }
                int divisor = GetGreatestCommonDivisor(numerator, denominator);
                string fraction = (numerator / divisor) + "/" + (denominator / divisor);
                return (whole == 0) ? fraction : whole.ToString(CultureInfo.InvariantCulture) + " " + fraction;
            }
            int decimals = FormatDecimals[attribute.Format];
            if (FormatOptionalDecimals[attribute.Format] && value == Math.Round(value))
            {
                decimals = 0;
            }
            return value.ToString("F" + decimals, CultureInfo.InvariantCulture);
        }

        private static int GetGreatestCommonDivisor(int first, int second)
        {
            return (second == 0) ? first : GetGreatestCommonDivisor(second, first % second);
        }

        #endregion

        #region Part marks

        /// <summary>
        /// Returns the code of an element type: its position in AttributePartTypes, which is also its index in the dialog's list of elements.
        /// </summary>
        public static int GetPartCodeValue(DrawingPartMark.AttributePartTypes partType)
        {
            return (int)partType;
        }

        /// <summary>
        /// Returns the localization key of an element type's name.
        /// </summary>
        public static string GetPartTranslationValue(DrawingPartMark.AttributePartTypes partType)
        {
            return "cs_general_element_" + partType.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// A part mark: the texts and symbols of the elements that the dialog lists in the items string,
        /// with the part's position before or after them, written in a row along a line.
        /// </summary>
        public class DrawingPartMark
        {
            /// <summary>
            /// The element types of a mark, in the order of the dialog's list of elements.
            /// </summary>
            public enum AttributePartTypes
            {
                Length,
                Size,
                Template,
                Text,
                UDA,
                Symbol
            }

            /// <summary>
            /// The width and height of a mark in view units.
            /// </summary>
            public struct MarkSize
            {
                public double Width;
                public double Height;
            }

            /// <summary>
            /// One text or symbol of the mark, with its width in view units.
            /// </summary>
            private class MarkPiece
            {
                public string Text;
                public Text.TextAttributes Attributes;
                public SymbolInfo Symbol;
                public double Width;
                public double Height;
            }

            private const int PART_POSITION_BEFORE = 1;
            private const int PART_POSITION_AFTER = 2;

            private static readonly string[] ElementSeparator = { "~" };
            private static readonly string[] ValueSeparator = { "<>" };
            private static readonly string[] SymbolSeparator = { " - Symbol " };

            private readonly Part part;
            private readonly View view;
            private readonly List<MarkPiece> pieces = new List<MarkPiece>();
            private readonly double gap;

            /// <summary>
            /// Reads the mark's elements and measures it.
            /// </summary>
            /// <param name="part">The model part that the mark belongs to.</param>
            /// <param name="view">The view that the mark is drawn in.</param>
            /// <param name="items">The elements, split by "~", each "code" or "code&lt;&gt;value"; the code of Length and Size may carry ".units.format.precision".</param>
            /// <param name="textAttributes">The text attributes file of the elements' texts.</param>
            /// <param name="attributes">The text attributes file of the part's position.</param>
            /// <param name="partPosition">0 no part position, 1 the part's position before the elements, 2 after them.</param>
            /// <param name="prefix">Text written before the elements.</param>
            /// <param name="scale">The view scale.</param>
            public DrawingPartMark(Part part, View view, string items, string textAttributes, string attributes, int partPosition, string prefix, double scale)
            {
                this.part = part;
                this.view = view;
                Text.TextAttributes elementAttributes = new Text.TextAttributes(textAttributes);
                gap = elementAttributes.Font.Height * scale / 2.0;
                string partPositionText = string.Empty;
                part.GetReportProperty("PART_POS", ref partPositionText);
                if (partPosition == PART_POSITION_BEFORE)
                {
                    AddText(partPositionText, new Text.TextAttributes(attributes));
                }
                string text = prefix;
                foreach (string element in items.Split(ElementSeparator, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] codeAndValue = element.Split(ValueSeparator, StringSplitOptions.None);
                    string[] codeFields = codeAndValue[0].Split('.');
                    string value = (codeAndValue.Length > 1) ? codeAndValue[1] : string.Empty;
                    int code;
                    if (!int.TryParse(codeFields[0], out code))
                    {
                        continue;
                    }
                    if (code == GetPartCodeValue(AttributePartTypes.Symbol))
                    {
                        AddText(text, elementAttributes);
                        text = string.Empty;
                        string[] fileAndIndex = value.Split(SymbolSeparator, StringSplitOptions.None);
                        double symbolSize = elementAttributes.Font.Height * scale;
                        pieces.Add(new MarkPiece { Symbol = new SymbolInfo(fileAndIndex[0], int.Parse(fileAndIndex[1], CultureInfo.InvariantCulture)), Width = symbolSize, Height = symbolSize });
                        continue;
                    }
                    string elementText = GetElementText((AttributePartTypes)code, codeFields, value);
                    text = (text.Length > 0 && elementText.Length > 0) ? text + " " + elementText : text + elementText;
                }
                AddText(text, elementAttributes);
                if (partPosition == PART_POSITION_AFTER)
                {
                    AddText(partPositionText, new Text.TextAttributes(attributes));
                }
                TotalSize = new MarkSize
                {
                    Width = (pieces.Count == 0) ? 0.0 : pieces.Sum(piece => piece.Width) + gap * (pieces.Count - 1),
                    Height = (pieces.Count == 0) ? 0.0 : pieces.Max(piece => piece.Height)
                };
            }

            /// <summary>
            /// The width and height of the mark in view units.
            /// </summary>
            public MarkSize TotalSize { get; private set; }

            /// <summary>
            /// Inserts the mark's texts and symbols into the view, starting at the point and going along the line's direction.
            /// </summary>
            public void Draw(Line line, Point point)
            {
                Vector direction = new Vector(line.EndPoint - line.StartPoint);
                direction.Normalize();
                Point insertionPoint = new Point(point);
                foreach (MarkPiece piece in pieces)
                {
                    if (piece.Symbol != null)
                    {
                        new Symbol(view, new Point(insertionPoint), piece.Symbol).Insert();
                    }
                    else
                    {
                        new Text(view, new Point(insertionPoint), piece.Text, piece.Attributes).Insert();
                    }
                    insertionPoint = new Point(insertionPoint + direction * (piece.Width + gap));
                }
            }

            /// <summary>
            /// Returns the text of one element: the part's length or width, a report or user property, or the element's own text.
            /// </summary>
            private string GetElementText(AttributePartTypes partType, string[] codeFields, string value)
            {
                switch (partType)
                {
                    case AttributePartTypes.Length:
                    case AttributePartTypes.Size:
                        double dimension = 0.0;
                        part.GetReportProperty((partType == AttributePartTypes.Length) ? "LENGTH" : "WIDTH", ref dimension);
                        TextAttribute dimensionAttribute = (codeFields.Length == 4)
                            ? new TextAttribute(int.Parse(codeFields[1]), int.Parse(codeFields[2]), int.Parse(codeFields[3]))
                            : new TextAttribute(0, 0, 0);
                        return ReturnDimensionValue(view, dimension, dimensionAttribute);
                    case AttributePartTypes.Template:
                        return GetProperty(value, true);
                    case AttributePartTypes.UDA:
                        return GetProperty(value, false);
                    default:
                        return value;
                }
            }

            /// <summary>
            /// Returns a report or user property of the part as text, whichever its type.
            /// </summary>
            private string GetProperty(string name, bool isReportProperty)
            {
                string text = string.Empty;
                double number = 0.0;
                int integer = 0;
                if (isReportProperty ? part.GetReportProperty(name, ref text) : part.GetUserProperty(name, ref text))
                {
                    return text;
                }
                if (isReportProperty ? part.GetReportProperty(name, ref number) : part.GetUserProperty(name, ref number))
                {
                    return number.ToString(CultureInfo.InvariantCulture);
                }
                bool found = isReportProperty ? part.GetReportProperty(name, ref integer) : part.GetUserProperty(name, ref integer);
                return found ? integer.ToString(CultureInfo.InvariantCulture) : string.Empty;
            }

            /// <summary>
            /// Adds a text to the mark and measures it in the view through its frame.
            /// </summary>
            private void AddText(string text, Text.TextAttributes attributes)
            {
                if (text.Length == 0)
                {
                    return;
                }
                Text measuredText = new Text(view, new Point(), text, attributes);
                measuredText.Insert();
                double width = measuredText.Attributes.Frame.GetObjectAlignedBoundingBox().Width;
                double height = measuredText.Attributes.Frame.GetAxisAlignedBoundingBox().Height;
                measuredText.Delete();
                pieces.Add(new MarkPiece { Text = text, Attributes = attributes, Width = width, Height = height });
            }
        }

        #endregion
    }
}
