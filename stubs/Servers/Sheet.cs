// The tuning-sheet web service: the heroes' sheet as CSV (header row, then a row per hero), kept as character-sheet.txt in the data
// folder (where a designer edits it), first copied from the bundled Assets/Resources/character-sheet.txt.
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
            string path = Path.Combine(folder, "character-sheet.txt"), bundled = SheetPath();
            if (!File.Exists(path) && bundled != null)
                File.Copy(bundled, path);
            return File.Exists(path) ? Text(200, File.ReadAllText(path), "text/csv") : Error(404, "No tuning sheet");
        }
    }
}
