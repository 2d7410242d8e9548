/*
 * Turns a positive SIF library status code into a readable warning message. SIFMethods.Methods
 * calls it for every code above zero.
 */
namespace GALDALOR.Sesam.Commons.SifTool
{
    internal static class SIFWarning
    {
        #region Public Methods

        /// <summary>
        /// Unlisted codes, for example 7400, return "Unknown warning code = 7400", so the result is
        /// never null.
        /// </summary>
        public static string SIFWarningCodes(int warningCode)
        {
            switch (warningCode)
            {
                case 7301:
                    return "End of result file.";

                case 7302:
                    return "End of superelement.";

                case 7303:
                    return "End of data group type.";

                // 7304 reports a partial read rather than no data: the record array holds the
                // first part of the record.
                case 7304:
                    return "Record is too long to fit in record array, only part of record was retrieved.";

                // 7305 shares its text with error -7305, and only the sign separates the two.
                case 7305:
                    return "Reference outside pointer table.";

                case 7306:
                    return "Record is empty or not established.";

                case 7307:
                    return "Record is already established.";

                case 7309:
                    return "Pointer table is not established. Pointer table does not exist. No records of type.";

                case 7321:
                    return "Pointer table is temporary and not completed.";

                case 7331:
                    return "Unknown data group type.";

                case 7338:
                    return "Wrong number of Reference values.";

                case 7339:
                    return "Unsupported data group type ignored."; // (Read ARD, HDR and LDR records, write SDF records)

                // 7351 and 7352 describe a position within a run of records that share one
                // identification.
                case 7351:
                    return "More records with same identification.";

                case 7352:
                    return "Last record with this identification.";
                default:
                    return "Unknown warning code = " + warningCode;
            }
        }

        #endregion Public Methods
    }
}
