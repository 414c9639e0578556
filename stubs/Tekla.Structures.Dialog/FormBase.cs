// Stand-in for Tekla Structures' API (Tekla.Structures.Dialog), written for this project: Tekla Structures is a CAD host that is not rebuilt.
using System.Windows.Forms;

namespace Tekla.Structures.Dialog
{
    /// <summary>
    /// The base of a Tekla Structures WinForms dialog.
    /// </summary>
    public class FormBase : Form
    {
        /// <summary>
        /// Writes the value's text into the control.
        /// </summary>
        /// <param name="control">The control that shows the value</param>
        /// <param name="value">The new value</param>
        public void SetAttributeValue(Control control, object value)
        {
            control.Text = value.ToString();
        }
    }

    /// <summary>
    /// The base of a plug-in's WinForms dialog.
    /// </summary>
    public class PluginFormBase : FormBase
    {
    }
}
