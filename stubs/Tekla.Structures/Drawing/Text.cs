// Stand-in for Tekla Structures' API (Tekla.Structures.Drawing), written for this project:
// Tekla Structures is a CAD host that is not rebuilt here.
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Drawing
{
    /// <summary>
    /// A text in a drawing view.
    /// </summary>
    public class Text : DrawingObject
    {
        #region Fields

        private TextAttributes attributes;

        #endregion Fields
        #region Constructor

        public Text(View view, Point insertionPoint, string text, TextAttributes attributes)
            : base(view)
        {
            InsertionPoint = insertionPoint;
            TextString = text;
            Attributes = attributes;
        }

        #endregion Constructor
        #region Properties

        public string TextString { get; set; }

        public Point InsertionPoint { get; set; }

        /// <summary>
        /// The look of the text; its frame measures this text.
        /// </summary>
        public TextAttributes Attributes
        {
            get
            {
                return attributes;
            }

            set
            {
                attributes = value;
                attributes.Frame.Text = this;
            }
        }

        #endregion Properties
        #region TextAttributes

        /// <summary>
        /// Font, alignment and frame of a text, as read from a text attributes file.
        /// </summary>
        public class TextAttributes
        {
            public TextAttributes()
            {
            }

            public TextAttributes(string attributesFile)
            {
                LoadAttributes(attributesFile);
            }

            public FontAttributes Font { get; set; } = new FontAttributes();

            public TextAlignment Alignment { get; set; } = TextAlignment.Left;

            public Frame Frame { get; } = new Frame();

            /// <summary>
            /// Only the attributes file "standard" is known: it holds the defaults. Other names are not found and keep the defaults.
            /// </summary>
            public bool LoadAttributes(string name)
            {
                return name == "standard";
            }
        }

        #endregion TextAttributes
    }

    public class FontAttributes
    {
        /// <summary>
        /// Height of the characters on paper, in millimetres.
        /// </summary>
        public double Height { get; set; } = 2.5;
    }

    public enum TextAlignment
    {
        Left,
        Right
    }

    /// <summary>
    /// The frame around a text: measures the text it belongs to, in view units.
    /// </summary>
    public class Frame
    {
        internal Frame()
        {
        }

        internal Text Text { get; set; }

        /// <summary>
        /// Each character is 0.8 of the font height wide; the paper size is multiplied by the view scale (1 without a view).
        /// </summary>
        public RectangleBoundingBox GetObjectAlignedBoundingBox()
        {
            double scale = Text.ParentView == null ? 1.0 : Text.ParentView.Attributes.Scale;
            double height = Text.Attributes.Font.Height * scale;
            return new RectangleBoundingBox(Text.TextString.Length * height * 0.8, height);
        }

        /// <summary>
        /// Texts lie horizontal: the same box as the object aligned one.
        /// </summary>
        public RectangleBoundingBox GetAxisAlignedBoundingBox()
        {
            return GetObjectAlignedBoundingBox();
        }
    }

    public class RectangleBoundingBox
    {
        internal RectangleBoundingBox(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; }

        public double Height { get; }
    }
}
