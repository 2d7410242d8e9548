/*
 * Reads keyword-led blocks from a Bladed project text file. Each public reader opens the file for
 * its own pass and returns null when its keyword is absent or reading fails. Numeric tables are
 * rows of space-separated doubles after a keyword, while the single-line name list, the FOUNDS
 * number list and the NOMATS material block each have their own format. ExtractDoublesFromString,
 * DoesNotStartWithANumber and RemoveMultipleSpaces are the shared parsing helpers, and the readers
 * print errors to the console instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Bladed2GeniEjs
{
    public static class ReadInputFile
    {
        public static List<Double[]> GetListOfDoubleTuples(string bladedFile, string startingKeyword,
                                                           int numberOfDoublesPerListEntry)
        {
            var elementNodeNumbers = new List<Double[]>();
            try
            {
                using (StreamReader sr = new StreamReader(bladedFile))
                {
                    string line;
                    var started = false;
                    do
                    {
                        line = sr.ReadLine();
                        // Matching is by prefix, so the first line beginning with the keyword
                        // opens the block, and whatever follows the keyword on that line is parsed
                        // as the first row.
                        if (line != null && line.StartsWith(startingKeyword))
                        {
                            started = true;
                            line = line.Remove(0, startingKeyword.Length);
                        }
                        else if (started)
                        {
                            // The block ends at the first line that, after leading spaces, does
                            // not start with a digit, minus sign or dot; a blank line counts, so
                            // an empty line after three TCLOCAL rows returns those three.
                            if (line != null && DoesNotStartWithANumber(line.TrimStart(' ')))
                            {
                                return elementNodeNumbers;
                            }
                        }
                        if (started)
                        {
                            // A row without exactly the requested number of values is added as
                            // null, so callers indexing rows can meet a null entry.
                            elementNodeNumbers.Add(ExtractDoublesFromString(line, numberOfDoublesPerListEntry));
                        }
                    } while (sr.EndOfStream == false);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            // Reached when the keyword never appears, when the file ends while the block is still
            // open, or after an exception.
            return null;
        }

        public static List<string> GetMembersOfSingleLineList(string bladedFile, string startingKeyword)
        {
            var materialList = new List<string>();
            try
            {
                using (StreamReader sr = new StreamReader(bladedFile))
                {
                    string line;
                    do
                    {
                        line = sr.ReadLine();
                        if (line != null && line.StartsWith(startingKeyword))
                        {
                            line = line.Remove(0, startingKeyword.Length);
                            // Spaces and tabs are removed, then each pair of quotes between items
                            // becomes a separator and the outer quotes are trimmed: MATERIAL 'A'
                            // 'B' becomes 'A''B', then 'A B', then A and B. Spaces inside a quoted
                            // name are lost.
                            line = line.Replace(" ", "");
                            line = line.Replace("\t", "");
                            line = line.Replace("''", " ");

                            line = line.TrimStart(Convert.ToChar("'"));
                            line = line.TrimEnd(Convert.ToChar("'"));

                            materialList.AddRange(line.Split(' '));
                            return materialList;
                        }
                    } while (!sr.EndOfStream);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return null;
        }

        public static List<double> GetMembersOfSingleLineNumberList(string bladedFile, string startingKeyword)
        {
            try
            {
                using (StreamReader sr = new StreamReader(bladedFile))
                {
                    string line;
                    do
                    {
                        line = sr.ReadLine();
                        // The keyword must be the whole first word, so FOUNDS does not match
                        // FOUNDSTIFF; the numbers follow it, separated by spaces or tabs.
                        var split = line == null ? new string[0] : line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        if (split.Length > 0 && split[0] == startingKeyword)
                        {
                            // Any token that is not a number throws and is caught below, giving
                            // null.
                            return split.Skip(1).Select(number => System.Convert.ToDouble(number, CultureInfo.InvariantCulture)).ToList();
                        }
                    } while (!sr.EndOfStream);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return null;
        }

        public static List<string[]> GetMaterials(string bladedFile)
        {
            var materials = new List<string[]>();
            try
            {
                using (StreamReader sr = new StreamReader(bladedFile))
                {
                    string line;
                    do
                    {
                        line = sr.ReadLine();
                        if (line != null && line.StartsWith("NOMATS"))
                        {
                            // The rest of the NOMATS line must be exactly one number, the count of
                            // material lines that follow; if it does not parse, an empty list is
                            // returned.
                            line = line.Remove(0, "NOMATS".Length);

                            var numberOfMaterials = ExtractDoublesFromString(line, 1);
                            if(numberOfMaterials != null)
                            { 
                                for (int i = 1; i <= numberOfMaterials[0]; i++)
                                {
                                    line = sr.ReadLine();
                                    if(line != null)
                                    {
                                       // Runs of spaces collapse, then quotes and the remaining
                                       // spaces go, so fields must be separated by tabs; a line
                                       // with no tabs becomes a one-field entry.
                                       line = RemoveMultipleSpaces(line);
                                       line = line.Replace("'","");
                                       line = line.Replace(" ", "");
                                       materials.Add(line.Split('\t'));
                                    }
                                }
                            }
                            return materials;
                        }
                    } while (!sr.EndOfStream);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return null;
        }

        public static string RemoveMultipleSpaces(string line)
        {
            string previousLine;
            do
            {
                // Each pass halves runs of spaces until nothing changes, e.g. five spaces become
                // three, then two, then one.
                previousLine = line;
                line = line.Replace("  ", " ");
            } while(previousLine != line);
            return line;
        }

        public static bool DoesNotStartWithANumber(string line)
        {
            // A plus sign, a letter, a tab or an empty string all count as not starting a number.
            if (
                line.StartsWith("-") || 
                line.StartsWith(".") || 
                line.StartsWith("1") || 
                line.StartsWith("2") || 
                line.StartsWith("3") || 
                line.StartsWith("4") || 
                line.StartsWith("5") || 
                line.StartsWith("6") || 
                line.StartsWith("7") || 
                line.StartsWith("8") || 
                line.StartsWith("9") || 
                line.StartsWith("0"))
            {
               return false;
            }
            return true;
        }

        public static Double[] ExtractDoublesFromString(string line, int numberOfDoublesPerLine)
        {
            try
            {
                // Only spaces are trimmed and the split is on single spaces, so '1 2' with two
                // expected gives [1, 2]. Both '1  2' and tab-separated values make a conversion
                // throw, which returns null.
                line = line.TrimStart(' ');
                line = line.TrimEnd(' ');
                var split = line.Split(' ');
                var doubles = split.Select(number => System.Convert.ToDouble(number, CultureInfo.InvariantCulture)).ToList();
                // A wrong count also gives null rather than a shortened or padded array.
                if (doubles.Count() == numberOfDoublesPerLine)
                {
                    return doubles.ToArray();
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
