/*
 * Copies a model file line by line into a new file and inserts a fixed block of cards just before
 * each line that starts with IEND. While copying, it tracks the largest leading number on GUNIVEC
 * and BNTRCOS lines. The inserted BNTRCOS and BNDOF cards use one more than that value, so only
 * lines that come before an IEND line affect the block inserted there. The public line builders
 * return the fixed-width text of each card and can be called on their own. Numbers in them are
 * formatted by ConvertDoubleToString.ToFitInSinFormat.
 */
using System;
using System.IO;
using System.Reflection;
using log4net;
using FEMFileHelper;
using Logger;

namespace ModifyInputFiles
{
    public static class ModelFile
    {
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Returns true when the whole input was copied, and false after logging any exception; on
        /// failure the output file may be left partly written.
        /// </summary>
        public static bool AddBnbcdAndBndofCards(string modelFile, int nodeNumber, double gravity,
            string modifiedModelFile)
        {
            try
            {
                Log.InfoFormat("{0} modelFile: {1}, nodeNumber: {2}, modifiedModelFile: {3}",
                    MethodInfo.GetCurrentMethod(), modelFile, nodeNumber, modifiedModelFile);

                // Because max starts at 1, the inserted reference number is at least 2, even when
                // no GUNIVEC or BNTRCOS line comes before IEND.
                int max = 1;
                using (var strRdr = new StreamReader(modelFile))
                {
                    using (var outputFile = new StreamWriter(modifiedModelFile))
                    {
                        while (!strRdr.EndOfStream)
                        {
                            var curr = strRdr.ReadLine();
                            if (curr != null)
                            {
                                if (curr.StartsWith("GUNIVEC") || curr.StartsWith("BNTRCOS"))
                                {
                                    // Uses the first value parsed from the card, and the cast
                                    // below truncates it. For example, earlier lines with values 3
                                    // and 5.7 give max 5, so the new BNTRCOS reference number is
                                    // 6.
                                    double d = Nodes.ConvertCardToArray(curr, 8)[0];
                                    if (d > max)
                                    {
                                        max = (int) d;
                                    }
                                }

                                if (curr.StartsWith("IEND"))
                                {
                                    // The block is written before the IEND line itself, and it is
                                    // written again for every IEND line in the file, each time
                                    // using the current max.
                                    outputFile.WriteLine(GetBntrcosFirstLine(max + 1));
                                    outputFile.WriteLine(GetBntrcosSecondLine());
                                    outputFile.WriteLine(GetBntrcosThirdLine());
                                    outputFile.WriteLine(GetBnbcdFirstLine(nodeNumber));
                                    outputFile.WriteLine(GetBnbcdSecondLine());
                                    outputFile.WriteLine(GetBndofString(nodeNumber, max + 1));
                                    // Gravity cards are added only when the gravity's magnitude is
                                    // at least 0.001, so zero or tiny values add no BGRAV card.
                                    if (!(Math.Abs(gravity) < 0.001))
                                    {
                                        outputFile.WriteLine(GetGravityFirstLine());
                                        outputFile.WriteLine(GetGravitySecondLine(gravity));
                                    }
                                }

                                // Every non-null line, including IEND, is copied unchanged after
                                // any block inserted for it.
                                outputFile.WriteLine(curr);
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
                return false;
            }
        }

        public static string GetBntrcosFirstLine(int referenceNumberTotranformedCoordinateSytem)
        {
            return string.Format("BNTRCOS  {0}  1.00000000E+00  0.00000000E+00  0.00000000E+00",
                ConvertDoubleToString.ToFitInSinFormat(referenceNumberTotranformedCoordinateSytem));
        }

        public static string GetBntrcosSecondLine()
        {
            return "          0.00000000E+00 -1.00000000E+00  0.00000000E+00  0.00000000E+00";
        }

        public static string GetBntrcosThirdLine()
        {
            return "          0.00000000E+00 -1.00000000E+00";
        }

        public static string GetBnbcdFirstLine(int nodeNumber)
        {
            return string.Format("BNBCD    {0}  6.00000000E+00  4.00000000E+00  4.00000000E+00",
                ConvertDoubleToString.ToFitInSinFormat(nodeNumber));
        }

        public static string GetBnbcdSecondLine()
        {
            return "          4.00000000E+00  4.00000000E+00  4.00000000E+00  4.00000000E+00";
        }

        public static string GetGravityFirstLine()
        {
            return "BGRAV     1.00000000E+00  0.00000000E+00  0.00000000E+00  0.00000000E+00";
        }

        public static string GetGravitySecondLine(double gravity)
        {
            return string.Format("          0.00000000E+00  0.00000000E+00 {0}", ConvertDoubleToString.ToFitInSinFormat(gravity));
        }

        public static string GetBndofString(int nodeNumber, int referenceNumberToTransformedCoordinateSystem)
        {
            string referenceNodeStr = ConvertDoubleToString.ToFitInSinFormat(nodeNumber);
            string referenceCoordSystemNumberStr = ConvertDoubleToString.ToFitInSinFormat(referenceNumberToTransformedCoordinateSystem);

            // The same coordinate system number fills both the second and third fields.
            return string.Format("BNDOF    {0} {1} {1}", referenceNodeStr, referenceCoordSystemNumberStr);
        }
    }
}
