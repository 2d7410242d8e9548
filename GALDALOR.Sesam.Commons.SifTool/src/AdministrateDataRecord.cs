/*
 * Holds a growable buffer of doubles and its current length, which ElementHandler passes to gres73
 * and SuperElementRecordReader. InitializeRecord allocates the buffer once, at the length set
 * through InitialRecordLength (128 unless changed). ExtendRecord and ExtendRecordAndKeepData
 * double that length. DeleteRecord drops the buffer and resets the length, so the next
 * InitializeRecord starts over.
 */
namespace GALDALOR.Sesam.Commons.SifTool
{
    public class AdministrateDataRecord
    {
        internal int recLength;
        internal double[] record;
        private int _RecordLength = 128;

        internal int RecordLength
        {
            get { return recLength; }
        }
        internal int InitialRecordLength
        {

            set { _RecordLength = value; }
        }
        internal void InitializeRecord()
        {
            if (record == null)
            {
                recLength = _RecordLength;
                record = new double[recLength];
            }
        }
        internal void InitializeRecordArray(double value)
        {
            // Fills indices 0 to recLength - 1, so record must already be allocated.
            for (int i = 0; i < recLength; ++i)
            {
                record[i] = value;
            }
        }
        internal void AddToRecordArray(AdministrateDataRecord aRecord, int fromIndex, int arrayLength)
        {
            // arrayLength is used as the exclusive end index: fromIndex 2 and arrayLength 5 add
            // elements 2, 3 and 4 of aRecord into this record.
            for (int i = fromIndex; i < arrayLength; ++i)
            {
                record[i] = record[i] + aRecord.record[i];
            }
        }
        internal void DeleteRecord()
        {
            recLength = _RecordLength;
            record = null;
        }
        internal void ExtendRecord()
        {
            // Old contents are discarded, so 128 values become a fresh zeroed array of 256.
            record = null;
            recLength = 2 * recLength;
            record = new double[recLength];

        }
        internal void ExtendRecordAndKeepData()
        {
            double[] savedrecord = new double[recLength];
            int record_size = recLength;
            for (int i = 0; i < record_size; i++)
            {
                savedrecord[i] = record[i];
            }
            int old_record_size = recLength;
            ExtendRecord();
            for (int i = 0; i < old_record_size; i++)
            {
                record[i] = savedrecord[i];
            }
            savedrecord = null;
        }

    }

}
