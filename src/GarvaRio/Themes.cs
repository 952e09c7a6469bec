using System;
using System.IO;

namespace GarvaRio
{
    /// <summary>
    /// Every locale's theme, read from "{dir}{Locale}.json" (the TexturePacker sheet) and
    /// "{dir}{Locale}.bytes" (the atlas, one palette index per pixel, bottom row first).
    /// </summary>
    public class Themes
    {
        /// <summary>
        /// Indexed by (int)Locale; a locale without files has no theme.
        /// </summary>
        public Theme[] lookup;

        public Themes(string dir)
        {
            var locales = (Locale[])Enum.GetValues(typeof(Locale));
            lookup = new Theme[(int)locales[locales.Length - 1] + 1];
            foreach (var locale in locales)
            {
                string path = dir + locale;
                if (locale == Locale.None || !File.Exists(path + ".json"))
                {
                    continue;
                }
                lookup[(int)locale] = new Theme(new ThemeInfo(locale.ToString(), File.ReadAllText(path + ".json"), File.ReadAllBytes(path + ".bytes")));
            }
        }
    }
}
