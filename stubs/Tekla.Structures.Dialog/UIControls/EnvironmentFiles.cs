// Stand-in for Tekla Structures' API (Tekla.Structures.Dialog.UIControls), written for this project: Tekla Structures is a CAD host that is not rebuilt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Tekla.Structures.Dialog.UIControls
{
    /// <summary>
    /// Finds the property files of the current environment.
    /// </summary>
    public static class EnvironmentFiles
    {
        /// <summary>
        /// The standard property file folders: those listed in the environment variable XS_STANDARD_FOLDERS
        /// (separated by ';'), else the current folder.
        /// </summary>
        public static List<string> GetStandardPropertyFileDirectories()
        {
            string folders = Environment.GetEnvironmentVariable("XS_STANDARD_FOLDERS");
            if (string.IsNullOrEmpty(folders))
            {
                return new List<string> { Directory.GetCurrentDirectory() };
            }
            return folders.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// The names (without extension) of the files matching the pattern in the given folders, each name once.
        /// </summary>
        /// <param name="directories">The folders to search; missing ones are skipped</param>
        /// <param name="pattern">The file pattern, e.g. "*.uda"</param>
        public static List<string> GetMultiDirectoryFileList(List<string> directories, string pattern)
        {
            return directories.Where(Directory.Exists)
                .SelectMany(directory => Directory.GetFiles(directory, pattern).OrderBy(file => file))
                .Select(Path.GetFileNameWithoutExtension)
                .Distinct()
                .ToList();
        }
    }
}
