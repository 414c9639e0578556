// Stand-in for Tekla Structures' API (Tekla.Structures.Drawing), written for this project:
// Tekla Structures is a CAD host that is not rebuilt here.
using System;
using System.Collections.Generic;
using System.IO;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Drawing
{
    /// <summary>
    /// A symbol of a symbol library file, placed in a drawing view.
    /// </summary>
    public class Symbol : DrawingObject
    {
        public Symbol(View view, Point insertionPoint, SymbolInfo symbolInfo)
            : base(view)
        {
            InsertionPoint = insertionPoint;
            SymbolInfo = symbolInfo;
        }

        public Point InsertionPoint { get; set; }

        public SymbolInfo SymbolInfo { get; set; }
    }

    public class SymbolInfo
    {
        public SymbolInfo(string symbolFile, int symbolIndex)
        {
            SymbolFile = symbolFile;
            SymbolIndex = symbolIndex;
        }

        public string SymbolFile { get; set; }

        public int SymbolIndex { get; set; }
    }

    public static class SymbolLibrary
    {
        /// <summary>
        /// Names, without extension, of the symbol library files (*.sym) in the standard folders:
        /// the folders of the environment variable XS_STANDARD_FOLDERS (separated by ';'), else the current folder.
        /// </summary>
        public static StringList GetSymbolLibraries(bool includeAllFolders)
        {
            string standardFolders = Environment.GetEnvironmentVariable("XS_STANDARD_FOLDERS");
            IEnumerable<string> folders = string.IsNullOrEmpty(standardFolders)
                ? new[] { Directory.GetCurrentDirectory() }
                : standardFolders.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            StringList libraries = new StringList();
            foreach (string folder in folders)
            {
                if (!Directory.Exists(folder))
                {
                    continue;
                }
                foreach (string file in Directory.GetFiles(folder, "*.sym"))
                {
                    string library = Path.GetFileNameWithoutExtension(file);
                    if (!libraries.Contains(library))
                    {
                        libraries.Add(library);
                    }
                }
            }
            return libraries;
        }
    }

    public class StringList : List<string>
    {
    }
}
