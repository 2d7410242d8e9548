namespace GALDALOR.Sesam.Commons.SifTool {
    using System;

    /// <summary>
    /// LowerCase method to the governing methods.
    /// </summary>
    internal static class SIFToolLowerCase {
        #region Methods

        /// <summary>
        /// Selects current superelement.
        /// </summary>
        /// <param name="superElementReference">The super element reference.</param>
        /// <exception cref="System.ArgumentException"></exception>
        internal static void csel73(ref int superElementReference) {
            int errorStatus = 0;
            SIFTool.CSEL73(ref superElementReference, ref errorStatus);
            // Status 7345 is accepted as success. It is reported back by negating the reference,
            // so a negative value afterwards tells the caller this status occurred.
            if (errorStatus == 0 || errorStatus == 7345) {
                if (errorStatus == 7345) {
                    superElementReference = -superElementReference;
                }
            } else {
                throw new ArgumentException(SIFMethods.Methods("SIFToolLowerCase.csel73.SIFTool.CSEL73", errorStatus));
            }
        }

        internal static void gnrc73(string card, int[] IREF, ref int NREF, out int NWG) {
            int errorStatus = 0;
            NWG = 0;
            SIFTool.GNRC73(card, ref NWG, IREF, ref NREF, ref errorStatus);
            if (errorStatus == 0) {
                return;
            }

            // Statuses 7309 and 7331 mean no data, reported as NWG 0 rather than thrown.
            if (errorStatus == 7309 || errorStatus == 7331) {
                NWG = 0;
                return;
            }

            throw new ArgumentException(SIFMethods.Methods("SIFToolLowerCase.gnrc73.SIFTool.GNRC73", errorStatus));
        }

        internal static void gres73(AdministrateDataRecord recordAdministrator, string card, int[] IREF, ref int NREF, out int NWG) {
            // The record is reset before reading, so any extension left from an earlier call is
            // dropped.
            recordAdministrator.InitializeRecord();
            int errorStatus = 0;
            NWG = 0;
            // The loop ends only by return or throw. Status 7304 enlarges the record and retries
            // the same read.
            while (errorStatus == 0) {
                SIFTool.GRES73(card, ref NWG, IREF, ref NREF, recordAdministrator.@record, ref recordAdministrator.recLength, ref errorStatus);
                if (errorStatus == 0) {
                    return;
                }
                // Statuses 7305, 7306 and 7309 are treated as no data, with NWG set to 0.
                if (errorStatus == 7305 || errorStatus == 7306 || errorStatus == 7309) {
                    NWG = 0;
                    return;
                } else if (errorStatus == 7304) {
                    errorStatus = 0;
                    recordAdministrator.ExtendRecord();
                } else {
                    throw new ArgumentException(SIFMethods.Methods("SIFToolLowerCase.gres73.SIFTool.GRES73", errorStatus));
                }
            }
        }

        internal static void sfir73(string Key, ref int ILOP) {
            int errorStatus = 0;
            SIFTool.SFIR73(Key, ref ILOP, ref errorStatus);
            // Positive statuses pass silently. Only negative ones throw.
            if (errorStatus < 0) {
                throw new ArgumentException(SIFMethods.Methods("SIFToolLowerCase.sfir73.SIFTool.SFIR73", errorStatus));
            }
        }

        #endregion Methods

        /// <summary>
        /// Parameter and status values passed to and returned by the SIFTOOL routines. The status
        /// values are the warning codes of SIFWarning.
        /// </summary>
        internal static class SIFToolParameters {
            /// <summary>
            /// ILOP of SFIR73.
            /// </summary>
            internal enum ImdParamICALL {
                Read = 1
            }

            /// <summary>
            /// ISTAT of GREC73.
            /// </summary>
            internal enum ImdParamISTAT {
                Ok = 0,
                AllPrimaryRecordsOnFileHaveBeenRead = 7301,
                AllRecordsRead = 7302,
                AllSecondaryRecordsRead = 7303,
                NoRecordFound = 7309,
                OkOnlyOnePrimaryRecordRead = 7351,
                OkSecondaryRecordAvailable = 7352
            }

            /// <summary>
            /// IPOS of GREC73.
            /// </summary>
            internal enum ImdParamIPOS {
                NotUsed = 0
            }

            /// <summary>
            /// IPRSW of SRES73.
            /// </summary>
            internal enum ImdParamISSC {
                SingleScalar = 0
            }

            /// <summary>
            /// OFIL of SRES73: 0 writes to the database that is read.
            /// </summary>
            internal enum ImdParamLGD {
                InputFromOneImd = 0
            }
        }
    }
}
