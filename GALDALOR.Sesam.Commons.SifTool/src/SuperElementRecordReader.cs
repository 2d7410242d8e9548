/*
 * Copies the first NumberOfResultData values from the shared record buffer into a new list and
 * tags them with the superelement reference and card name. Because the values are copied, later
 * reads that overwrite the buffer leave the result unchanged.
 */
using System;
using System.Collections.Generic;
using GALDALOR.Sesam.Commons.SifTool;
using GALDALOR.Sesam.Commons.IO;

namespace GALDALOR.Sesam.Commons.SifTool {
    internal static class SuperElementRecordReader {

        internal static SuperElementResults SetSuperElementResults(AdministrateDataRecord recordAdministrator, int superElementReference, String card, int NumberOfResultData) {
            List<double> theList=new List<double>(NumberOfResultData);
            for (int i=0; i<NumberOfResultData; i++) {
                theList.Add(recordAdministrator.record[i]);
            }
            SuperElementResults ser=new SuperElementResults() {SuperElementReference=superElementReference, ResultCard=card, ResultData = theList};
            return ser;
        }
    }
}
