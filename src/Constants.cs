/*
 * Holds shared constants for the plug-in's dialogs: a fixed length limit, a combo box item size,
 * parallel tables of symbol colors and their display names, the list of drawing line types, and a
 * helper that reads the assembly's version.
 */
using System.Drawing;
using Tekla.Structures.Drawing;

namespace FennoDor
{
    public class Constants
    {
        public const int MaxAttributeLength = 79;
        public const int UndefinedLine = 7;
    
        public static Size COLOR_COMBOBOX_ITEM_SIZE = new Size(47, 5);
        
        /// <summary>
        /// Symbol colors by index; entry i pairs with name i in m_SymbolColorComboboxColorNames, so
        /// both arrays must keep the same 14-entry order.
        /// </summary>
        public static Color[] m_SymbolColorComboboxColors = new Color[]
        {
            Color.FromArgb(231, 231, 231),
            Color.Black,
            Color.Red,
            Color.FromArgb(0, 255, 0),
            Color.FromArgb(0, 0, 255),
            Color.FromArgb(0, 255, 255),
            Color.FromArgb(224, 224, 0),
            Color.FromArgb(255, 0, 255),
            Color.FromArgb(128, 64, 64),
            Color.FromArgb(0, 143, 0),
            Color.FromArgb(51, 51, 153),
            Color.FromArgb(0, 128, 128),
            Color.FromArgb(255, 102, 0),
            Color.FromArgb(150, 150, 150)
        };

        public static string[] m_SymbolColorComboboxColorNames = new string[]
        {
            "w_unused",
            "Black",
            "Red",
            "Green",
            "Blue",
            "Cyan",
            "Yellow",
            "Magenta",
            "Brown",
            "Dark Green",
            "Dark Blue",
            "Dark Cyan",
            "Orange",
            "Dark Gray"
        };
        
        /// <summary>
        /// Line types by index; UndefinedLine above equals 7, the index of LineTypes.UndefinedLine
        /// here, so inserting an entry before it would break that match.
        /// </summary>
        public static LineTypes[] m_lineTypes = new[]
        {
            LineTypes.SolidLine,
            LineTypes.DashedLine,
            LineTypes.SlashedLine,
            LineTypes.DashDot,
            LineTypes.DottedLine,
            LineTypes.DashDoubleDot,
            LineTypes.SlashDash,
            LineTypes.UndefinedLine
        };

        /// <summary>
        /// The plug-in's version text, from its assembly.
        /// </summary>
        public static string GetProtectedVersion()
        {
            return typeof(Constants).Assembly.GetName().Version.ToString();
        }
    }
}
