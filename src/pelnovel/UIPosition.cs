/*
 * Saves and restores where a Windows Forms form or WPF window sits on a multi-monitor desktop,
 * using per-user registry values. The constructors hook the window's events: on load (or first
 * content render for WPF) the saved offset and monitor name are read, clamped to that monitor's
 * working area and applied. Each location change shifts the current position and state into the
 * "saved" fields and then records the new ones, so the previous position survives a minimize. On
 * deactivation or close, checkTopWindow writes the position relative to the current monitor's
 * working area, together with that monitor's device name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows;
using Microsoft.Win32;
using Point = System.Drawing.Point;

namespace pelnovel
{
    public class UIPosition
    {

        /// <summary>
        /// Base registry path under HKEY_CURRENT_USER; the per-window name from InitRegistryName is
        /// appended directly to it.
        /// </summary>
        private const string REGKEY = "SOFTWARE\\Tekla\\RENVARIO";

        /// <summary>
        /// Typed as Enum so it can hold either a FormWindowState or a WPF WindowState, depending on
        /// which window is wrapped.
        /// </summary>
        private Enum _window_state;

        private Form _winform;
        /// <summary>
        /// Most recent position seen by the location-changed handler, in screen coordinates.
        /// </summary>
        private Point _winform_coords;
        private string _winform_registry;
        /// <summary>
        /// Position and state from one location change earlier; checkTopWindow falls back to these
        /// when the window is minimized.
        /// </summary>
        private Point _winform_saved_location;
        private Enum _winform_saved_state;
        
        private System.Windows.Window _wpfwindow;

        /// <summary>
        /// Allows sizable Windows Forms to keep it's last position and form state on different monitors.
        /// </summary>
        /// <param name="dialog">Active System.Forms.Form</param>
        /// <param name="enambleFixedSize">If true user will be unable to maximize the dialog.</param>
        public UIPosition(Form dialog, bool enambleFixedSize = true) : this()
        {
            _winform = dialog;

            // The registry name must be set before any handler runs, because load and close both
            // use it.
            InitRegistryName();

            _winform.FormClosed += _winform_FormClosed;
            _winform.Load       += _winform_OnLoad;
            _winform.Deactivate += _winform_OnDeactivate;
            _winform.LocationChanged += _winform_locationchanged;

            // Passing false leaves the form resizable; otherwise its current size becomes both its
            // minimum and its maximum.
            if (!enambleFixedSize) return;

            FixedSize();
        }
        
        /// <summary>
        /// Allows sizable WPF Windows to keep it's last position and form state on different monitors.
        /// </summary>
        /// <param name="wpfWindow">Active System.Windows.Window</param>
        public UIPosition(Window wpfWindow) : this()
        {
            _wpfwindow = wpfWindow;

            // A null window gets no registry name and no event handlers, so the instance does
            // nothing.
            if (_wpfwindow == null) return;

            InitRegistryName();

            _wpfwindow.Closed         += _wpf_OnClosed;
            _wpfwindow.ContentRendered+= _wpf_OnContentRendered;
            _wpfwindow.Deactivated    += _wpf_OnDeactivated;
            _wpfwindow.LocationChanged+= _wpf_locationchanged;
        }

        private UIPosition()
        {
            _winform_registry = string.Empty;
            _wpfwindow = null;
            _winform = null;
            _winform_coords = new Point();
            _winform_saved_location = new Point();
        }



        /// <summary>
        /// Converts the WPF window's double-valued bounds to a System.Drawing rectangle by
        /// truncating each value to int.
        /// </summary>
        private static Rectangle winformBounds(Window window)
        {
            return new System.Drawing.Rectangle((int)window.Left, (int)window.Top, (int)window.Width, (int)window.Height);
        }

        /// <summary>
        /// Picks the monitor that contains the window's top-left corner, not the one holding most
        /// of the window.
        /// </summary>
        private static Screen getwinformScreen(Window window)
        {
            return Screen.FromPoint(new System.Drawing.Point((int)window.Left, (int)window.Top));
        }

        private void _winform_OnDeactivate(object sender, EventArgs e)
        {
            checkTopWindow();
        }

        private void _winform_FormClosed(Object sender, FormClosedEventArgs e)
        {
            checkTopWindow();
        }

        private void InitRegistryName()
        {
            _winform_registry = string.Empty;

            if (_winform != null)
            {
                // For a form this yields a string such as "MyApp.MainForm, Text: Settings".
                _winform_registry = _winform.TopLevelControl.ToString();
            }
            else
            {
                _winform_registry = _wpfwindow.ToString();
            }
            // Keeps only the text before the first comma, so the example above becomes
            // "MyApp.MainForm" and a caption change does not alter the key.
            _winform_registry = _winform_registry.Split(',')[0];
        }

        private void _winform_locationchanged(object sender, EventArgs e)
        {

            // Need to remember not only the form location, but its state as well.
            _winform_saved_location = _winform_coords;
            // The old values are copied before being overwritten, so the saved fields always lag
            // one move behind the current ones.
            _winform_saved_state = _window_state;

            if (_winform != null)
            {
                if (_winform != null)
                    _winform_coords = _winform.Location;

                // WindowState is read here along with the location, because minimizing also raises
                // LocationChanged.
                _window_state = _winform.FindForm().WindowState;

                return;
            }

            // WPF Left and Top are doubles, so they are truncated to int.
            _winform_coords = new Point((int)_wpfwindow.Left, (int)_wpfwindow.Top);
            _window_state = _wpfwindow.WindowState;
        }

        // Called from OnLoad method.
        private void _winform_OnLoad(object sender, EventArgs e)
        {
            // Restores the position first; the state fields are then seeded so the first location
            // change has a valid previous state.
            ChangeWinFormPosition();

            if (_winform != null)
            {
                if (_winform != null)
                {
                    _winform_saved_state = _winform.FindForm().WindowState;
                    _window_state = _winform.FindForm().WindowState;
                }
                return;
            }

            // Need to remember not only the form location, but its state as well.
            _winform_saved_state = _wpfwindow.WindowState;
            _window_state = _wpfwindow.WindowState;
        }

        // Reads location and window state from registry.
        private bool ReadCoordsFromRegistry(string name, ref Point coords, ref string screenName)
        {
            // Any failure, including a missing Left or Top value (unboxing null to int throws), is
            // caught and reported as false.
            var return_code = false;

            try
            {
                using (var AppRegKey = Registry.CurrentUser.OpenSubKey(REGKEY + name))
                {
                    if (AppRegKey == null)
                        return false;

                    coords.X = (int)AppRegKey.GetValue("Left");
                    coords.Y = (int)AppRegKey.GetValue("Top");
                    screenName = (string)AppRegKey.GetValue("ScreenName");

                    // A key without a screen name is treated as absent, so the caller uses the
                    // default position.
                    if (screenName == null)
                        return false;

                    return_code = true;
                }
            }
            catch (Exception) { return_code = false; }
            return (return_code);

        }

        private void checkTopWindow()
        {
            bool needResetWinSize = false;

            // A minimized window's reported location is not a usable on-screen position, so the
            // earlier saved one is used instead.
            if ((_winform != null && _winform.WindowState == FormWindowState.Minimized) ||
                (_wpfwindow != null && _wpfwindow.WindowState == WindowState.Minimized))
            {
                // Nothing is written when there is no earlier position (a saved point of exactly
                // 0,0 also counts as none) or when it was itself recorded while minimized. Both
                // enum types are checked because the field is typed as Enum.
                if (_winform_saved_location.IsEmpty ||
                    Equals(_winform_saved_state, FormWindowState.Minimized) ||
                    Equals(_winform_saved_state, WindowState.Minimized))
                    return;

                needResetWinSize = true;
            }

            Rectangle winsize;

            var currentScreen = Screen.PrimaryScreen;

            if (_winform!= null)
            {
                // For a form the monitor comes from Screen.FromControl.
                winsize = Screen.GetWorkingArea(_winform);
                currentScreen = Screen.FromControl(_winform);
            }
            else
            {
                winsize = winformBounds(_wpfwindow);
                currentScreen = getwinformScreen(_wpfwindow);
            }

            Point winform_coords = new Point();

            if (needResetWinSize)
            {
                // Coordinates are stored relative to the monitor's working area: a window at
                // X=2000 on a monitor whose area starts at 1920 is saved as X=80.
                winform_coords = new Point(_winform_saved_location.X - currentScreen.WorkingArea.Left,
                                           _winform_saved_location.Y - currentScreen.WorkingArea.Top);
            }
            else
            {
                if (_winform != null)
                {
                    winform_coords = new Point(_winform.Location.X - currentScreen.WorkingArea.Left,
                                               _winform.Location.Y - currentScreen.WorkingArea.Top);
                }
                else
                {
                    winform_coords = new Point((int)_wpfwindow.Left - currentScreen.WorkingArea.Left,
                                               (int)_wpfwindow.Top - currentScreen.WorkingArea.Top);
                }
            }
            
            // Saving current winform parameters to registry
            WriteCoordsToRegistry(_winform_registry, winform_coords, currentScreen);
        }

        private bool WriteCoordsToRegistry(string name, Point coords, Screen screen)
        {
            var return_code = false;

            try
            {
                // CreateSubKey opens the key or creates it, so the first save needs no setup.
                using (var reg = Registry.CurrentUser.CreateSubKey(REGKEY + name))
                {
                    reg.SetValue("Left", coords.X);
                    reg.SetValue("Top", coords.Y);
                    // The device name lets the restore step find the same monitor again.
                    reg.SetValue("ScreenName", screen.DeviceName);
                }
                return_code = true;
            }
            catch (Exception) { return_code = false; }
            return (return_code);
        }

        private void ChangeWinFormPosition()
        {
            Screen[] monitor = Screen.AllScreens;

            // With no monitors reported, the window keeps whatever position it already has.
            if (monitor.Length < 1)
                return;

            int winform_height;
            int winform_width;
            Screen currentScreen;

            int borderThreshold = 20;

            // Receives the stored offset; if the read fails it keeps this default of one fifth of
            // the primary working area.
            Point windowForm_size = new Point(Screen.PrimaryScreen.WorkingArea.Width/5, 
                                              Screen.PrimaryScreen.WorkingArea.Height/5);

            // Position actually applied. With a 1920x1040 primary working area and no saved data
            // it is (384, 208), offset by that area's top-left corner.
            Point windowForm_default_size = new Point(Screen.PrimaryScreen.WorkingArea.Width/5,
                                                      Screen.PrimaryScreen.WorkingArea.Height/5);

            winform_height = Screen.PrimaryScreen.WorkingArea.Height;
            winform_width = Screen.PrimaryScreen.WorkingArea.Width;
            currentScreen = Screen.PrimaryScreen;


            String screenNameMem = String.Empty;

            // The saved offset is accepted only when the saved monitor is still attached;
            // otherwise the one-fifth default on the primary monitor is used.
            bool success_f = ReadCoordsFromRegistry(_winform_registry, ref windowForm_size, ref screenNameMem);

            if (success_f)
            {
                var screenFound = false;
                foreach (Screen s in monitor)
                {
                    // A match switches the clamping bounds and final offset to that monitor's
                    // working area.
                    if (s.DeviceName.Equals(screenNameMem))
                    {
                        screenFound = true;

                        winform_height = s.WorkingArea.Height;
                        winform_width = s.WorkingArea.Width;
                        currentScreen = s;
                        windowForm_default_size = windowForm_size;
                    }
                }
                if (!screenFound)
                {
                    screenNameMem = monitor[0].DeviceName;
                }

                // Calculate new position to make sure it's on screen:
                if (windowForm_default_size.X > winform_width - borderThreshold)
                {
                    // window off right of screen, so move to right edge
                    if (_winform != null)
                    {
                        // Right-edge example: on a 1920-wide area a saved X of 1910 is above 1900,
                        // so a 400-wide form is placed at 1520.
                        windowForm_default_size.X = winform_width - _winform.Width;
                    }
                    else
                    {
                        windowForm_default_size.X = winform_width - (int)_wpfwindow.Width;
                    }

                }
                else if (windowForm_default_size.X < 0 - borderThreshold)
                {
                    // window off left of screen, so move to left edge
                    windowForm_default_size.X = 0;
                }

                // Vertical position calculate now:

                if (windowForm_default_size.Y > winform_height - borderThreshold)
                {
                    // window off bottom of screen, so move to bottom edge
                    if (_winform != null)
                    {
                        windowForm_default_size.Y = winform_height - _winform.Height;
                    }
                    else
                    {
                        windowForm_default_size.Y = winform_height - (int)_wpfwindow.Height;
                    }
                }
                else if (windowForm_default_size.Y < 0 - borderThreshold)
                {
                    // Window off top of screen, so move to top
                    windowForm_default_size.Y = 0;
                }
            }

            // Converts the monitor-relative offset back to virtual-desktop coordinates, for
            // example adding 1920 for a monitor to the right of the primary.
            windowForm_default_size.X += currentScreen.WorkingArea.Left;
            windowForm_default_size.Y += currentScreen.WorkingArea.Top;

            if (_winform != null)
            {
                // Setting Location raises LocationChanged, which records this position as the
                // current one.
                _winform.Location = windowForm_default_size;
            }
            else
            {
                _wpfwindow.Left = windowForm_default_size.X;
                _wpfwindow.Top = windowForm_default_size.Y;
            }
        }

        private void FixedSize()
        {
            if (_winform != null)
            {
                // Equal minimum and maximum sizes stop the user from resizing the form.
                _winform.MinimumSize = _winform.Size;
                _winform.MaximumSize = _winform.Size;
            }
            else
            {
                _wpfwindow.MinHeight = _wpfwindow.Height;
                _wpfwindow.MinWidth = _wpfwindow.Width;
                _wpfwindow.MaxHeight = _wpfwindow.Height;
                _wpfwindow.MaxWidth = _wpfwindow.Width;
            }
        }

        
        // Event handlers start here:
        private void _wpf_OnClosed(Object sender, EventArgs e)
        {
            // The close handler ignores its arguments, so a reason of None is passed only to
            // satisfy the signature.
            _winform_FormClosed(sender, new FormClosedEventArgs(CloseReason.None));
        }

        private void _wpf_OnContentRendered(Object sender, EventArgs e)
        {
            // ContentRendered stands in for the WinForms Load event, so restoring happens once the
            // window has content and a size.
            _winform_OnLoad(sender, e);
        }

        private void _wpf_OnDeactivated(Object sender, EventArgs e)
        {
            _winform_OnDeactivate(sender, e);
        }

        private void _wpf_locationchanged(Object sender, EventArgs e)
        {
            _winform_locationchanged(sender, e);
        }

    }
}
