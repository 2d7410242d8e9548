namespace GALDALOR.Sesam.Commons.SifTool
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Reads every record of one card type for the current super element and merges records whose
    /// control values are equal.
    /// </summary>
    internal class ReadDataFromSIFToolDB<T> where T : BasicLoad, new()
    {
        private AdministrateDataRecord _TempDataArray;
        private T t;
        private string _SIFToolCard;
        private int _NumberOfControlData;

        /// <summary>
        ///  A simple wrapper for the GREC73 call to make it easier to use.
        /// </summary>
        public ReadDataFromSIFToolDB()
        {
            t = new T();
            _SIFToolCard = t.Name;
            _NumberOfControlData = t.NumberOfControlData;

            // the data is copied to this 
            // data array using GREC73
            // The lenght of the data is no more than 256 for the current cards.
            // The recommendation is to allow for reallocation is case of extensive recordlengths.
            this._TempDataArray = new AdministrateDataRecord();
            this._TempDataArray.InitialRecordLength = 256;
            this._TempDataArray.InitializeRecord();

            // initialize at read
            int imd = (int)SIFToolLowerCase.SIFToolParameters.ImdParamICALL.Read;
            int ISTAT = (int)SIFToolLowerCase.SIFToolParameters.ImdParamISTAT.Ok;

            // Resets the reading position for this card type, so each new reader starts from the
            // first record.
            SIFTool.SFIR73(_SIFToolCard, ref imd, ref ISTAT);
        }

        /// <summary>
        /// Reads arrays of load data. The last index in the array is the sesam inputnumber.  
        /// </summary>
        public List<double[]> Read(out bool moreRecords)
        {
            // The SuperElementId is set to current
            int SEID = SIFToolStaticHelpers.SuperElementId();

            // The search for correct inputnumber, i.e., load segments only belonging to current load case
            SIFToolLowerCase.csel73(ref SEID);

            List<double[]> listDouble = new List<double[]>();

            moreRecords = true;
            int ISTAT = (int)SIFToolLowerCase.SIFToolParameters.ImdParamISTAT.Ok;

            // A status meaning one primary record was read is reset to Ok to keep looping. A
            // status meaning a secondary record is available also adds the record, but it ends the
            // loop.
            while (ISTAT == (int)SIFToolLowerCase.SIFToolParameters.ImdParamISTAT.Ok)
            {
                int IPOS = (int)SIFToolLowerCase.SIFToolParameters.ImdParamIPOS.NotUsed;
                string CETYP = _SIFToolCard;
                SIFTool.GREC73(ref CETYP, ref IPOS, _TempDataArray.record, ref _TempDataArray.recLength, ref ISTAT);
                // first and last inputnumber
                if (ISTAT == (int)SIFToolLowerCase.SIFToolParameters.ImdParamISTAT.OkOnlyOnePrimaryRecordRead ||
                    ISTAT == (int)SIFToolLowerCase.SIFToolParameters.ImdParamISTAT.OkSecondaryRecordAvailable)
                {
                    if (ISTAT == (int)SIFToolLowerCase.SIFToolParameters.ImdParamISTAT.OkOnlyOnePrimaryRecordRead)
                        ISTAT = (int)SIFToolLowerCase.SIFToolParameters.ImdParamISTAT.Ok;

                    listDouble.Add(SIFToolStaticHelpers.CreateArraySegment(_TempDataArray.record));
                }
                else if (ISTAT == (int)SIFToolLowerCase.SIFToolParameters.ImdParamISTAT.AllPrimaryRecordsOnFileHaveBeenRead ||
                         ISTAT == (int)SIFToolLowerCase.SIFToolParameters.ImdParamISTAT.AllRecordsRead ||
                         ISTAT == (int)SIFToolLowerCase.SIFToolParameters.ImdParamISTAT.NoRecordFound ||
                         ISTAT == (int)SIFToolLowerCase.SIFToolParameters.ImdParamISTAT.AllSecondaryRecordsRead)
                {
                    moreRecords = false;
                    break; // no more relevant records of CETYP left in Db file
                }
                else
                {
                    throw new ApplicationException(SIFMethods.Methods("ReadDataFromSIFToolDB.Read.GREC73", ISTAT));
                }
            }
            // If an end-of-records status is hit, the segments gathered so far are still merged and
            // returned.
            if (moreRecords)
            {
                return MergeDataIfPossible(listDouble);
            }
            return MergeDataIfPossible(listDouble);
        }

        /// <summary>
        /// This is O(n²). Each merged group is kept in the first array of the group, and that array
        /// is changed in place.
        /// </summary>
        private List<double[]> MergeDataIfPossible(List<double[]> listDouble)
        {
            // merge data that has equal sesam input number and element label number
            // only added nloads
            int LIST = listDouble.Count;
            int[] indx = new int[LIST];
            for (int i = 0; i < LIST; i++)
            {
                indx[i] = 1;
            }
            List<double[]> listDoubleWithMergedData = new List<double[]>();
            for (int i = 0; i < LIST; i++)
            {
                if (indx[i] == 1)
                {
                    double[] arrayDouble = listDouble[i];
                    for (int j = i + 1; j < LIST; j++)
                    {
                        if (indx[j] == 1 && ArraySegmentsAreEqual(arrayDouble, listDouble[j]))
                        {
                            indx[j] = -1;
                            AddArraySegment(arrayDouble, listDouble[j]);
                        }
                    }
                    listDoubleWithMergedData.Add(arrayDouble);
                }
            }
            return listDoubleWithMergedData;
        }

        private bool ArraySegmentsAreEqual(double[] segmentA, double[] segmentB)
        {
            for (int i = 0; i < _NumberOfControlData; i++)
                if (segmentA[i] != segmentB[i])
                    return false;
            return true;
        }

        /// <summary>
        /// The upper bound of the sum is segmentA[0], not the array length. If segmentA[0] is not
        /// above the control count, nothing is added.
        /// </summary>
        private void AddArraySegment(double[] segmentA, double[] segmentB)
        {
            int numberOfCopies = (int)segmentA[0];
            for (int i = _NumberOfControlData; i < numberOfCopies; i++)
            {
                segmentA[i] += segmentB[i];
            }
        }
    }
}
