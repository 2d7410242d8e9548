using System;
using System.Globalization;
using System.IO;

namespace BHawCToWind
{
    /// <summary>
    /// Reads the load-case values from the name of a BHawC wind file ("bhr_..." or "HT__brh...").
    /// The name ends in the fields the program gives its BHawC files
    /// (SestraForBHawCTask.GetBHawcFileName): ..._windspeed_seed_winddir_wavedir_yaw, e.g.
    /// "bhr_Alpha___xxxx_xxx_0012_xxx_DLC1__30_11_03_090_000_-005.wind". Each helper gives null
    /// when the name does not hold its field as a number.
    /// </summary>
    public static class FileNameHelpers
    {
        public static double? GetMeanWindSpeedFromBHawCFileName(string fileName)
        {
            return GetFieldFromEnd(fileName, 5);
        }

        public static double? GetWaveSeedFromBHawCFileName(string fileName)
        {
            return GetFieldFromEnd(fileName, 4);
        }

        public static double? GetWindDirectionFromBHawCFileName(string fileName)
        {
            return GetFieldFromEnd(fileName, 3);
        }

        public static double? GetWaveDirectionFromBHawCFileName(string fileName)
        {
            return GetFieldFromEnd(fileName, 2);
        }

        public static double? GetYawErrorFromBHawCFileName(string fileName)
        {
            return GetFieldFromEnd(fileName, 1);
        }

        /// <summary>
        /// The field at the given position counted from the end of the name (1 = the last field),
        /// fields being separated by '_' and the extension left out.
        /// </summary>
        private static double? GetFieldFromEnd(string fileName, int positionFromEnd)
        {
            var fields = Path.GetFileNameWithoutExtension(fileName).Split('_');
            double value;
            if (fields.Length <= positionFromEnd
                || !double.TryParse(fields[fields.Length - positionFromEnd], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return null;
            }
            return value;
        }
    }
}
