using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace pelnovel
{
    /// <summary>
    /// This class handles the opperations neccesary to ensure program security
    /// by requiring serial numbers for the use of this program
    /// </summary>
    public class Security
    {
        #region Global Properties

        public string returnMessage;

        #endregion

        #region Variables

        // program identifying variables
        private static string regPath;
        private static Security security;

        private static string regSecName;
        private static Settings regLicence;

        // record localization settings
        private CSLocalization localization;

        //Private Variabe
        private string regKeyFileName;
        private String NoteVal;

        private bool PersistNoteVal;
        private bool PersistProgramNameStatus;
        private bool PersistVersionNumberStatus;
        private List<String> SecretCompanyNameList;

        private string SecretProgramNameVal;
        private string SecretVersionNumberVal;

        // variables part of this object
        private string serialNumber = string.Empty;
        private SerialNumberDialog serialNumberDialog = null;

        // registry and settings value names
        private static readonly string[] SYS_LOC_T_LIC_KEY = { "SYS_LOC_T_LIC_KEY", "SYS_LOC_T_LIC_KEY_FILE" };
        private const string SYS_LOC_T_PRODUCTNAME = "SYS_LOC_T_PRODUCTNAME";
        private const string SYS_LOC_T_PRODUCTVERSION = "SYS_LOC_T_PRODUCTVERSION";
        private const string SYS_LOC_T_NOTE = "SYS_LOC_T_NOTE";
        private const string SYS_LOC_T_STARTUP_1 = "SYS_LOC_T_STARTUP_1";
        private const string SYS_LOC_T_STARTUP_2 = "SYS_LOC_T_STARTUP_2";
        private const string SYS_LOC_T_STARTUP_3 = "SYS_LOC_T_STARTUP_3";
        private const string SYS_LOC_T_STARTUP_4 = "SYS_LOC_T_STARTUP_4";
        private const string SYS_LOC_T_STARTUP_5 = "SYS_LOC_T_STARTUP_5";
        private const string SYS_HELP_LOC = "SYS_HELP_LOC";
        private const string SYS_LOC_T_DEFAULT = "SYS_LOC_T_DEFAULT";
        private const string SYS_LOC_T_NO_EXPIRY = "SYS_LOC_T_NO_EXPIRY";

        // string constants
        private string[] SYS_LOC_T_DOESNOT = { "SYS_LOC_T_DOESNOT", "SYS_LOC_T_DOESNOT" };
        private string[] SYS_LOC_T_DAY = { "SYS_LOC_T_DAY", "SYS_LOC_T_DAY" };
        private string[] SYS_LOC_T_RUN_LEFT = { "SYS_LOC_T_RUN_LEFT", "SYS_LOC_T_RUN_LEFT" };
        private string[] SYS_LOC_T_EXPIRE = { "SYS_LOC_T_EXPIRE", "SYS_LOC_T_EXPIRE" };
        private string[] SYS_LOC_T_INVALID = { "SYS_LOC_T_INVALID", "SYS_LOC_T_INVALID" };
        private string[] SYS_LOC_T_SYSTEMERROR = { "SYS_LOC_T_SYSTEMERROR", "SYS_LOC_T_SYSTEMERROR" };
        private string[] SYS_LOC_T_EXPIRES_TODAY = { "SYS_LOC_T_EXPIRES_TODAY", "SYS_LOC_T_EXPIRES_TODAY" };
        private string[] SYS_LOC_T_EXPIRED = { "SYS_LOC_T_EXPIRED", "SYS_LOC_T_EXPIRED" };
        private string[] SYS_LOC_T_VALID = { "SYS_LOC_T_VALID", "SYS_LOC_T_VALID" };
        private string[] SYS_LOC_T_EXPIRED_ON = { "SYS_LOC_T_EXPIRED_ON", "SYS_LOC_T_EXPIRED_ON" };
        private string[] SYS_LOC_T_INVALID_LOCATION = { "SYS_LOC_T_INVALID_LOCATION", "SYS_LOC_T_INVALID_LOCATION" };

        #endregion

        // -------------------------------------------------
        // API FUNCTIONS
        // -------------------------------------------------
        // we need to identify if the serial number dialog
        // already exists and bring it to focus
        [DllImport("USER32.DLL")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        // wee need to be able to get the serial number
        // out of the control directory
        // which can be linked to be any writable drive on the computer
        [DllImport("kernel32.dll")]
        private static extern long GetVolumeInformation(
            string PathName,
            StringBuilder VolumeNameBuffer,
            uint VolumeNameSize,
            ref uint VolumeSerialNumber,
            ref uint MaximumComponentLength,
            ref uint FileSystemFlags,
            StringBuilder FileSystemNameBuffer,
            uint FileSystemNameSize);

        // -------------------------------------------------
        // PRIVATE CONSTRUCTORS/DESTRUCTORS
        // -------------------------------------------------
        private Security()
        {
            Reset();
            localization = new CSLocalization("");
        }

        static Security()
        {
            // The licence settings object is shared by all instances and starts on the default
            // file name.
            regSecName = "LicenceSettings.ini";
            regPath = @"Software\LicencePlaceholder";
            regLicence = new Settings(regSecName);
        }

        // name of the licence settings file
        public string LicenceFileName
        {
            set
            {
                regKeyFileName = value;

                regLicence.FileName = value;
            }
        }

        public string Note
        {
            get { return NoteVal; }
            set { NoteVal = value; }
        }

        public bool PersistNote
        {
            set { PersistNoteVal = value; }
        }

        public bool PersistProgramName
        {
            set { PersistProgramNameStatus = value; }
        }

        public bool PersistVersionNumber
        {
            set { PersistVersionNumberStatus = value; }
        }

        public string PublicProgramName { get; set; }

        public string PublicVersionNumber { get; set; }

        public string SecretProgramNameString
        {
            set { SecretProgramNameVal = value; }
        }

        public string SecretVersionNumberString
        {
            set { SecretVersionNumberVal = value; }
        }

        public static Security GetInstance()
        {
            // Created on the first call; every later call returns the same object.
            if (security == null) security = new Security();

            return security;
        }

        /// <summary>
        /// Returns true only when a serial stored for the current user passes openSerialNumber.
        /// Otherwise, if showWindows is set, the serial dialog is shown on a background thread.
        /// </summary>
        public bool ObtainPermission(bool showWindows = true)
        {
            bool right = false;

            // reset our stuff
            serialNumber = string.Empty;
            returnMessage = string.Empty;
            try
            {
                //fill our list of allowed company names
                string[] tempString = SecretProgramNameVal.Split(';');
                // Allowed names come from the ';'-separated SecretProgramNameString.
                SecretCompanyNameList.AddRange(tempString);

                if (ReadRegistryPerUser())
                {
                    right = openSerialNumber(serialNumber, showWindows);
                }


                // start a thread to make sure we can get the dialog up and focused
                if (!right & showWindows)
                {
                    var tr = new Thread(SimpleThread);
                    tr.Start(showWindows);
                    right = false;
                }
            }
            catch
            {
            }

            return right;
        }

        /// <summary>
        /// Replaces the name list, so names added by earlier ObtainPermission calls are dropped.
        /// </summary>
        public void Reset()
        {
            PersistProgramNameStatus = false;
            PersistVersionNumberStatus = false;
            PersistNoteVal = false;

            regKeyFileName = string.Empty;
            SecretProgramNameVal = string.Empty;
            SecretVersionNumberVal = string.Empty;
            PublicProgramName = string.Empty;
            PublicVersionNumber = string.Empty;
            NoteVal = string.Empty;
            returnMessage = string.Empty;
            SecretCompanyNameList = new List<string>();
            serialNumber = string.Empty;
        }

        // -------------------------
        // PRIVATE FUNCTIONS
        // -------------------------

        /// <summary>
        /// This is the main function of the entire program 
        /// it checks the serial number provided in the string
        /// to see if it complies to the rules set in the programming
        /// </summary>
        private bool openSerialNumber(string inStr, bool showWindows)
        {
            try
            {
                string[] mapInStr = decryptString(inStr).Split(';');

                // Both dates stay at MaxValue for serials without an expiry, and are then never
                // compared.
                DateTime today = DateTime.MaxValue;
                DateTime expirydate = DateTime.MaxValue;

                // input must hold more than two entries
                if (mapInStr.Length <= 2)
                {
                    returnMessage = localization.GetText(SYS_LOC_T_EXPIRED_ON[0], SYS_LOC_T_EXPIRED_ON[1]);
                    return false;
                }

                // The last entry must match a code derived from the volume serial of the program's
                // drive, so a serial only works from that drive.
                if (!isTamperCodeValid("SN Format", "Wrong SN Format", mapInStr[mapInStr.Length - 1]))
                {
                    returnMessage = localization.GetText(SYS_LOC_T_INVALID[0], SYS_LOC_T_INVALID[1]);
                    return false;
                }

                // the last entry holds the tamper code, the one before it
                // the expiry date (DD.MM.YYYY) or the marker for no expiry

                // get current date
                if (mapInStr[mapInStr.Length - 2] != SYS_LOC_T_NO_EXPIRY)
                {
                    today = ServerTime.getTime();
                    var intarr = new int[3];
                    var dates = mapInStr[mapInStr.Length - 2].Split('.');

                    // The date is DD.MM.YYYY, so intarr holds day, month, year. Fewer than three
                    // parts, or non-numeric parts, throw here, and the catch below reports the
                    // serial as invalid.
                    for (int iter = 0; iter < 3; iter++) intarr[iter] = Convert.ToInt32(dates[iter]);

                    // create as date
                    expirydate = new DateTime(intarr[2], intarr[1], intarr[0]);

                    // comparison
                    if (today > expirydate)
                    {
                        returnMessage =
                            localization.GetText(SYS_LOC_T_EXPIRED[0], SYS_LOC_T_EXPIRED[1]) + ": "
                            + mapInStr[mapInStr.Length - 2];
                        return false;
                    }
                }

                // compare against our company name list
                for (int index = 0; index < mapInStr.Length - 2; index++)
                {
                    string currInserialNumber = mapInStr[index];
                    bool found = false;
                    foreach (var t in SecretCompanyNameList)
                    {
                        if (!(t.CompareTo(currInserialNumber) == 0)) continue;

                        found = true;
                        break;
                    }

                    // The company name found, or we are looking for a general serial number
                    if (found || currInserialNumber == SYS_LOC_T_DEFAULT)
                    {
                        if (mapInStr[mapInStr.Length - 2] != SYS_LOC_T_NO_EXPIRY && showWindows)
                        {
                            returnMessage =
                                localization.GetText(SYS_LOC_T_EXPIRE[0], SYS_LOC_T_EXPIRE[1]) + ": " +
                                mapInStr[mapInStr.Length - 2];
                            // Only reached when the serial carries an expiry date and windows are
                            // allowed.
                            displayExpiresMessage(today, expirydate);
                        }
                        else if (showWindows) returnMessage = localization.GetText(SYS_LOC_T_VALID[0], SYS_LOC_T_VALID[1]);

                        return true;
                    }
                }
            }
            catch (Exception)
            {
                returnMessage = localization.GetText(SYS_LOC_T_INVALID[0], SYS_LOC_T_INVALID[1]);
                return false;
            }

            // No name entry matched.
            returnMessage = localization.GetText(SYS_LOC_T_EXPIRED_ON[0], SYS_LOC_T_EXPIRED_ON[1]);
            return false;
        }

        private string decryptString(string instr)
        {
            const string keyStr = "KEY_PLACEHOLDER";
            string resultStr = "";

            // An empty serial decodes to empty, which the length check in openSerialNumber then
            // rejects.
            if (instr == string.Empty) return resultStr;

            // Each character is shifted back by the matching key character, repeating the key. For
            // printable ASCII in input and key, the result always falls in 32..125. For example,
            // input 40 with key 120 gives 40+94-120-32 = -18, which is below 32 and wraps to
            // -18+94 = 76.
            for (int i = 0; i < instr.Length; i++)
            {
                // Matrix addition
                int stringEnc = instr[i] + 94 - keyStr[i % keyStr.Length] - 32;

                // Only read non-special characters
                if (stringEnc < 32) stringEnc = stringEnc + 126 - 32;
                else if (stringEnc >= 126) stringEnc = stringEnc - 126 + 32;

                resultStr += Convert.ToChar(stringEnc).ToString(CultureInfo.InvariantCulture);
            }

            return resultStr;
        }

        /// <summary>
        /// Check if the file exists where it is supposed to be
        /// </summary>
        private bool checkNow24FileExists()
        {
            return File.Exists(serialFilePath());
        }

        /// <summary>
        /// The location of the serial file
        /// </summary>
        private string serialFilePath()
        {
            // The licence file is always looked up next to the executable.
            return Application.StartupPath + Path.DirectorySeparatorChar + setSerialFileLocation();
        }

        /// <summary>
        /// if there is no filename for the file, we fall back to the default settings file name
        /// </summary>
        private string setSerialFileLocation()
        {
            // An empty file name falls back to the default settings file name, and that fallback
            // is stored.
            if (regKeyFileName.Length == 0) regKeyFileName = regSecName;

            return regKeyFileName;
        }

        private string expiresString(DateTime today, DateTime expirydate)
        {
            var ts = expirydate - today;
            // Partial days are truncated. With more than one day left the run-left text follows
            // the number; with one day or fewer, the single-day text and a period follow it.
            int days = (int) ts.TotalDays;

            return localization.GetText(SYS_LOC_T_EXPIRES_TODAY[0], SYS_LOC_T_EXPIRES_TODAY[1]) + ": " +
                   days.ToString() + ": " + ((days > 1) ? localization.GetText(SYS_LOC_T_RUN_LEFT[0], SYS_LOC_T_RUN_LEFT[1])
                                                        : localization.GetText(SYS_LOC_T_DAY[0], SYS_LOC_T_DAY[1]) + ".");
        }

        #region Volume ID's / Web Identifers

        /// <summary>
        /// Get the Volume Identifier of a drive
        /// </summary>
        private uint getDriveVolumeSerialInt(string drive)
        {
            var volumeSer = new uint();
            var maxComponentLength = new uint();
            var fileSystemFlags = new uint();

            // Buffers to get info
            var volBuffer = new StringBuilder(256);
            var fileSystemBuffer = new StringBuilder(256);

            // the drive is needed in the form "C:\"
            drive += ":\\";

            // apparently sometimes this just errors out, set it to 0, or it cant be read
            try
            {
                // The return value is ignored. If the call fails without throwing, volumeSer keeps
                // its initial 0.
                GetVolumeInformation(drive, volBuffer,
                    (uint) volBuffer.Capacity, ref volumeSer, ref maxComponentLength,
                    ref fileSystemFlags, fileSystemBuffer, (uint) fileSystemBuffer.Capacity);
            }
            catch
            {
                volumeSer = 0;
            }

            return volumeSer;
        }

        /// <summary>
        /// Checks the tamper code of a serial number against
        /// the volume identifier of the drive the program runs from
        /// </summary>
        private bool isTamperCodeValid(string SYS_LOC_T_FORMAT_LOC, string SYS_LOC_T_FORMAT_BAD, string inStr)
        {
            var dirInfo = new DirectoryInfo(Application.StartupPath);
            bool valid = false;

            string drive = dirInfo.Root.ToString();
            var driveReadIn = drive[0].ToString(CultureInfo.InvariantCulture);

            try
            {
                uint driveID = getDriveVolumeSerialInt(driveReadIn);
                // uint arithmetic is unchecked by default, so a serial below 1964 wraps around. An
                // unreadable drive (serial 0) gives 4294965332.
                uint time = driveID - 1964;
                // Takes the last four decimal digits of time. If time has fewer than four digits,
                // Substring throws and the catch reports the code as invalid.
                int interval = int.Parse(time.ToString().Substring(time.ToString().Length - 4, 4)) * 7;
                int timeDecrypted = interval;

                SYS_LOC_T_FORMAT_LOC = SYS_LOC_T_FORMAT_LOC.ToUpper();
                // Only the first character of the second argument goes into the seed. Changing
                // either literal at the call site changes every valid code.
                string seed = SYS_LOC_T_FORMAT_LOC + SYS_LOC_T_FORMAT_BAD.Substring(0, 1);

                int checksum = 0;
                for (int i = 0; i < seed.Length; i++) checksum += seed[i];

                // uint minus int is computed as long, so a small time can give a negative value,
                // and its hex form is then 16 digits. Worked example: volume serial 12345678 gives
                // time 12343714, interval 3714*7 = 25998, and checksum 737 for "SN FORMATW". The
                // first part is then 12343714-25998-2211 = 12315505, which is BBEB71.
                string code = (time - timeDecrypted - 3 * checksum).ToString("X");
                // The suffix undoes the *7 to get the last four digits back. With the numbers
                // above, 3714*4 + 5*737 = 18541, which is 486D, so the expected code is "BBEB71
                // 486D".
                string codeSuffix = (timeDecrypted / 7 * 4 + 5 * checksum).ToString("X");
                code = code + " " + codeSuffix;
                code = code.ToUpper();

                // The comparison ignores case because both sides are upper-cased. The two parts
                // must be separated by exactly one space.
                string compare = inStr.ToUpper();
                if (code.CompareTo(compare) == 0) valid = true;
            }
            catch
            {
                valid = false;
            }

            return valid;
        }

        #endregion

        #region DE/Registry Functions

        /// <summary>
        /// Read in the registry/settings file
        /// </summary>
        private bool ReadConfigFile()
        {
            string filePath = serialFilePath();

            regLicence.FileName = filePath;

            // watch for null reference exception, if it doesnt exist then it cant read it
            if (File.Exists(filePath))
            {
                regLicence.Open();

                // all we need to read here is the license key
                serialNumber = regLicence.Read(SYS_LOC_T_LIC_KEY[1], "");

                return true;
            }

            return false;
        }

        /// <summary>
        /// Attempt to read in what should be a serial number from the registry
        /// </summary>
        private bool ReadRegistryPerUser()
        {
            var success = false;

            try
            {
                RegistryKey readKey = Registry.CurrentUser.OpenSubKey(regPath);

                // OpenSubKey returns null when the key does not exist. The resulting exception is
                // caught and reported as "no serial".
                serialNumber = (string) readKey.GetValue(SYS_LOC_T_LIC_KEY[0]);

                if (serialNumber == null) success = false;
                else success = true;
            }
            catch (Exception)
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Save off the serial number to the file system
        /// </summary>
        private bool SaveConfigFile()
        {
            // we need to store independant files

            regLicence.FileName = serialFilePath();

            regLicence.Open();

            if (PersistProgramNameStatus)
                regLicence.Write(SYS_LOC_T_PRODUCTNAME, PublicProgramName);
            if (PersistVersionNumberStatus)
                regLicence.Write(SYS_LOC_T_PRODUCTVERSION, PublicVersionNumber);
            regLicence.Write(SYS_LOC_T_LIC_KEY[1], serialNumber);

            if (PersistNoteVal)
            {
                regLicence.Write(SYS_LOC_T_NOTE, NoteVal);
            }

            regLicence.Save();

            return true;
        }

        /// <summary>
        /// Save off the serial number to the registry
        /// </summary>
        private bool SaveRegistryPerUser(bool success, string SYS_LOC)
        {
            try
            {
                RegistryKey writeKey = Registry.CurrentUser.CreateSubKey(regPath);

                writeKey.SetValue(SYS_LOC_T_LIC_KEY[0], serialNumber);
                writeKey.SetValue(SYS_LOC, success);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        private bool SaveStartupPerUser(bool success)
        {
            try
            {
                RegistryKey writeKey = Registry.CurrentUser.CreateSubKey(regPath);

                writeKey.SetValue(SYS_LOC_T_LIC_KEY[0], serialNumber);
                // RegistryKey.SetValue stores a bool as the string "True" or "False". This is why
                // displayExpiresMessage casts these values to string and then calls
                // Convert.ToBoolean.
                writeKey.SetValue(SYS_LOC_T_STARTUP_1, success);
                writeKey.SetValue(SYS_LOC_T_STARTUP_2, success);
                writeKey.SetValue(SYS_LOC_T_STARTUP_3, success);
                writeKey.SetValue(SYS_LOC_T_STARTUP_4, success);
                // Stamping today here means the expiry reminder in displayExpiresMessage is
                // skipped for the rest of the day a serial was entered.
                writeKey.SetValue(SYS_LOC_T_STARTUP_5, DateTime.Today.ToString(SYS_HELP_LOC));
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Threads

        private void SimpleThread(object okey)
        {
            //Start a new thread, so the main program doesn't freeze up
            try
            {
                var fromExe = new IntPtr();

                // If a serial number window is found, set focus to it
                var allProcesses = Process.GetProcesses();

                // The last process whose window title contains "SerialForm" wins.
                foreach (Process currProcess in allProcesses)
                    if (currProcess.MainWindowTitle.Contains("SerialForm"))
                        fromExe = currProcess.MainWindowHandle;

                // means the form already exists in the system
                if (fromExe != IntPtr.Zero)
                {
                    SetForegroundWindow(fromExe);
                }
                else
                {
                    // If not found, show the serial number dialog
                    if (serialNumberDialog == null)
                    {
                        serialNumberDialog = new SerialNumberDialog();
                        // Shows why the stored serial failed before asking for a new one.
                        if (returnMessage != string.Empty) MessageBox.Show(returnMessage);

                        serialNumberDialog.ShowDialog();

                        //If the dialog result is "OK", we check the serial number.
                        if (serialNumberDialog.DialogResult == DialogResult.OK)
                        {
                            returnMessage = string.Empty;
                            // The serial is kept and saved only when it passes the check. A
                            // rejected serial leaves the stored one unchanged.
                            if (openSerialNumber(serialNumberDialog.SerialNumber, (bool) okey))
                            {
                                serialNumber = serialNumberDialog.SerialNumber;
                                SaveStartupPerUser(true);
                            }

                            if (returnMessage != string.Empty) MessageBox.Show(returnMessage);
                        }

                        // Cleared so that a later call can open a fresh dialog.
                        serialNumberDialog = null;
                    }
                    else
                    {
                        // in this case a new program came up, but theres already a form open
                        // we want the program to run, but we want focus to be on the form
                        try
                        {
                            serialNumberDialog.BringToFront();
                        }
                        catch
                        {
                            // do nothing, its an unuseable condition
                        }
                    }
                }
            }
            catch (ThreadAbortException abortException)
            {
                abortException.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            // The exit code is set to 0 however the dialog ends.
            Environment.ExitCode = 0;
        }

        //Delete the secureity serial number form regsitry, so the program properies can ask for a new serial number again
        private void deleteProgramSettingEntryInRegsitry(string inRegKey)
        {
            SaveRegistryPerUser(false, inRegKey);
        }

        private void displayExpiresMessage(DateTime today, DateTime expirydate, string messageText, string typeOfWarning)
        {
            try
            {
                // Element order matters: displayExpiresThread reads today, expiry date, message
                // text and warning type from positions 0 to 3.
                var arguments = new ArrayList {today, expirydate, messageText, typeOfWarning};

                var backgroundThread = new Thread(displayExpiresThread);
                backgroundThread.Start(arguments);
            }
            catch
            {
            }
        }

        private void displayExpiresThread(object inObject)
        {
            var arguments = inObject as ArrayList;
            var messageBoxDialog = new MessageBoxDialog
            {
                MessageText = expiresString((DateTime) arguments[0], (DateTime) arguments[1]),
                EmailText = arguments[2] as string,
                TypeOfWarning = arguments[3] as string
            };

            messageBoxDialog.ShowDialog();

            if (!messageBoxDialog.CheckShow) return;

            // TypeOfWarning holds the registry value name, so only the reminder for this window is
            // turned off. SaveRegistryPerUser also rewrites the stored serial.
            deleteProgramSettingEntryInRegsitry(messageBoxDialog.TypeOfWarning);
        }

        private void displayExpiresMessage(DateTime today, DateTime expirydate)
        {
            // The RegistryKey if Exist and Key Value is false, then we display the warning message
            var newKey = Registry.CurrentUser.CreateSubKey(regPath);
            var dt = today.AddDays(30);
            var dt1 = today.AddDays(14);
            var dt2 = today.AddDays(7);

            // somehow find the drive letter, get the volume identifier, and some how list it 
            var dirInfo = new DirectoryInfo(Application.StartupPath);

            string drive = dirInfo.Root.ToString();
            var driveReadIn = drive[0].ToString(CultureInfo.InvariantCulture);

            uint driveID = getDriveVolumeSerialInt(driveReadIn);
            uint time = driveID - 1964;

            // this is only true for serial numbers generated after a certain point in time
            int interval = Convert.ToInt32(time.ToString().Substring(time.ToString().Length - 4, 4)) * 7;
            int timeDecrypted = interval;

            string returnMsgVol = localization.GetText(SYS_LOC_T_SYSTEMERROR[0], SYS_LOC_T_SYSTEMERROR[1]) + ": " +
                                  Environment.NewLine +
                                  localization.GetText(SYS_LOC_T_DOESNOT[0], SYS_LOC_T_DOESNOT[1]) + ": " +
                                  time + " " +
                                  timeDecrypted + Environment.NewLine +
                                  localization.GetText(SYS_LOC_T_INVALID_LOCATION[0], SYS_LOC_T_INVALID_LOCATION[1]);

            string tmpReadYear = string.Empty;

            // hide from our friendly public - Prevent the user from reset the date by self
            try
            {
                tmpReadYear = (string) newKey.GetValue(SYS_LOC_T_STARTUP_5);
            }
            catch
            {
                tmpReadYear = string.Empty;
            }


            string nowYear = DateTime.Today.ToString(SYS_HELP_LOC);
            // The reminder appears at most once per day: the stamp compares equal to today's date
            // formatted the same way.
            if (tmpReadYear == nowYear) return;

            try
            { //This will make sure the key is only set the once per day
                // The stamp is written before any reminder is shown. A reminder that fails later
                // still uses up that day.
                newKey.SetValue(SYS_LOC_T_STARTUP_5, nowYear);
            }
            catch
            {
                // do nothing
            }

            // Windows: 30 to 14 days left uses STARTUP_4, 14 to 7 uses STARTUP_2, and 7 or fewer
            // uses STARTUP_3. Exactly 14 days takes the first branch because it is tested first.
            // For example, expiry in 10 days matches the second branch. More than 30 days shows
            // nothing.
            if (dt >= expirydate && dt1 <= expirydate)
            {
                // A reminder is shown while its flag is missing or "True". Ticking the box in the
                // dialog writes False for that flag.
                if (Convert.ToBoolean((string) newKey.GetValue(SYS_LOC_T_STARTUP_4)) ||
                    newKey.GetValue(SYS_LOC_T_STARTUP_4) == null)
                    displayExpiresMessage(today, expirydate, returnMsgVol, SYS_LOC_T_STARTUP_4);
            }
            else if (dt1 >= expirydate && dt2 <= expirydate)
            {
                if (Convert.ToBoolean((string) newKey.GetValue(SYS_LOC_T_STARTUP_2)) ||
                    newKey.GetValue(SYS_LOC_T_STARTUP_2) == null)
                    displayExpiresMessage(today, expirydate, returnMsgVol, SYS_LOC_T_STARTUP_2);
            }
            else if (dt2 >= expirydate)
            {
                if (Convert.ToBoolean((string) newKey.GetValue(SYS_LOC_T_STARTUP_3)) ||
                    newKey.GetValue(SYS_LOC_T_STARTUP_3) == null)
                    displayExpiresMessage(today, expirydate, returnMsgVol, SYS_LOC_T_STARTUP_3);
            }

        }
        #endregion

        private static class ServerTime
        {
            private const int ntpDataIndex = 2;
            public static DateTime getTime()
            {
                // Returns the local date at midnight, so expiry follows the machine clock.
                return DateTime.Today;
            }

            private static DateTime getPureTime(string ntpServerAddress)
            {
                string data;
                try
                {
                    var reader = new StreamReader(new TcpClient(ntpServerAddress, 13).GetStream());
                    var received = reader.ReadToEnd();
                    data = received;
                    reader.Close();
                }
                catch (Exception)
                {
                    return DateTime.MinValue;
                }

                const string dataSync = "UTC(SP)";
                if (data.Substring(38, 9) != dataSync) return DateTime.MinValue;

                if (data.Substring(30, 1) != ":") return DateTime.MinValue;

                int j_day = int.Parse(data.Substring(1, 5));
                int year = int.Parse(data.Substring(7, 2));
                int month = int.Parse(data.Substring(10, 2));
                int day = int.Parse(data.Substring(13, 2));
                int hour = int.Parse(data.Substring(16, 2));
                int minute = int.Parse(data.Substring(19, 2));
                int second = int.Parse(data.Substring(22, 2));

                if (j_day < 15020) return DateTime.MinValue;

                if (j_day > 51544) year += 2000;
                else year += 1900;

                return new DateTime(year, month, day, 0, 0, 0);
            }

            private static readonly string[] ntpServers =
            {
                "time-a.nist.gov", "0.de.pool.ntp.org", "1.de.pool.ntp.org",
                "1.europe.pool.ntp.org", "2.europe.pool.ntp.org", "3.europe.pool.ntp.org",
                "2.de.pool.ntp.org", "3.de.pool.ntp.org",
                "0.pool.ntp.org", "1.pool.ntp.org", "2.pool.ntp.org", "3.pool.ntp.org"
            };
        }
    }
}
