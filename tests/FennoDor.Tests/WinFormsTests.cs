/*
 * Runs the library's WinForms helpers on real forms. Settings are written to a temporary file and
 * read back by a second instance; the colour palette is attached to a text box; the colour table
 * is checked by number; and the help hook is tested on a form. Raise calls protected Control event
 * methods through reflection, so the handlers run as if the user had clicked or asked for help.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using pelnovel;
using Tekla.Structures.Dialog;
using Xunit;

namespace FennoDor.Tests
{
    /// <summary>
    /// The library's WinForms helpers (under Xvfb): the settings file, the colour palette and the dialog help.
    /// </summary>
    public class WinFormsTests
    {
        private static void Raise(Control control, string onEvent, object eventArguments)
        {
            // Finds a non-public instance method on Control by exact name; if the name is wrong
            // GetMethod returns null and the Invoke call throws.
            typeof(Control).GetMethod(onEvent, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new[] { eventArguments });
        }

        [Fact]
        public void SettingsAreReadBackAfterSavingAndReopening()
        {
            string fileName = Path.Combine(Path.GetTempPath(), "FennoDorTests.settings.config");
            // Deleted first so that a file left by an earlier run cannot supply the values;
            // File.Delete does nothing when the file is absent.
            File.Delete(fileName);
            try
            {
                Settings settings = new Settings(fileName);
                settings.Open();
                settings.Write("Name", "FLOOR PANEL");
                settings.Write("Count", 3);
                settings.Write("Visible", true);
                settings.Write("Scale", 2.5);
                // Save must come before reopening, because the second instance reads only what
                // reached the file.
                settings.Save();

                Settings reopened = new Settings(fileName);
                reopened.Open();

                Assert.Equal("FLOOR PANEL", reopened.Read("Name", string.Empty));
                Assert.Equal(3, reopened.Read("Count", 0));
                Assert.True(reopened.Read("Visible", false));
                Assert.Equal(2.5, reopened.Read("Scale", 0.0));
                // A key that was never written returns the default passed in.
                Assert.Equal("none", reopened.Read("Missing", "none"));
            }
            finally
            {
                File.Delete(fileName);
            }
        }

        [Fact]
        public void PickingAColourWritesItsNumberAndShowsItsColour()
        {
            using (FormBase form = new FormBase())
            using (TeklaPalette palette = new TeklaPalette())
            {
                TextBox colourBox = new TextBox { Name = "colour" };
                form.Controls.Add(colourBox);
                palette.Dialog = form;
                palette.UsedTextBox01 = colourBox;
                form.Show();

                // A left click on the text box's colour_cl child control comes before the
                // palette's item 5 is clicked, and that click writes colour number 5 into the box.
                Raise(colourBox.Controls["colour_cl"], "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                palette.Items[5].PerformClick();

                Assert.Equal("5", colourBox.Text);
                // The colour_pl child control shows the colour that the table gives for the chosen
                // number.
                Assert.Equal(TeklaPalette.GetColorFromTeklaColorPallet(5), colourBox.Controls["colour_pl"].BackColor);
            }
        }

        /// <summary>
        /// Numbers below 1 give black, and 15 gives the same colour as 1, so the table starts again
        /// after 14 entries.
        /// </summary>
        [Theory]
        [InlineData(-3, 0, 0, 0)]
        [InlineData(0, 0, 0, 0)]
        [InlineData(1, 157, 157, 169)]
        [InlineData(14, 61, 0, 163)]
        [InlineData(15, 157, 157, 169)]
        public void TheColourTableStartsAgainAfterFourteenColours(int colourNumber, int red, int green, int blue)
        {
            Assert.Equal(Color.FromArgb(red, green, blue).ToArgb(), TeklaPalette.GetColorFromTeklaColorPallet(colourNumber).ToArgb());
        }

        [Fact]
        public void AHelpRequestOnAFormOpensItsTopic()
        {
            using (Form form = new Form())
            {
                // Attaching UIHelp to the form is enough here, so the instance is not kept.
                new UIHelp(form, "html/fennodor.htm#floor_panel_marking", null);
                form.Show();

                // Raising HelpRequested makes the help viewer record the topic that was given to
                // UIHelp.
                Raise(form, "OnHelpRequested", new HelpEventArgs(Point.Empty));

                Assert.Equal("html/fennodor.htm#floor_panel_marking", HelpViewer.LastTopic);
            }
        }
    }
}
