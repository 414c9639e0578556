/*
 * Stores typed name/value pairs in the appSettings section of an exe-style configuration file
 * opened by path. The Write overloads turn values into strings, and the Read overloads parse them
 * back, falling back to the given default when the key is absent or no file is open. Doubles are
 * written with '.' as the decimal separator when the current culture uses ','. The constructor
 * detects that culture once. Open must succeed before writes take effect or reads see stored
 * values, and Save persists the changes.
 */
using System;
using System.Configuration;
using System.IO;

namespace pelnovel
{
    public class Settings
    {
        private string fileName = "settings.config";
        private Configuration configFile = null;
        /// <summary>
        /// Set by Init when the current culture formats a decimal with a comma.
        /// </summary>
        private bool decimalPointIssue = false;

        public Settings()
        {
            Init();
        }

        public Settings(string file)
        {
            fileName = file;
            Init();
        }

        public string FileName
        {
            get { return this.fileName; }
            set { this.fileName = value; }
        }

        /// <summary>
        /// If opening fails, an existing file is deleted and Open retries once; the retry cannot
        /// recurse again because the file is gone. If that also fails, configFile keeps its
        /// previous value.
        /// </summary>
        public void Open()
        {
            try
            {
                ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
                fileMap.ExeConfigFilename = fileName;
                this.configFile = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
            }
            catch (Exception)
            {
                try
                {
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                        Open();
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// On failure the file is reopened and saved again; an exception from that second save is
        /// not caught.
        /// </summary>
        public void Save()
        {
            if (configFile == null)
                return;

            try
            {
                this.configFile.Save();
            }
            catch {
                Open();
                this.configFile.Save();
            }
        }

        public void Write(string name, string value)
        {
            WriteString(name, value);
        }

        public void Write(string name, int value)
        {
            WriteString(name, value.ToString());
        }

        public void Write(string name, bool value)
        {
            WriteString(name, value.ToString());
        }

        public void Write(string name, double value)
        {
            WriteString(name, HandleDecimalPointIssue(value));
        }

        public string Read(string name, string defaultValue)
        {
            return ReadString(name, defaultValue);
        }

        public int Read(string name, int defaultValue)
        {
            string s = ReadString(name, defaultValue.ToString());
            // Throws if the stored text is not an integer.
            return int.Parse(s);
        }

        public bool Read(string name, bool defaultValue)
        {
            string s = ReadString(name, defaultValue.ToString());
            return bool.Parse(s);
        }

        public double Read(string name, double defaultValue)
        {
            // The default is formatted like a stored value so both take the same conversion back.
            string s = ReadString(name, HandleDecimalPointIssue(defaultValue));
            // Example in a comma culture: stored "1.5" becomes "1,5" and parses to 1.5.
            return HandleDecimalPointIssue(s);
        }

        private void WriteString(string name, string value)
        {
            if (configFile == null)
                return;

            // Updates an existing key in place, otherwise adds a new one.
            if (configFile.AppSettings.Settings[name] != null)
            {
                if (configFile.AppSettings.Settings[name] != null)
                    configFile.AppSettings.Settings[name].Value = value;
            }
            else
                configFile.AppSettings.Settings.Add(name, value);
        }

        private string ReadString(string name, string defaultValue)
        {   
            string val = defaultValue;
            if (configFile == null)
                return val;
            
            if (configFile.AppSettings.Settings[name] != null)
                return configFile.AppSettings.Settings[name].Value;
            else
                return val;
        }

        private void Init()
        {
            string t = 0.1M.ToString();
            if (t == null)
                t = "";
            // 0.1M formats as "0.1" or "0,1", so index 1 holds the culture's decimal separator.
            char ch = t[1];
            if (ch == ',')
                this.decimalPointIssue = true;
        }

        private string HandleDecimalPointIssue(double val)
        {
            // Example in a comma culture: 2.5 formats as "2,5" and is stored as "2.5".
            string res = val.ToString();
            if (this.decimalPointIssue == true)
                res = res.Replace(',', '.');
            return res;
        }

        private double HandleDecimalPointIssue(string val)
        {
            if (this.decimalPointIssue == true)
                val = val.Replace('.', ',');
            return double.Parse(val);
        }
    }
}
