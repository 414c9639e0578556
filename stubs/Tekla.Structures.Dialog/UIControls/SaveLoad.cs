// Stand-in for Tekla Structures' API (Tekla.Structures.Dialog.UIControls), written for this project: Tekla Structures is a CAD host that is not rebuilt.
using System;
using System.Windows.Forms;

namespace Tekla.Structures.Dialog.UIControls
{
    /// <summary>
    /// The save/load bar of a WinForms dialog. The stand-in holds only its help button.
    /// </summary>
    public class SaveLoad : UserControl
    {
        /// <summary>
        /// Creates the bar with its help button.
        /// </summary>
        public SaveLoad()
        {
            Button helpButton = new Button { Name = "btnHelp", Text = "Help", Dock = DockStyle.Right };
            helpButton.Click += (sender, e) => HelpOpenClicked?.Invoke(this, EventArgs.Empty);
            Controls.Add(helpButton);
        }

        /// <summary>
        /// Raised when the help button is clicked.
        /// </summary>
        public event EventHandler HelpOpenClicked;

        /// <summary>
        /// The help file of the dialog.
        /// </summary>
        public string HelpUrl { get; set; }

        /// <summary>
        /// The topic of the dialog in the help file.
        /// </summary>
        public string HelpKeyword { get; set; }
    }
}
