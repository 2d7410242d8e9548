/*
 * Writes a tab-separated load time series from a Sesam M-file and adds two helpers for wave and
 * wind directions. ConvertToSiemensFormat uses MfileHelper three times: the AMDMASS blocks give
 * the matrix dimension for the header, the last AMDLOAD card gives the step count, and the AMDLOAD
 * vectors give one row per step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Logger;

namespace SesamToBHawCConverter
{
    public static class BHawCWaveLoadDataFile
    {
        private static readonly log4net.ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Row i, for i from 1 to the step count, holds the time (i-1)*timestep, then each value of
        /// the load vector with key i divided by 1000, then the (i-1)th wave height, or 0.0 once
        /// the list runs out. With timestep 0.5, row 3 starts with 1.00. A step count of 0 writes
        /// only the header.
        /// </summary>
        public static void ConvertToSiemensFormat(string sesamMfile, List<double> listOfWaveHeights, string siemensFile, double timestep = 1.0, string identifier = "Identifier")
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(siemensFile))
                {
                    int dimensionOfMassMatrixSquared = MfileHelper.GetSparseMatrix(sesamMfile, "AMDMASS").FillFullMatrix().GetFullMatrixDimension();
                    int numberOfTimeSteps = MfileHelper.GetNumberOfTimeSteps(sesamMfile);
                    writer.WriteLine(8);
                    writer.WriteLine("0\t{0}\t{1}", MfileHelper.FitInSiemensColumnFormat(dimensionOfMassMatrixSquared), identifier);
                    writer.WriteLine("0.0"); // zeitlicher Versatz
                    writer.WriteLine("{0}", numberOfTimeSteps);
                    var loadVectors = MfileHelper.GetLoadVector(sesamMfile);
                    for (int i = 1; i <= numberOfTimeSteps; i++)
                    {
                        writer.Write(string.Format(CultureInfo.InvariantCulture, "{0:#0.00#}", (i - 1) * timestep));
                        foreach (var axis in loadVectors[i])
                            writer.Write("\t{0}", MfileHelper.FitInSiemensColumnFormat(axis / 1000.0));
                        
                        writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "\t{0}", i <= listOfWaveHeights.Count ? listOfWaveHeights[i - 1] : 0.0));
                    }
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), e);
                throw;
            }
        }

        /// <summary>
        /// Folds wind minus wave into [-180, 180) and writes p or n plus the magnitude in three
        /// digits. Wind 10 and wave 350 give -340, which becomes 20 and "p020". Wind 350 and wave
        /// 10 give "n020". A difference of exactly 180 gives "n180".
        /// </summary>
        public static string CalculateMisalignment(double waveDirection, double windDirection)
        {
            // Normalize the difference to the range [-180, 180]
            double normalizedDiff = ((windDirection - waveDirection + 180) % 360) - 180;

            // If the difference is less than -180, add 360 to normalize it to the range [-180, 180]
            if (normalizedDiff < -180)
            {
                normalizedDiff += 360;
            }
            return string.Format("{0}{1:000}", normalizedDiff >= 0 ? "p" : "n", Math.Abs(normalizedDiff));
        }

        /// <summary>
        /// Maps d to (270 - d) modulo 360 in [0, 360), adding 360 because C# % keeps the sign of
        /// the dividend. For example, 300 gives 330 and 90 gives 180.
        /// </summary>
        public static double FromSesamDirectionToBHawCDirection(double sesamWaveDir)
        {
            return (270 - sesamWaveDir) % 360 < 0 ? (270 - sesamWaveDir) % 360 + 360 : (270 - sesamWaveDir) % 360;
        }
    }
}
