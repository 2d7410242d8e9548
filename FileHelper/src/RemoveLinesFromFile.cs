/*
 * Removes lines from the start or end of a file in place. Attributes are reset first so that
 * read-only files can be rewritten, and any exception is swallowed without notice.
 */
using System;
using System.IO;
using System.Linq;

namespace FileHelper
{
    public static class RemoveLinesFromFile
    {
        public static void FirstLineOfFile(string file)
        {
            FirstNLinesOfFile(file, 1);
        }
        public static void FirstNLinesOfFile(string file, int n)
        {
            try
            {
                File.SetAttributes(file, FileAttributes.Normal);
                File.WriteAllLines(file, File.ReadAllLines(file).Skip(n).ToArray());
            }
            catch (Exception)
            {
            }
            
        }
        public static void LastNLinesOfFile(string file, int n)
        {
            try
            {
                File.SetAttributes(file, FileAttributes.Normal);
                string[] lines = File.ReadAllLines(file);
                // An n above the line count gives Take a negative count, which yields nothing, so
                // the file is emptied.
                File.WriteAllLines(file, lines.Take(lines.Length-n).ToArray());
            }
            catch (Exception)
            {
            }
        }
    }
}
