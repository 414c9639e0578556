// Stand-in for Tekla Structures' API (Tekla.Structures.Dialog), written for this project: Tekla Structures is a CAD host that is not rebuilt.
using System.Windows;

namespace Tekla.Structures.Dialog
{
    /// <summary>
    /// The base of a plug-in's WPF dialog. In Tekla Structures its buttons pass the dialog's values to the
    /// plug-in and the selected objects; the stand-in has no Tekla Structures to talk to, so they do nothing.
    /// </summary>
    public class PluginWindowBase : Window
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Creates the dialog window.
        /// </summary>
        public PluginWindowBase()
        {
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Stores the dialog's values for the next run of the plug-in (nothing to store them in here).
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// Reads the values of the selected plug-in into the dialog (nothing selected here).
        /// </summary>
        public void Get()
        {
        }

        /// <summary>
        /// Writes the dialog's values into the selected plug-ins (nothing selected here).
        /// </summary>
        public void Modify()
        {
        }

        /// <summary>
        /// Switches the dialog's filter check boxes on or off (the stand-in leaves them as they are).
        /// </summary>
        public void ToggleSelection()
        {
        }

        #endregion
    }
}
