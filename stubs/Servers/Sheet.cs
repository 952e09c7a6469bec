// The tuning-sheet web service: the heroes' sheet as CSV (header row, then a row per hero), from the bundled Assets/Resources/character-sheet.txt.
using System;
using System.IO;

namespace Servers
{
    public partial class StandIn
    {
        /// <summary>
        /// The bundled sheet, found from the program's folder upwards (the build output's or the repository's Assets).
        /// </summary>
        static string SheetPath()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "Assets", "Resources", "character-sheet.txt");
                if (File.Exists(path))
                    return path;
            }
            return null;
        }

        Reply Sheet()
        {
            string path = SheetPath();
            return path == null ? Error(404, "No tuning sheet") : Text(200, File.ReadAllText(path), "text/csv");
        }
    }
}
