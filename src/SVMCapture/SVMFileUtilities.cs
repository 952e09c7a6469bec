/*
 * Static file helpers: creating a file and its folders on demand, appending or truncating text,
 * probing for an exclusive lock, and counting lines. Each write helper refreshes the FileInfo it
 * was given, so its cached length and existence reflect the change.
 */
using UnityEngine;
using System;
using System.IO;

namespace SVMCapture
{
    public class SVMFileUtilities : MonoBehaviour
    {
        public static bool CreateDirectoriesIfMissing(string fileName)
        {
            FileInfo fileInfo = new FileInfo(fileName);

            // Returns true only when it made a new empty file. An existing file is left as it is.
            if (!File.Exists(fileInfo.FullName))
            {
                Directory.CreateDirectory(fileInfo.Directory.FullName);
                // Disposing closes the new handle at once, so later opens of the file are not
                // blocked by it.
                File.Create(fileInfo.FullName).Dispose();

                return true;
            }
            else
            {
                fileInfo.Refresh();
                return false;
            }
        }

        /// <summary>
        /// This appends and does not replace existing content.
        /// </summary>
        public static void WriteStringToFile(FileInfo fileInfo, string grid)
        {
            AppendFile(fileInfo, grid);
        }

        public static void ClearFileContent(FileInfo fileInfo)
        {
            OverWriteFile(fileInfo, String.Empty);
        }

        public static void AppendFile(FileInfo fileInfo, string txt)
        {
            using (var sw = File.AppendText(fileInfo.FullName))
            {
                sw.Write(txt);
            }
            fileInfo.Refresh();
        }

        public static void OverWriteFile(FileInfo fileInfo, string txt)
        {
            // FileMode.Truncate needs the file to exist; it empties the file before the write.
            using (TextWriter tw = new StreamWriter(fileInfo.Open(FileMode.Truncate)))
            {
                tw.Write(txt);
            }
            fileInfo.Refresh();
        }

        public static bool IsFileLocked(FileInfo fileInfo)
        {
            FileStream stream = null;

            try
            {
                // FileShare.None fails while any other handle is open. A missing file throws
                // FileNotFoundException, an IOException, so it also reports true.
                stream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }

        //counts number of lines in a file
        public static int CountLines(string filename)
        {
            StreamReader r = File.OpenText(filename);
            int i = 0;
            // Peek returns -1 at the end of the file. An empty file counts 0 lines, and a last
            // line with no newline still counts.
            while (r.Peek() >= 0)
            {
                r.ReadLine();
                i++;
            }
            r.Close();

            return i;
        }
    }
}
