using System;
using System.Collections.Generic;
using System.IO;

namespace pelnovel
{
    /// <summary>
    /// The texts of a program, read from its localization file:
    /// plain key=text lines in a file named after the program, shipped beside this assembly
    /// (where the assembly was loaded from: a shadow copy holds the assembly alone).
    /// </summary>
    public class CSLocalization
    {
        #region Variables

        private const string LibraryName = "pelnovel";
        private const string FileExtension = ".loc";

        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        #endregion

        /// <summary>
        /// Reads the localization file of the program.
        /// </summary>
        /// <param name="name">The name of the localization file; an empty name reads the library's own file, pelnovel</param>
        public CSLocalization(string name)
        {
            string fileName = (string.IsNullOrEmpty(name) ? LibraryName : name) + FileExtension;
            string assemblyPath = new Uri(typeof(CSLocalization).Assembly.CodeBase).LocalPath;
            string filePath = Path.Combine(Path.GetDirectoryName(assemblyPath), fileName);
            if (!File.Exists(filePath))
            {
                return;
            }

            foreach (string line in File.ReadAllLines(filePath))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    texts[line.Substring(0, separator)] = line.Substring(separator + 1);
                }
            }
        }

        /// <summary>
        /// Returns the text of the key, or the key itself when the file has no text for it.
        /// </summary>
        /// <param name="key">The localization key</param>
        public string GetText(string key)
        {
            return GetText(key, key);
        }

        /// <summary>
        /// Returns the text of the key, or the default text when the file has no text for it.
        /// </summary>
        /// <param name="key">The localization key</param>
        /// <param name="defaultText">The text to use when the key is not in the file</param>
        public string GetText(string key, string defaultText)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : defaultText;
        }
    }
}
