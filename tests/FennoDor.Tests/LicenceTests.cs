/*
 * Runs the licence check against the current user's registry, the serial number dialog and the
 * expiry warning, each shown as a real WinForms form. The malformed licence test writes a value
 * under its own key and deletes the whole key in a finally block, so later tests again find no
 * licence. Find reaches dialog controls by their designer names, and PerformClick simulates the
 * button clicks.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using pelnovel;
using Xunit;

namespace FennoDor.Tests
{
    /// <summary>
    /// The licence check, the serial number dialog it opens and its expiry warning (WinForms, under Xvfb).
    /// </summary>
    public class LicenceTests
    {
        private const string LicenceRegistryPath = @"Software\LicencePlaceholder";

        /// <summary>
        /// Searches child controls recursively; Single throws unless exactly one control has the
        /// name, so a renamed or duplicated control fails the test at once.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        [Fact]
        public void WithNoLicenceInTheRegistryPermissionIsRefused()
        {
            Security security = Security.GetInstance();

            Assert.False(security.ObtainPermission(false));
            // When no licence is stored, the refusal carries an empty message, unlike the
            // malformed case below.
            Assert.Equal(string.Empty, security.returnMessage);
        }

        [Fact]
        public void AMalformedLicenceIsRefusedWithItsReason()
        {
            using (RegistryKey licenceKey = Registry.CurrentUser.CreateSubKey(LicenceRegistryPath))
            {
                licenceKey.SetValue("SYS_LOC_T_LIC_KEY", "not a serial number");
            }
            try
            {
                Security security = Security.GetInstance();

                Assert.False(security.ObtainPermission(false));
                Assert.Equal("The serial number is not valid for this program", security.returnMessage);
            }
            finally
            {
                // Removes the key and everything under it even when an assertion above has failed.
                Registry.CurrentUser.DeleteSubKeyTree(LicenceRegistryPath);
            }
        }

        [Fact]
        public void TheSerialNumberDialogShowsAnIdKeyAndHandsBackTheSerialNumber()
        {
            using (SerialNumberDialog dialog = new SerialNumberDialog())
            {
                dialog.Show();

                Assert.Contains("SerialForm", dialog.Text);
                // After a fixed label, the ID key is two digit groups joined by a hyphen.
                Assert.Matches(new Regex(@"^ID key: \d+-\d+$"), Find<TextBox>(dialog, "textBoxIdKey").Text);

                Find<TextBox>(dialog, "textBox1").Text = "ABC-123";
                // One click on the copy button both hands back the typed serial number and sets
                // the dialog result to OK.
                Find<Button>(dialog, "buttonCopy").PerformClick();

                Assert.Equal("ABC-123", dialog.SerialNumber);
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
            }
        }

        [Fact]
        public void TheExpiryWarningHandsBackItsDoNotShowAgainBox()
        {
            using (MessageBoxDialog dialog = new MessageBoxDialog { MessageText = "The licence expires soon", EmailText = "ID key", TypeOfWarning = "SYS_LOC_T_STARTUP_4" })
            {
                dialog.Show();
                // CheckShow stays false until OK is clicked with the box ticked.
                Assert.False(dialog.CheckShow);

                Find<CheckBox>(dialog, "checkBoxDoNotShow").Checked = true;
                Find<Button>(dialog, "buttonOk").PerformClick();

                Assert.True(dialog.CheckShow);
                // Clicking OK hides the form, which stays undisposed until the using block ends.
                Assert.False(dialog.Visible);
            }
        }
    }
}
