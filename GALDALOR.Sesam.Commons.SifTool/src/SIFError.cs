/*
 * Turns a negative SIF library status code into a readable message. SIFMethods.Methods calls it
 * for every code below zero.
 */
namespace GALDALOR.Sesam.Commons.SifTool
{
    internal static class SIFError
    {
        #region Public Methods

        /// <summary>
        /// Only the listed codes get a fixed message. Any other value, for example -7000, falls to
        /// the default and returns "Unknown error code = -7000", so the result is never null.
        /// </summary>
        public static string SIFErrorCodes(int errorCode)
        {
            // The switch matches the exact integer, so a code of the right magnitude but positive
            // sign is not found here and drops to the default message.
            switch (errorCode)
            {
                // Pointer Table errors.
                case -7314: // Mainly dimension problems.
                    return "Error writing to pointer table.";

                case -7324:
                    return "Error reading from pointer table";

                case -7325: // Mainly file errors..but also copy errors!
                    return "Error reading from result file. Error reading addressable result file.";

                case -7326: // File errors.
                    return "Error reading from formatted results file.";

                case -7327: // File errors.
                    return "Error reading from unformatted results file.";

                case -7334: // Dimension!
                    return "Insufficient space for Pointer Table Header.";

                case -7335: // File runs over after 3E5 records.
                    return "Maximum reference value exceeded.";

                case -7336: //  Refno <1
                    return "Reference value is zero or negative.";

                case -7337:
                    return "Pointer table is empty or corrupted.";

                // Results file errors.
                case -7315: // Mainly dimension problems.
                    return "Error writing to addressable results file.";

                case -7316: // File errors.
                    return "Error writing to formatted results file.";

                case -7317: // File errors.
                    return "Error writing to unformatted results file.";

                case -7318: // Dimension problems.
                    return "Error in allocation of result file record.";

                case -7319: // File writing is not allowed.
                    return "Writing is not allowed on this file.";

                case -7308:
                    return "Impossible file type for operation.";

                // Other errors.

                case -7305:
                    // -7305 has the same text as warning 7305 in SIFWarning, so the sign alone
                    // decides whether Methods reports it as an error or a warning.
                    return "Reference outside pointer table.";

                case -7345:
                    return "Specified Reference not found.";

                case -7346:
                    return "Result data not found.";

                case -7356:
                    return "Record is empty or destroyed.";

                // -7835 lies outside the -73xx range of the other entries and concerns text
                // records rather than the pointer table or result files.
                case -7835:
                    return "Error decoding Text record.";

                default:
                    return "Unknown error code = " + errorCode;
            }
        }

        #endregion Public Methods
    }
}
