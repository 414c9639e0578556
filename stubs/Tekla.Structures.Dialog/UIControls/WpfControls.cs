// Stand-in for Tekla Structures' API (Tekla.Structures.Dialog.UIControls), written for this project: Tekla Structures is a CAD host that is not rebuilt.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Tekla.Structures.Dialog.UIControls
{
    /// <summary>
    /// The save/load bar of a WPF dialog. The stand-in holds only its help button, "btnHelp".
    /// </summary>
    public class WpfSaveLoad : UserControl
    {
        /// <summary>
        /// Creates the bar with its help button.
        /// </summary>
        public WpfSaveLoad()
        {
            Button helpButton = new Button { Name = "btnHelp", Content = "Help", MinWidth = 70 };
            // Stands for Tekla's own help handler, which UIHelp takes off the button to put its own.
            helpButton.Click += (sender, e) => { };
            Content = new StackPanel { Orientation = Orientation.Horizontal, Children = { helpButton } };
        }
    }

    /// <summary>
    /// The Create, Apply and Cancel buttons of a WPF dialog.
    /// </summary>
    public class WpfCreateApplyCancel : UserControl
    {
        /// <summary>
        /// Creates the buttons.
        /// </summary>
        public WpfCreateApplyCancel()
        {
            Content = ButtonBar.Create(("Create", null), ("Apply", null), ("Cancel", null));
        }
    }

    /// <summary>
    /// The OK, Create and Cancel buttons of a WPF dialog.
    /// </summary>
    public class WpfOkCreateCancel : UserControl
    {
        /// <summary>
        /// Creates the buttons.
        /// </summary>
        public WpfOkCreateCancel()
        {
            Content = ButtonBar.Create(("OK", null), ("Create", null), ("Cancel", null));
        }
    }

    /// <summary>
    /// The OK, Apply, Modify, Get, On/off and Cancel buttons of a plug-in's WPF dialog; each raises its event.
    /// </summary>
    public class WpfOkApplyModifyGetOnOffCancel : UserControl
    {
        /// <summary>
        /// Creates the buttons.
        /// </summary>
        public WpfOkApplyModifyGetOnOffCancel()
        {
            Content = ButtonBar.Create(
                ("OK", (sender, e) => OkClicked?.Invoke(this, EventArgs.Empty)),
                ("Apply", (sender, e) => ApplyClicked?.Invoke(this, EventArgs.Empty)),
                ("Modify", (sender, e) => ModifyClicked?.Invoke(this, EventArgs.Empty)),
                ("Get", (sender, e) => GetClicked?.Invoke(this, EventArgs.Empty)),
                ("On/off", (sender, e) => OnOffClicked?.Invoke(this, EventArgs.Empty)),
                ("Cancel", (sender, e) => CancelClicked?.Invoke(this, EventArgs.Empty)));
        }

        #region EVENTS

        /// <summary>Raised by the OK button.</summary>
        public event EventHandler OkClicked;

        /// <summary>Raised by the Apply button.</summary>
        public event EventHandler ApplyClicked;

        /// <summary>Raised by the Modify button.</summary>
        public event EventHandler ModifyClicked;

        /// <summary>Raised by the Get button.</summary>
        public event EventHandler GetClicked;

        /// <summary>Raised by the On/off button.</summary>
        public event EventHandler OnOffClicked;

        /// <summary>Raised by the Cancel button.</summary>
        public event EventHandler CancelClicked;

        #endregion
    }

    /// <summary>
    /// The check box beside a dialog field that says whether Modify writes the field.
    /// </summary>
    public class WpfFilterCheckBox : CheckBox
    {
    }

    /// <summary>
    /// Lays buttons side by side.
    /// </summary>
    internal static class ButtonBar
    {
        /// <summary>
        /// A row of buttons with the given captions; a click calls the button's handler, if it has one.
        /// </summary>
        internal static StackPanel Create(params (string Caption, RoutedEventHandler Click)[] buttons)
        {
            StackPanel bar = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            foreach ((string caption, RoutedEventHandler click) in buttons)
            {
                Button button = new Button { Content = caption, MinWidth = 70, Margin = new Thickness(2) };
                if (click != null)
                {
                    button.Click += click;
                }
                bar.Children.Add(button);
            }
            return bar;
        }
    }
}
