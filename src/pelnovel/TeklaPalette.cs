/*
 * Attaches a color-number picker to up to twenty text boxes on a dialog, using a context menu of
 * fifteen colored swatches numbered 0 to 14. Text boxes and their "black allowed" flags are
 * registered through the numbered properties before the dialog's Load event fires. On Load, each
 * registered box gets a "..." button label that opens the menu and a hidden preview label that
 * shows the color of the number typed into the box. Picking a swatch writes its number into the
 * box, which refreshes the preview through TextChanged, and passes the value to the dialog's
 * SetAttributeValue when the dialog is a FormBase.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime;
using Tekla.Structures.Dialog;


namespace pelnovel
{
    /// <summary>
    /// Two parallel 20-slot arrays pair each registered text box with its black flag, and one
    /// shared menu serves every box. _active_box records which box opened the menu so that a click
    /// on a swatch knows where to write.
    /// </summary>
    public class TeklaPalette : ContextMenuStrip
    {
        #region define colors

        /// <summary>
        /// Swatch colors for the menu items, indexed by color number. Index 0 is black, and indexes
        /// 1 to 14 match what GetColorFromTeklaColorPallet returns for those numbers, so a swatch
        /// and the preview for the same number look alike.
        /// </summary>
        private readonly Color[] palette_colors = new Color[] 
        {
            Color.FromArgb(000, 00, 00), // 0 Black
            Color.FromArgb(157, 157, 169), // 1 Gray
            Color.FromArgb(231, 83,92), // 2 Red   
            Color.FromArgb(91, 151, 35), // 3 Lime
            Color.FromArgb(30, 67, 131), // 4 Blue  
            Color.FromArgb(33, 202, 156), // 5 Teal / Cyan
            Color.FromArgb(255,229,0), // 6 Yellow
            Color.FromArgb(146, 56, 177), // 7 Magenta
            Color.FromArgb(181, 103, 51), // 8 Brown
            Color.FromArgb(192, 41, 141), // 9 Pink
            Color.FromArgb(174, 199, 102), // 10 Green
            Color.FromArgb(12, 138, 207), // 11 Blue
            Color.FromArgb(175, 129, 192), // 12 Indigo
            Color.FromArgb(244, 177, 0), // 13 Orange
            Color.FromArgb(61, 0, 163), // 14 Purple
        };

        /// <summary>
        /// Maps a color number to a preview color. Zero and negative numbers give black. Positive
        /// numbers wrap through fourteen colors with (id - 1) % 14, so black is never repeated
        /// after 0.
        /// </summary>
        public static Color GetColorFromTeklaColorPallet( Int32 colorID)
        {
            Int32 CoID = colorID;

            #region negative and zero colorID

            // Handled before the modulo because a negative remainder would not match any of the
            // cases below.
            if (CoID < 0)
            {
                return Color.Black;
            }

            if (0 == CoID)
            {
                return Color.Black;
            }

            #endregion negative and zero colorID

            // we want a a remainder for colors count 
            // -1 for color shift to left, because color counts from 0
            CoID = (CoID - 1) % 14;

            // color table
            switch (CoID)
            {
                // Numbers 1, 15 and 29 all land here, since (1 - 1) % 14, (15 - 1) % 14 and (29 -
                // 1) % 14 are all 0.
                case 0:
                    return Color.FromArgb(157, 157, 169); // gray

                case 1:
                    return Color.FromArgb(231, 83, 92); // red

                case 2:
                    return Color.FromArgb(91, 151, 35); // lime

                case 3:
                    return Color.FromArgb(30, 67, 131); // blue

                case 4:
                    return Color.FromArgb(33, 202, 156); // teal

                case 5:
                    return Color.FromArgb(255, 229, 0);

                case 6:
                    return Color.FromArgb(146, 56, 177);

                case 7:
                    return Color.FromArgb(181, 103, 51);

                case 8:
                    return Color.FromArgb(192, 41, 141);

                case 9:
                    return Color.FromArgb(174, 199, 102);

                case 10:
                    return Color.FromArgb(12, 138, 207);

                case 11:
                    return Color.FromArgb(175, 129, 192);

                case 12:
                    return Color.FromArgb(244, 177, 0);

                case 13:
                    // Numbers 14 and 28 land here: (14 - 1) % 14 = 13.
                    return Color.FromArgb(61, 0, 163);

                default: // black will be always the default
                    return Color.Black;
            }
        }

        #endregion define colors

        #region declarations

        /// <summary>
        /// Used for both the "..." button label and the preview label, and also as the offset
        /// between them.
        /// </summary>
        private const int width = 20; // width of the color labels inside the text box

        /// <summary>
        /// When null, the labels are never added, because they are created only by the dialog's
        /// Load handler, and nothing is stored.
        /// </summary>
        private Form _dialog;
        /// <summary>
        /// Set when the "..." button is pressed and read when a swatch is clicked. It is null until
        /// a button has been pressed.
        /// </summary>
        private TextBox _active_box; //contains used text box
        private Boolean _use_color; //is color preview active?

        /// <summary>
        /// Registered text boxes by slot; each UsedTextBoxNN property fills slot NN - 1. Empty
        /// slots are skipped on Load.
        /// </summary>
        private TextBox[] _c; 
        /// <summary>
        /// Per-slot flag for whether color 0 (black) may be chosen; slot i belongs to the box in
        /// _c[i].
        /// </summary>
        private Boolean[] _u;

        #endregion declarations

        #region constructor/destructor

        /// <summary>Get new instance of ContextMenuStrip with Tekla color pallete</summary>
        public TeklaPalette()
            : base()
        {
            // Twenty slots, matching the twenty UsedTextBox/UsedBlack property pairs.
            _c = new TextBox[20];
            _u = new Boolean[20];
            _use_color = true;

            // use black colors
            for (int i = 0; i < _u.Length; i++)
            {
                // Black is allowed by default, so a box stays unrestricted unless its UsedBlack
                // property is set to false.
                _u[i] = true;
            }

            // dynamically created items
            for (int i = 0; i != 15; i++) // total colors = 15
            {
                // Creates items 0 to 14, one for each entry in palette_colors. Item index equals
                // color number, which the mouse handler relies on when it hides Items[0] to hide
                // black.
                this.Items.Add(GetMenuItem(i));
            }
        }
        #endregion

        #region properties

        #region dialog and color preview

        /// <summary>
        /// Assigning a form subscribes _action_Dialog_Load to its Load event. The labels are built
        /// only then, so this must be set before the form loads.
        /// </summary>
        [Description("Set used text box.")]
        [DefaultValue("")]
        [Category("pelnovel")]
        public Form Dialog
        {
            get { return _dialog; }
            set
            {
                _dialog = value;
                if (null != value)
                {
                    _dialog.Load += new System.EventHandler(_action_Dialog_Load);
                }
            }
        }

        /// <summary>
        /// When false, typed numbers never show a preview, but the menu still works.
        /// </summary>
        [Description("Show current color.")]
        [DefaultValue(true)]
        [Category("pelnovel")]
        public Boolean ShowColor { set { _use_color = value; } get { return _use_color; } }

        #endregion dialog

        #region various text boxes and corresponding black color use flags

        /// <summary>
        /// Slot 0 of _c. The same pattern runs through UsedTextBox20, which maps to _c[19].
        /// </summary>
        [Category("pelnovel")]
        [Description("Set used text box.")]
        [DefaultValue("")]
        public TextBox UsedTextBox01 { set { _c[0] = value; } get { return _c[0]; } }

        /// <summary>
        /// Slot 0 of _u, paired with UsedTextBox01. When false, the black swatch is hidden for that
        /// box and a typed 0 is replaced by 1.
        /// </summary>
        [Description("Set using of black color.")]
        [DefaultValue(true)]
        [Category("pelnovel")]
        public Boolean UsedBlack01 { set { _u[0] = value; } get { return _u[0]; } }


        [Category("pelnovel")]
        [Description("Set used text box.")]
        [DefaultValue("")]
        public TextBox UsedTextBox02 { set { _c[1] = value; } get { return _c[1]; } }

        [Category("pelnovel")]
        [Description("Set using of black color.")]
        [DefaultValue(true)]
        public Boolean UsedBlack02 { set { _u[1] = value; } get { return _u[1]; } }


        [Description("Set used text box.")]
        [DefaultValue("")]
        [Category("pelnovel")]
        public TextBox UsedTextBox03 { set { _c[2] = value; } get { return _c[2]; } }

        [Category("pelnovel")]
        [Description("Set using of black color.")]
        [DefaultValue(true)]
        public Boolean UsedBlack03 { set { _u[2] = value; } get { return _u[2]; } }


        [Category("pelnovel")]
        [Description("Set used text box.")]
        [DefaultValue("")]
        public TextBox UsedTextBox04 { set { _c[3] = value; } get { return _c[3]; } }

        [Description("Set using of black color.")]
        [DefaultValue(true)]
        [Category("pelnovel")]
        public Boolean UsedBlack04 { set { _u[3] = value; } get { return _u[3]; } }


        [Category("pelnovel")]
        [Description("Set used text box.")]
        [DefaultValue("")]
        public TextBox UsedTextBox05 { set { _c[4] = value; } get { return _c[4]; } }

        [Category("pelnovel")]
        [Description("Set using of black color.")]
        [DefaultValue(true)]
        public Boolean UsedBlack05 { set { _u[4] = value; } get { return _u[4]; } }


        [Description("Set used text box.")]
        [Category("pelnovel")]
        [DefaultValue("")]
        public TextBox UsedTextBox06 { set { _c[5] = value; } get { return _c[5]; } }

        [Description("Set using of black color.")]
        [DefaultValue(true)]
        [Category("pelnovel")]
        public Boolean UsedBlack06 { set { _u[5] = value; } get { return _u[5]; } }


        [DefaultValue("")]
        [Category("pelnovel")]
        [Description("Set used text box.")]
        public TextBox UsedTextBox07 { set { _c[6] = value; } get { return _c[6]; } }

        [Description("Set using of black color.")]
        [DefaultValue(true)]
        [Category("pelnovel")]
        public Boolean UsedBlack07 { set { _u[6] = value; } get { return _u[6]; } }


        [Description("Set used text box.")]
        [DefaultValue("")]
        [Category("pelnovel")]
        public TextBox UsedTextBox08 { set { _c[7] = value; } get { return _c[7]; } }

        [Description("Set using of black color.")]
        [Category("pelnovel")]
        [DefaultValue(true)]
        public Boolean UsedBlack08 { set { _u[7] = value; } get { return _u[7]; } }


        [Description("Set used text box.")]
        [Category("pelnovel")]
        [DefaultValue("")]
        public TextBox UsedTextBox09 { set { _c[8] = value; } get { return _c[8]; } }

        [Description("Set using of black color.")]
        [Category("pelnovel")]
        [DefaultValue(true)]
        public Boolean UsedBlack09 { set { _u[8] = value; } get { return _u[8]; } }


        [DefaultValue("")]
        [Category("pelnovel")]
        [Description("Set used text box.")]
        public TextBox UsedTextBox10 { set { _c[9] = value; } get { return _c[9]; } }

        [DefaultValue(true)]
        [Category("pelnovel")]
        [Description("Set using of black color.")]
        public Boolean UsedBlack10 { set { _u[9] = value; } get { return _u[9]; } }


        [Category("pelnovel")]
        [DefaultValue("")]
        [Description("Set used text box.")]
        public TextBox UsedTextBox11 { set { _c[10] = value; } get { return _c[10]; } }

        [Category("pelnovel")]
        [Description("Set using of black color.")]
        [DefaultValue(true)]
        public Boolean UsedBlack11 { set { _u[10] = value; } get { return _u[10]; } }


        [Category("pelnovel")]
        [Description("Set used text box.")]
        [DefaultValue("")]
        public TextBox UsedTextBox12 { set { _c[11] = value; } get { return _c[11]; } }

        [Category("pelnovel")]
        [DefaultValue(true)]
        [Description("Set using of black color.")]
        public Boolean UsedBlack12 { set { _u[11] = value; } get { return _u[11]; } }


        [Category("pelnovel")]
        [Description("Set used text box.")]
        [DefaultValue("")]
        public TextBox UsedTextBox13 { set { _c[12] = value; } get { return _c[12]; } }

        [Description("Set using of black color.")]
        [Category("pelnovel")]
        [DefaultValue(true)]
        public Boolean UsedBlack13 { set { _u[12] = value; } get { return _u[12]; } }


        [Description("Set used text box.")]
        [Category("pelnovel")]
        [DefaultValue("")]
        public TextBox UsedTextBox14 { set { _c[13] = value; } get { return _c[13]; } }

        [Category("pelnovel")]
        [Description("Set using of black color.")]
        [DefaultValue(true)]
        public Boolean UsedBlack14 { set { _u[13] = value; } get { return _u[13]; } }


        [Category("pelnovel")]
        [DefaultValue("")]
        [Description("Set used text box.")]
        public TextBox UsedTextBox15 { set { _c[14] = value; } get { return _c[14]; } }

        [Description("Set using of black color.")]
        [Category("pelnovel")]
        [DefaultValue(true)]
        public Boolean UsedBlack15 { set { _u[14] = value; } get { return _u[14]; } }


        [Description("Set used text box.")]
        [Category("pelnovel")]
        [DefaultValue("")]
        public TextBox UsedTextBox16 { set { _c[15] = value; } get { return _c[15]; } }

        [Description("Set using of black color.")]
        [Category("pelnovel")]
        [DefaultValue(true)]
        public Boolean UsedBlack16 { set { _u[15] = value; } get { return _u[15]; } }


        [DefaultValue("")]
        [Category("pelnovel")]
        [Description("Set used text box.")]
        public TextBox UsedTextBox17 { set { _c[16] = value; } get { return _c[16]; } }

        [DefaultValue(true)]
        [Category("pelnovel")]
        [Description("Set using of black color.")]
        public Boolean UsedBlack17 { set { _u[16] = value; } get { return _u[16]; } }


        [DefaultValue("")]
        [Category("pelnovel")]
        [Description("Set used text box.")]
        public TextBox UsedTextBox18 { set { _c[17] = value; } get { return _c[17]; } }

        [Category("pelnovel")]
        [Description("Set using of black color.")]
        [DefaultValue(true)]
        public Boolean UsedBlack18 { set { _u[17] = value; } get { return _u[17]; } }


        [Description("Set used text box.")]
        [Category("pelnovel")]
        [DefaultValue("")]
        public TextBox UsedTextBox19 { set { _c[18] = value; } get { return _c[18]; } }

        [Description("Set using of black color.")]
        [DefaultValue(true)]
        [Category("pelnovel")]
        public Boolean UsedBlack19 { set { _u[18] = value; } get { return _u[18]; } }


        [DefaultValue("")]
        [Category("pelnovel")]
        [Description("Set used text box.")]
        public TextBox UsedTextBox20 { set { _c[19] = value; } get { return _c[19]; } }

        [Description("Set using of black color.")]
        [DefaultValue(true)]
        [Category("pelnovel")]
        public Boolean UsedBlack20 { set { _u[19] = value; } get { return _u[19]; } }

        #endregion various text boxes

        #endregion properties

        #region code region created items

        /// <summary>
        /// Builds one swatch item: a 25x25 bitmap filled with palette_colors[colorNum], labeled
        /// "Color N".
        /// </summary>
        ToolStripMenuItem GetMenuItem(int colorNum)
        {
            // create image for menu item
            Bitmap _img = new Bitmap(25,25);
            // The Graphics object and the brush are disposed after filling. The bitmap itself
            // stays alive as the item's image.
            using (Graphics _g = System.Drawing.Graphics.FromImage(_img))
            using (SolidBrush _brush = new SolidBrush(palette_colors[colorNum]))
                _g.FillRectangle(_brush, 0, 0, 25, 25);

            // create menu item 
            ToolStripMenuItem _item = new ToolStripMenuItem("Color " + colorNum.ToString(), _img);
            _item.Name = "Color" + colorNum.ToString();
            // The color number is kept in Tag; the click handler writes Tag.ToString() into the
            // active box.
            _item.Tag = colorNum;
            _item.AutoSize = false;
            // and add event handler
            _item.Click += new System.EventHandler(this._ItemClick);

            return _item;
        }

        /// <summary>
        /// Handles a swatch click. Writing the text raises TextChanged on the box, which updates
        /// the preview before the value is stored.
        /// </summary>
        private void _ItemClick(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem)
            {
                ToolStripMenuItem _item = sender as ToolStripMenuItem;
                
                // set text into box
                _active_box.Text = _item.Tag.ToString();

                // store_colors / update_dialog
                _store_text(_active_box, _item.Tag.ToString());
            }
        }

        #endregion code region created items

        /// <summary>
        /// Passes the box and value to the dialog's SetAttributeValue. It does nothing when no
        /// dialog is set or the dialog is not a FormBase.
        /// </summary>
        void _store_text(TextBox box, String color)
        {
            if (null != _dialog)
            {
                if (_dialog is FormBase)
                {
                    ((FormBase)_dialog).SetAttributeValue(box, color);
                }
            }
        }

        #region color preview

        /// <summary>
        /// Places two labels inside the box: a "..." button that opens the menu and a hidden
        /// preview label next to it. It also hooks TextChanged so the preview follows edits.
        /// </summary>
        private void _add_label(TextBox box)
        {
            Int32 i_shift;
            Int32 i_direction;

            // For right-aligned text the labels go at the left edge, with the preview to the right
            // of the button, so the labels do not cover the text.
            if (box.TextAlign == HorizontalAlignment.Right)
            {
                i_shift = 0;
                i_direction = +1;
            }
            else // left or center
            {
                // For a left- or center-aligned box 100 pixels wide, the button sits at x = 80 and
                // the preview at 80 - 20 = 60, to its left.
                i_shift = box.Width - width;
                i_direction = -1;
            }

            Label _lc = new Label();
            // Making the box the parent lets the mouse handler recover the box through Parent.
            _lc.Parent = box;
            // The "_cl" and "_pl" suffixes on the box name are how the preview is found again in
            // _action_txt_changed.
            _lc.Name = box.Name + "_cl";
            _lc.TextAlign = ContentAlignment.MiddleCenter;
            _lc.Font = new System.Drawing.Font("Microsoft Sans Serif", 08.0F, FontStyle.Bold);
            _lc.Text = "..."; //mouse press
            _lc.BackColor = SystemColors.ButtonFace;
            _lc.Size = new Size(width, box.Height - 4);
            _lc.Location = new Point(i_shift, 0);
            _lc.Cursor = Cursors.Default;
            // A click on this label opens the shared menu for this box.
            _lc.MouseClick += new MouseEventHandler(_action_mouse_press);
            

            Label _lp = new Label();
            _lp.Parent = box;
            _lp.Name = box.Name + "_pl";
            _lp.Text = String.Empty;
            _lp.BackColor = SystemColors.Window;
            _lp.Size = new Size(width, box.Height - 4);
            // The preview is offset by one button width, in i_direction, from the button.
            _lp.Location = new Point(i_shift + (_lc.Width * i_direction), 0);
            _lp.Cursor = Cursors.Default;
            _lp.BorderStyle = BorderStyle.FixedSingle;
            // Hidden until the box holds a number of zero or more and ShowColor is on.
            _lp.Visible = false;

            // Each Load adds another subscription, so loading the same dialog again makes the
            // handler run more than once per edit.
            box.TextChanged += new System.EventHandler(_action_txt_changed);
        }

        /// <summary>
        /// Adapts the TextChanged event to the box-based overload below.
        /// </summary>
        private void _action_txt_changed(Object sender, EventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox _tb = sender as TextBox;
                
                _action_txt_changed(_tb);
            }
        }

        /// <summary>
        /// Refreshes one box's preview from its text. It does nothing if the box has no "_pl"
        /// label, for example before Load.
        /// </summary>
        private void _action_txt_changed(TextBox box)
        {
            // Searches the box's child controls, including nested ones, by the name given in
            // _add_label.
            Control[] _found = box.Controls.Find(box.Name + "_pl", true); // find panel
            if (0 != _found.Length)
            {
                Label _lp = _found[0] as Label;
                Int32 color;
                // Non-numeric text, or ShowColor off, hides the preview. If black is not allowed,
                // a 0 is rewritten to 1 and stored; setting the text re-enters this method, which
                // then shows color 1. Negative numbers hide the preview.
                if (_use_color && Int32.TryParse(box.Text, out color))
                {
                    // patch for Tekla automatic labels
                    if (!_is_black(box) && 0 == color) { color = 1; box.Text = color.ToString(); _store_text(box, color.ToString()); }
                    else if (color >= 0)
                    {
                        // Zero shows black; positive values go through the (id - 1) % 14 mapping.
                        _lp.Visible = true;
                        _lp.BackColor = GetColorFromTeklaColorPallet(color);
                    }
                    else
                    {
                        _lp.Visible = false;
                    }
                }
                else
                {
                    _lp.Visible = false;
                }
            }
        }

        /// <summary>rearange color_menu width according to attached textbox width</summary>
        void _rearange(TextBox a_box)
        {
            // The menu matches the box width, with a floor of 85 pixels.
            Int32 i_pallete_width = a_box.Width;

            // set minimum width
            this.AutoSize = false;
            // Keeps the menu from becoming narrower than 85 pixels for small boxes.
            if (85 > i_pallete_width)
            {
                i_pallete_width = 85;
            }

            // The sum of item heights plus 4 pixels, which leaves room for the menu's border.
            Int32 i_height = 4; // total height
            foreach (ToolStripItem item in this.Items)
            {
                // resize items against text box width
                item.Size = new Size(i_pallete_width - 1, item.Height);

                // and increemnt total height
                i_height = i_height + item.Height;
            }

            // resize context menu
            this.Size = new Size(i_pallete_width, i_height);
        }

        /// <summary>
        /// Opens the menu for the box that owns the clicked "..." label. The menu is resized and
        /// black is shown or hidden first, so each box sees its own layout.
        /// </summary>
        private void _action_mouse_press(Object sender, MouseEventArgs mev)
        {
            // The sender is always the "_cl" label created in _add_label, whose parent is the text
            // box.
            TextBox sender_box = ((Label)sender).Parent as TextBox;

            // rearange pallet before any show!
            _rearange(sender_box);
            // mark_black_option
            ((ToolStripMenuItem)this.Items[0]).Visible = _is_black(sender_box);
            
            // here is a trick. We use _active_box only in event handler for color selecting, so we can use it as current color indicator here
            _active_box = sender_box;

            // Shows the menu just below the box: 2 pixels left and 2 pixels above its bottom edge,
            // so it overlaps the border.
            this.Show(sender_box, new Point(-2, sender_box.Size.Height - 2));
        }

        /// <summary>
        /// Looks up the box's black flag. A box that is not registered counts as allowing black.
        /// </summary>
        private bool _is_black(TextBox box)
        {
            // Starts at true so that a box found in no slot allows black.
            Boolean _ret = true;

            for (Int32 i = 0; i < _c.Length; i++)
            {
                // The loop does not stop at a match, so if one box fills several slots, the flag
                // of the last slot wins.
                if (_c[i] == box) { _ret = _u[i]; }
            }

            return _ret;
        }

        /// <summary>
        /// Runs once per Load. It adds the labels to every registered box, then shows previews only
        /// for boxes that already hold text.
        /// </summary>
        private void _action_Dialog_Load(Object sender, EventArgs e)
        {
            for (Int32 i = 0; i < _c.Length; i++)
            {
                if (null != _c[i])
                {
                    this._add_label(_c[i]); // add labels no matter
                    // A blank box keeps its preview hidden. A box with text goes through the same
                    // path as an edit, including the rewrite of 0 to 1.
                    if (!String.IsNullOrWhiteSpace(_c[i].Text))
                    {
                        this._action_txt_changed(_c[i]); // show colors only if has text
                    }
                }
            }
        }

        #endregion color preview
    }

}
