/*
 * Rewrites a .FEM file with a new discretization and writes the result to a second file, named
 * after the prefix with _withWave_ replaced by _withWave_new_. Write picks one of two rewrite
 * paths using Helpers.IsTiloOpt1. The first path keeps the lines before TILO, regenerates the full
 * TILO and LCOM value listings from start, increment and end, and drops every other line after
 * TILO. The second path copies every line but replaces the first TILO and first LCOM lines,
 * keeping their first three numbers and appending the new start, increment and end. Numbers use
 * the invariant culture in fixed-width fields.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using log4net;
using Logger;

namespace NewDataMerger
{
    public class DiscretizationWriter
    {
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Returns false when prefix.FEM does not exist or any step throws, and true once both
        /// files are closed. The input name is always prefix plus .FEM, without the check that
        /// Helpers.GetFullFileName makes.
        /// </summary>
        public bool Write(string prefix, Discretization discretization)
        {
            Log.InfoFormat("{0}(prefix: {1})", MethodBase.GetCurrentMethod(), prefix);
            // If prefix does not contain _withWave_, the output name equals the input name.
            var newPrefix = new StringBuilder(Regex.Replace(prefix, "_withWave_", "_withWave_new_"));
            newPrefix.Append(".FEM");
            var newFileName = newPrefix.ToString();
            try
            {
                if (!File.Exists(prefix + ".FEM"))
                {
                    return false;
                }

                using (var reader = new StreamReader(prefix + ".FEM"))
                using (var writer = new StreamWriter(newFileName))
                {
                    if (Helpers.IsTiloOpt1(prefix))
                    {
                        ReadMutateAndWriteTiloOpt1(reader, writer, discretization);
                    }
                    else
                    {
                        ReadMutateAndWrite(reader, writer, discretization);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} Execption: {1}", MethodBase.GetCurrentMethod(), e);
                return false;
            }
        }

        private void ReadMutateAndWriteTiloOpt1(StreamReader reader, StreamWriter writer, Discretization discretization)
        {
            Log.InfoFormat("{0}", MethodBase.GetCurrentMethod());

            string line;

            var writeTop = true;
            var writeBottom = true;

            // Each line is split only to test its first token. A blank line yields no tokens, so
            // substrings[0] throws and Write returns false.
            while ((line = reader.ReadLine()) != null)
            {
                var substrings = line.Split(Constants.WindDateFileSeparator, StringSplitOptions.RemoveEmptyEntries);

                if (writeTop && substrings[0].Contains("TILO"))
                {
                    writer.WriteLine(GetFirstLineForTiloOpt1(discretization));
                    // The first line holds increments 0 to 4, so continuation lines start at
                    // increment 5 and hold 7 values each. Adding half an increment to End absorbs
                    // rounding. Example: start 0, increment 1, end 20 gives lines starting at 5,
                    // 12 and 19, and the last one holds 19 and 20.
                    for (int i = 5; discretization.Time.End + (discretization.Time.Increment / 2.0) >= discretization.Time.Start + (i * discretization.Time.Increment); i += 7)
                    {
                        writer.WriteLine(GetOneTiloOpt1Line(discretization, i));
                    }

                    writeTop = false;
                }
                else if (writeBottom && substrings[0].Contains("LCOM"))
                {
                    writer.WriteLine(GetFirstLineForLcomOpt1(discretization));
                    // Integer arithmetic needs no tolerance, so a new line is started only while
                    // its first index does not exceed End.
                    for (int i = 5; discretization.Index.End >= discretization.Index.Start + (i * discretization.Index.Increment); i += 7)
                    {
                        writer.WriteLine(GetOneLcomOpt1Line(discretization, i));
                    }

                    writeBottom = false;
                }
                else if (writeTop)
                {
                    writer.WriteLine(line);
                }
            }
        }

        /// <summary>
        /// Starts with a fixed 10-character field, then appends up to 7 values Start + (n + i) *
        /// Increment, stopping at the first value beyond End plus half an increment. Each value
        /// gets one decimal and is padded to 10 characters; longer text keeps only its first 10
        /// characters.
        /// </summary>
        public static string GetOneTiloOpt1Line(Discretization discretization, int numberOfIncrementToStartLineWith)
        {
            var sb = new StringBuilder("        0.");
            for (int i = 0; i < 7; i++)
            {
                var time = discretization.Time.Start + (i * discretization.Time.Increment) +
                           (numberOfIncrementToStartLineWith * discretization.Time.Increment);

                if (discretization.Time.End + (discretization.Time.Increment / 2.0) < time)
                {
                    break;
                }

                sb.Append(string.Format(
                    CultureInfo.InvariantCulture,
                    "{0:#######0.0}",
                    time).PadLeft(10).ToCharArray(0, 10));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Uses the same layout as GetOneTiloOpt1Line for the integer index range, stopping at the
        /// first value greater than End. Integers print with a trailing .0, so 5 becomes 5.0.
        /// </summary>
        public static string GetOneLcomOpt1Line(Discretization discretization, int numberOfIncrementToStartLineWith)
        {
            var sb = new StringBuilder("        0.");
            for (int i = 0; i < 7; i++)
            {
                var time = discretization.Index.Start + (i * discretization.Index.Increment) +
                           (numberOfIncrementToStartLineWith * discretization.Index.Increment);

                if (time > discretization.Index.End)
                {
                    break;
                }

                sb.Append(string.Format(
                    CultureInfo.InvariantCulture,
                    "{0:#######0.0}",
                    time).PadLeft(10).ToCharArray(0, 10));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Fixed header text followed by the first five time values, Start + k * Increment for k =
        /// 0 to 4, written without checking End.
        /// </summary>
        public static string GetFirstLineForTiloOpt1(Discretization discretization)
        {
            var sb = new StringBuilder("TILO    1.    0.0000 1.000");
            sb.Append(string.Format(
                CultureInfo.InvariantCulture,
                "{0:#######0.0}",
                discretization.Time.Start).PadLeft(10).ToCharArray(0, 10));
            sb.Append(string.Format(
                CultureInfo.InvariantCulture,
                "{0:#######0.0}",
                discretization.Time.Start + (1.0 * discretization.Time.Increment)).PadLeft(10).ToCharArray(0, 10));
            sb.Append(string.Format(
                CultureInfo.InvariantCulture,
                "{0:#######0.0}",
                discretization.Time.Start + (2.0 * discretization.Time.Increment)).PadLeft(10).ToCharArray(0, 10));
            sb.Append(string.Format(
                CultureInfo.InvariantCulture,
                "{0:#######0.0}",
                discretization.Time.Start + (3.0 * discretization.Time.Increment)).PadLeft(10).ToCharArray(0, 10));
            sb.Append(string.Format(
                CultureInfo.InvariantCulture,
                "{0:#######0.0}",
                discretization.Time.Start + (4.0 * discretization.Time.Increment)).PadLeft(10).ToCharArray(0, 10));
            return sb.ToString();
        }

        /// <summary>
        /// Index counterpart of GetFirstLineForTiloOpt1, which likewise writes five values
        /// regardless of End.
        /// </summary>
        public static string GetFirstLineForLcomOpt1(Discretization discretization)
        {
            var sb = new StringBuilder("LCOM    1.    0.0000 1.000");
            sb.Append(string.Format(
                CultureInfo.InvariantCulture,
                "{0:#######0.0}",
                discretization.Index.Start).PadLeft(10).ToCharArray(0, 10));
            sb.Append(string.Format(
                CultureInfo.InvariantCulture,
                "{0:#######0.0}",
                discretization.Index.Start + discretization.Index.Increment).PadLeft(10).ToCharArray(0, 10));
            sb.Append(string.Format(
                CultureInfo.InvariantCulture,
                "{0:#######0.0}",
                discretization.Index.Start + (2 * discretization.Index.Increment)).PadLeft(10).ToCharArray(0, 10));
            sb.Append(string.Format(
                CultureInfo.InvariantCulture,
                "{0:#######0.0}",
                discretization.Index.Start + (3 * discretization.Index.Increment)).PadLeft(10).ToCharArray(0, 10));
            sb.Append(string.Format(
                CultureInfo.InvariantCulture,
                "{0:#######0.0}",
                discretization.Index.Start + (4 * discretization.Index.Increment)).PadLeft(10).ToCharArray(0, 10));

            return sb.ToString();
        }

        private void ReadMutateAndWrite(StreamReader reader, StreamWriter writer, Discretization discretization)
        {
            Log.InfoFormat("{0}", MethodBase.GetCurrentMethod());

            string line;

            var writeTop = true;
            var writeBottom = true;

            while ((line = reader.ReadLine()) != null)
            {
                var substrings = line.Split(Constants.WindDateFileSeparator, StringSplitOptions.RemoveEmptyEntries);

                if (writeTop && substrings[0].Contains("TILO"))
                {
                    // When there are fewer than 7 tokens, any token holding two decimal points is
                    // split in two before the numbers are read.
                    if (substrings.Length < 7)
                    {
                        substrings = FixJointNumbersProblem(substrings);
                    }

                    // The list takes at most three numbers read from the line, then the three new
                    // values added by the collection initializer; three read numbers give six
                    // fields. numbers[0] always exists because the initializer adds three values.
                    var numbers = new System.Collections.Generic.List<double>(
                        SeriesReader.NumbersInLine(substrings).TakeWhile((a, index) => index < 3))
                                      {discretization.Time.Start, discretization.Time.Increment, discretization.Time.End};

                    var sb = new StringBuilder("TILO ");

                    // The first number gets a 5-character field with three decimals and the rest
                    // get 10-character fields; longer text is cut to the field width.
                    sb.Append(string.Format(
                        CultureInfo.InvariantCulture,
                        "{0:##0.000}",
                        numbers[0]).PadLeft(5).ToCharArray(0, 5));
                    foreach (var number in numbers.Skip(1))
                    {
                        sb.Append(string.Format(
                            CultureInfo.InvariantCulture,
                            "{0:#####0.000}",
                            number).PadLeft(10).ToCharArray(0, 10));
                    }

                    writer.WriteLine(sb.ToString());
                    writeTop = false;
                }
                else if (writeBottom && substrings[0].Contains("LCOM"))
                {
                    if (substrings.Length < 7)
                    {
                        substrings = FixJointNumbersProblem(substrings);
                    }

                    var numbers = new System.Collections.Generic.List<double>(
                        SeriesReader.NumbersInLine(substrings).TakeWhile((a, index) => index < 3))
                                      {discretization.Index.Start, discretization.Index.Increment, discretization.Index.End};

                    var sb = new StringBuilder("LCOM ");
                    // Same layout as the TILO line, but with one decimal.
                    sb.Append(string.Format(
                        CultureInfo.InvariantCulture,
                        "{0:##0.0}",
                        numbers[0]).PadLeft(5).ToCharArray(0, 5));
                    foreach (var number in numbers.Skip(1))
                    {
                        sb.Append(string.Format(
                            CultureInfo.InvariantCulture,
                            "{0:#######0.0}",
                            number).PadLeft(10).ToCharArray(0, 10));
                    }

                    writer.WriteLine(sb.ToString());
                    writeBottom = false;
                }
                else
                {
                    writer.WriteLine(line);
                }
            }
        }

        /// <summary>
        /// Splits tokens where two decimal numbers touch. A token with one dot is kept as it is.
        /// With two dots, the last character before the second dot starts the second number, so
        /// 0.00001.000 becomes 0.0000 and 1.000. Tokens with no dot or more than two dots pass
        /// through unchanged.
        /// </summary>
        private static string[] FixJointNumbersProblem(System.Collections.Generic.IEnumerable<string> substrings)
        {
            var result = new System.Collections.Generic.List<string>();
            foreach (var s in substrings)
            {
                var split = s.Split('.');
                switch (split.Length)
                {
                    case 2:
                        result.Add(split[0] + "." + split[1]);
                        continue;
                    case 3:
                        var secondLength = split[1].Length;
                        result.Add(split[0] + "." + split[1].Substring(0, secondLength - 1));
                        result.Add(split[1].Substring(secondLength - 1) + "." + split[2]);
                        continue;
                }

                result.Add(s);
            }

            return result.ToArray();
        }
    }
}
