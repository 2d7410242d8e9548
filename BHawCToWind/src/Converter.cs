using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BHawCToWind
{
    /// <summary>
    /// Turns a BHawC result file into a wind load file. The .dat holds ASCII rows of channel values
    /// separated by spaces or tabs, channel 1 (the first column) being the time. The .sel beside it
    /// describes the channels, one line each: channel number, channel name, then unit and
    /// description; the channels named Fx, Fy, Fz, Mx, My and Mz are the loads. The .wind gets one
    /// line per row: time Fx Fy Fz Mx My Mz.
    /// </summary>
    public static class Converter
    {
        private static readonly string[] LoadChannelNames = { "Fx", "Fy", "Fz", "Mx", "My", "Mz" };

        /// <summary>
        /// The name of the wind file for a BHawC result file: "case.dat" gives "case.wind".
        /// </summary>
        public static string GenerateWindFileName(string datFile)
        {
            return Path.GetFileNameWithoutExtension(datFile) + ".wind";
        }

        /// <summary>
        /// Converts with the load channels the .sel file beside the .dat names.
        /// </summary>
        public static string Convert(string datFile, string windFile)
        {
            var selFile = Path.ChangeExtension(datFile, ".sel");
            if (!File.Exists(selFile))
            {
                return string.Format("Could not convert {0}: no .sel file {1}", datFile, selFile);
            }

            var channels = GetChannels(selFile);
            if (channels == null)
            {
                return string.Format("Could not convert {0}: cannot find Fx, Fy, Fz, Mx, My and Mz channels in {1}", datFile, selFile);
            }
            return Convert(datFile, windFile, channels);
        }

        /// <summary>
        /// Converts with the given channel numbers (1-based columns of the .dat), in the order Fx,
        /// Fy, Fz, Mx, My, Mz.
        /// </summary>
        public static string Convert(string datFile, string windFile, Tuple<int, int, int, int, int, int> channels)
        {
            var columns = new[] { channels.Item1, channels.Item2, channels.Item3, channels.Item4, channels.Item5, channels.Item6 };
            var lines = 0;
            using (var reader = new StreamReader(datFile))
            using (var writer = new StreamWriter(windFile, false))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var values = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (values.Length == 0)
                    {
                        continue;
                    }
                    if (columns.Max() > values.Length)
                    {
                        return string.Format("Could not convert {0}: line {1} has {2} channels, channel {3} is asked for", datFile, lines + 1, values.Length, columns.Max());
                    }

                    var row = new List<string> { Format(values[0]) };
                    row.AddRange(columns.Select(column => Format(values[column - 1])));
                    writer.WriteLine(string.Join(" ", row));
                    lines++;
                }
            }
            return string.Format("Converted {0} to {1} ({2} time steps)", datFile, windFile, lines);
        }

        /// <summary>
        /// The numbers of the channels named Fx, Fy, Fz, Mx, My and Mz in a .sel file; null when the
        /// file is missing or lacks one of them.
        /// </summary>
        public static Tuple<int, int, int, int, int, int> GetChannels(string selFile)
        {
            if (!File.Exists(selFile))
            {
                return null;
            }

            var found = new Dictionary<string, int>();
            foreach (var line in File.ReadAllLines(selFile))
            {
                var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                int channel;
                if (words.Length >= 2 && LoadChannelNames.Contains(words[1]) && !found.ContainsKey(words[1])
                    && int.TryParse(words[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out channel))
                {
                    found[words[1]] = channel;
                }
            }

            if (found.Count < LoadChannelNames.Length)
            {
                return null;
            }
            return new Tuple<int, int, int, int, int, int>(found["Fx"], found["Fy"], found["Fz"], found["Mx"], found["My"], found["Mz"]);
        }

        private static string Format(string value)
        {
            return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture).ToString("0.00000E+00", CultureInfo.InvariantCulture);
        }
    }
}
