/*
 * Reads and rewrites text input files whose names end in "Splice.inp": it reads the NUMVEC
 * load-vector count, rewrites that count and regenerates the load application section, and reads
 * or replaces the line after the matrix interface file header. Each rewrite streams the original
 * into a sibling file with "replaced" appended to its name. ReplaceFirstFileWithSecondFile then
 * clears the read-only flag, deletes the original and moves that intermediate file into its place.
 * Most methods print exceptions to the console and return a default, but the three-argument count
 * update rethrows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace SpliceInputCreator
{
    public static class UpdateInputFile 
    {
        /// <summary>
        /// Returns the count from the first line holding the NUMVEC marker, or 0 when there is no
        /// such line, the file cannot be read or the count does not parse.
        /// </summary>
        public static int GetNumberOfLoadVectors(string spliceInpFile)
        {
            try
            {
                using (StreamReader sr = new StreamReader(spliceInpFile))
                {
                    String line = sr.ReadLine();
                    while (line != null)
                    {
                        if (line.Contains("NUMVEC    NUMBER OF LOAD VECTORS TO BE ANALYZED"))
                        {
                            // Keeps columns 0 to 10, the 10-wide right-aligned count plus its
                            // separator; for example "         4 NUMVEC..." becomes "4 " after
                            // trimming, and Convert.ToInt32 accepts the trailing space.
                            string part = line.Remove(11);
                            return Convert.ToInt32(part.TrimStart(' '));
                        }
                        line = sr.ReadLine();
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            return 0;
        }
        
        /// <summary>
        /// Writes the updated copy to the intermediate file, then swaps it over the original; if
        /// the copy throws, the swap is never reached.
        /// </summary>
        public static void UpdateNumberOfLoadVectorsSpliceInp(String fromFile, int numberOfLoadcases)
        {
            UpdateNumberOfLoadVectorsSpliceInp(fromFile, GetIntermediateFileName(fromFile), numberOfLoadcases);
            ReplaceFirstFileWithSecondFile(fromFile, GetIntermediateFileName(fromFile));
       }

        /// <summary>
        /// Copies lines unchanged, except that the NUMVEC line is regenerated and the load section
        /// is rebuilt from scratch.
        /// </summary>
        public static void UpdateNumberOfLoadVectorsSpliceInp(String fromFile, String toFile, int numberOfLoadcases)
        {
            try
            {
                using (StreamReader sr = new StreamReader(fromFile))
                using (StreamWriter sw = new StreamWriter(toFile))
                {
                    String line = sr.ReadLine();
                    while (line != null)
                    {
                        if (line.Contains("NUMVEC    NUMBER OF LOAD VECTORS TO BE ANALYZED"))
                        {
                            ReplaceWithUpdatedNumvecNumber(sw, numberOfLoadcases);
                        }
                        else if (line.Contains("LOAD APPLICATION SECTION"))
                        {
                            sw.WriteLine(line);
                            // The line directly after the section header is copied verbatim before
                            // the generated tables.
                            line = sr.ReadLine();
                            sw.WriteLine(line);
                            ReplaceWithUpdatedLoadSection(sw, numberOfLoadcases);
                            sw.WriteLine("");
                            sw.WriteLine("END OF SPLICE INPUT FILE");
                            // Everything after the section header line in the source is dropped
                            // and replaced by the generated tables and the terminator line.
                            break;
                        }
                        else
                        {
                            sw.WriteLine(line);
                        }
                        line = sr.ReadLine();
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                // Rethrows so the in-place overload does not replace the original with a partial
                // file.
                throw;
            }
        }

        private static void ReplaceWithUpdatedNumvecNumber(StreamWriter writer, int numberOfLoadcases)
        {
            // Right-aligns the count in 10 columns with invariant digits, so 12 gives "        12
            // NUMVEC    NUMBER OF LOAD VECTORS TO BE ANALYZED".
            writer.WriteLine("########## NUMVEC    NUMBER OF LOAD VECTORS TO BE ANALYZED".Replace("##########", numberOfLoadcases.ToString(CultureInfo.InvariantCulture).PadLeft(10)));
        }

        /// <summary>
        /// Writes two tables with one row per vector, numbered 1 to numberOfLoadcases; the second
        /// table adds a fixed line after each row. With zero or a negative count, only the two
        /// header lines are written.
        /// </summary>
        public static void ReplaceWithUpdatedLoadSection(StreamWriter writer, int numberOfLoadcases)
        {
            writer.WriteLine(" VECTOR    NUMINC    KEEP      VECMLT    SOLMLT    FRCMLT   ");
            for (int i = 1; i <= numberOfLoadcases; i++)
            {
                // For i = 3, the row starts with "         3" followed by the fixed columns.
                writer.WriteLine("##########         1         0        1.        1.        1.".Replace("##########", i.ToString(CultureInfo.InvariantCulture).PadLeft(10)));
            }

            writer.WriteLine(" VECTOR    INCR      MAXIT     IPRT2     IPRT3     NPTRC     QTOT      CONV      MISC     ");
            for (int i = 1; i <= numberOfLoadcases; i++)
            {
                writer.WriteLine("##########         1        20        11       111         1        1.     0.001".Replace("##########", i.ToString(CultureInfo.InvariantCulture).PadLeft(10)));
                writer.WriteLine(" 1 0 0 8 0 0");
            }
        }

        /// <summary>
        /// Returns the trimmed line following the first header match. It returns an empty string
        /// when the name lacks the Splice.inp suffix, the header is missing or is the last line, or
        /// reading fails.
        /// </summary>
        public static string FindPrefixFromSpliceInputFile(String completeFileName)
        {
            try
            {
                var prefix = "";
                if (IsSpliceInputFile(completeFileName))
                {
                    using (StreamReader sr = new StreamReader(completeFileName))
                    {
                        String line;
                        do
                        {
                            line = sr.ReadLine();
                            if (line != null)
                            {
                                var prefixRegEx = new Regex(@"NAME AND FORMAT OF MATRIX INTERFACE FILE");
                                var prefixMatch = prefixRegEx.Match(line);
                                if(prefixMatch.Success)
                                {
                                    var prefixLine = sr.ReadLine();
                                    if (prefixLine == null) { break; }
                                    prefix = prefixLine.Trim();
                                    break;
                                }
                            }
                        } while (line != null);
                    }
                }
                return prefix;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return "";
            }
        }

        /// <summary>
        /// Every header match causes the following line to be replaced by the new prefix with one
        /// leading space. The original is then swapped with the rewritten copy.
        /// </summary>
        public static void ReplacePrefixInSpliceInputFile(String completeFileName, String newPrefix)
        {
            try
            {
                if (IsSpliceInputFile(completeFileName))
                {
                    using (StreamReader sr = new StreamReader(completeFileName))
                    using (StreamWriter sw = new StreamWriter(GetIntermediateFileName(completeFileName),false))
                    {
                        String line;
                        do
                        {
                            line = sr.ReadLine();
                            if (line != null)
                            {
                                sw.WriteLine(line);
                                var prefixRegEx = new Regex(@"NAME AND FORMAT OF MATRIX INTERFACE FILE");
                                var prefixMatch = prefixRegEx.Match(line);
                                if (prefixMatch.Success)
                                {
                                    var prefixLine = sr.ReadLine();
                                    // When the header is the last line, copying stops, and the
                                    // swap below still runs.
                                    if (prefixLine == null) { break; }
                                    sw.WriteLine(" "+newPrefix);
                                }
                            }
                        } while (line != null);
                    }
                    ReplaceFirstFileWithSecondFile(completeFileName, GetIntermediateFileName(completeFileName));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Deletes the target first, because File.Move throws when the destination already exists.
        /// </summary>
        public static void ReplaceFirstFileWithSecondFile(String firstFile, String secondFile)
        {
            SetFileAttributeToNormal(firstFile);
            File.Delete(firstFile);
            File.Move(secondFile, firstFile);
        }

        public static String GetIntermediateFileName(String completeFileName)
        {
            // For example, "model_Splice.inp" gives "model_Splice.inpreplaced".
            return completeFileName+"replaced";
        }

        public static bool IsSpliceInputFile(String completeFileName)
        {
            // Compares the suffix case-insensitively, so "modelSPLICE.INP" also counts.
            return completeFileName.ToUpperInvariant().EndsWith("Splice.inp".ToUpperInvariant());
        }

        /// <summary>
        /// Only read-only files are changed. Setting Normal clears every other attribute as well, a
        /// missing file is ignored, and errors are only printed.
        /// </summary>
        public static void SetFileAttributeToNormal(String file)
        {
            try
            {
                if (File.Exists(file))
                {
                    var readOnly = (File.GetAttributes(file) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
                    if (readOnly)
                    {
                        File.SetAttributes(file, FileAttributes.Normal);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }
    }
}
