// Stand-in for the Bad Word Filter asset's BWFManager (Crosstales.BWF): whole words, any case, from StreamingAssets/BWF/badwords.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Crosstales.BWF
{
    // The masks are the game's Crosstales.BWF.Model.ManagerMask, which lives in the game's assembly; only the bad-word
    // manager is stood in for, so every mask asks it.
    public static class BWFManager
    {
        static Regex _words;

        static Regex Words => _words ??= Read();

        public static void Load(Enum mask)
        {
            _words = Read();
        }

        public static List<string> GetAll(string text, Enum mask)
        {
            return Words.Matches(text).Select(m => m.Value).ToList();
        }

        public static string Replace(string text, List<string> badWords)
        {
            foreach (string word in badWords)
                text = Regex.Replace(text, @"\b" + Regex.Escape(word) + @"\b", new string('*', word.Length), RegexOptions.IgnoreCase);
            return text;
        }

        // One word a line.
        static Regex Read()
        {
            IEnumerable<string> words = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "BWF", "badwords.txt"))
                .Select(w => w.Trim()).Where(w => w.Length > 0);
            return new Regex(@"\b(" + string.Join("|", words.Select(Regex.Escape)) + @")\b", RegexOptions.IgnoreCase);
        }
    }
}
