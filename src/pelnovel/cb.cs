using System.Collections.Generic;

namespace pelnovel
{
    /// <summary>
    /// The string table of the program: the names, localization keys, default texts and formats
    /// that the code reads by number.
    /// </summary>
    public static class cb
    {
        #region String table

        private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>
        {
            // FennoDor plug-in: its localization file, the keys of its prompts and the default text properties
            { 87956, "FennoDor" },
            { 89309, "cs_floor_panel_marking_no_active_drawing" },
            { 89334, "cs_floor_panel_marking_pick_panel" },
            { 89222, "cs_floor_panel_marking_pick_point_1" },
            { 89232, "cs_floor_panel_marking_pick_point_2" },
            { 89257, "cs_floor_panel_marking_pick_point_3" },
            { 93555, "standard" },

            // licence check: the allowed company names (separated by ';') and the version
            { 89413, "pelnovel;FennoDor" },
            { 86191, "1.0" },

            // SerialNumberDialog: localization keys and their default texts
            { 93574, "cs_serial_number_id_key" },
            { 93587, "ID key" },
            { 86770, "cs_serial_number_serial_number" },
            { 86671, "Serial number for ID key" },
            { 86674, "cs_serial_number_accept" },
            { 86692, "Accept" },
            { 86699, "cs_serial_number_email_body" },
            { 86887, "Please send me a serial number" },
            { 86794, "cs_serial_number_email_command" },
            { 86828, "licence@example.com?subject=Serial number request&body=" },
            { 86979, "cs_serial_number_email_label" },
            { 87037, "Ask for a serial number by e-mail:" },
            { 93902, "cs_serial_number_title" },
            { 93840, "Enter your serial number in the box below and accept it." },
            { 86077, "cs_serial_number_get_licence" },
            { 86249, "To get a serial number, send this ID key to your supplier:" },
            { 86957, "cs_serial_number_send_email" },
            { 86970, "Send e-mail" },
            { 87116, "cs_serial_number_browser_error_title" },
            { 87151, "The e-mail program could not be started." },
            { 87047, "cs_serial_number_browser_error_1" },
            { 87244, "Please send the ID key shown in this window" },
            { 87176, "cs_serial_number_browser_error_2" },
            { 87217, "by e-mail to licence@example.com." },
            { 86091, "cs_serial_number_archived" },
            { 86017, "No valid licence was found for this program." },

            // SerialNumberDialog: window texts (Security finds the open dialog by "SerialForm"), separators and formats
            { 86404, "SerialForm - Licence registration" },
            { 87648, "SerialForm" },
            { 12916, ": " },
            { 92284, "-" },
            { 87378, "{0}{1}{2}" },
            { 87410, "mailto:" },
            { 87316, "\n\n" },
            { 13217, "\n" },
            { 86365, ":\\" },
            { 87461, "Microsoft Sans Serif" },

            // SerialNumberDialog: control names, resource names and the ID key box's first text
            { 93182, "buttonCopy" },
            { 87312, "textBox1" },
            { 87340, "labelCustomerData" },
            { 87349, "labelIdKey" },
            { 87358, "labelJavaFix" },
            { 87495, "pictureBox1.Image" },
            { 87506, "pictureBox1" },
            { 87523, "buttonClose" },
            { 87542, "tableLayoutPanel1" },
            { 87428, "labelTitle" },
            { 87443, "panel1" },
            { 87452, "panel2" },
            { 87472, "textBoxIdKey" },
            { 87621, "ID key" },
            { 87630, "$this.Icon" },
            { 87635, "SerialNumberDialog" }
        };

        /// <summary>
        /// Returns the string of the number.
        /// </summary>
        /// <param name="id">The number of the string</param>
        /// <returns>The string</returns>
        public static string auh(int id)
        {
            return Strings[id];
        }

        #endregion
    }
}
