/*
 * Maps node coordinates to numbers for one card. For each entry that is present, record[2..4]
 * become a ComparablePoint key and record[1] the value. BuildMap uses the superelement selection
 * and entry count from NumberMaps. It returns null when there are no entries and throws when more
 * than one reference level is used.
 */
using System;
using System.Collections.Generic;
using GALDALOR.Sesam.Commons.SifTool;
using GALDALOR.Sesam.Commons.IO;

namespace GALDALOR.Sesam.Commons.SifTool {
    internal static class PointNumberMaps {

        internal static SortedDictionary<ComparablePoint, int> BuildMap(AdministrateDataRecord recordAdministrator, String card, ref int superElementReference) {
            int nref=0, nnod=0;
            int[] iref=new int[3];
            NumberMaps.GetNumberOfEntriesAndReferenceStructure(card, ref superElementReference, ref nnod, ref nref, iref);
            SortedDictionary<ComparablePoint, int> theMap=null;
            if (nnod>0) {
                if (nref==1) {
                    theMap=BuilPointdMap(recordAdministrator, card, iref, ref nnod);
                } else {
                    throw new System.ArgumentException("Error from BuildMap: Reference level numbering too deep - NREF = "+nref.ToString());
                }
            }
            return theMap;
        }
        
        private static SortedDictionary<ComparablePoint, int> BuilPointdMap(AdministrateDataRecord recordAdministrator, String card, int[] IREF, ref int NNOD) {
            SortedDictionary<ComparablePoint, int> theMap=new SortedDictionary<ComparablePoint, int>();           
            int nreco = 0, NREF = 1;
            for (int i=0; i<NNOD; i++) {
                int k=i+1;
                IREF[0]=k;
                SIFToolLowerCase.gres73(recordAdministrator, card, IREF, ref NREF, out nreco);
                if (nreco>0) {
                    // Entries with nreco 0 are skipped. Two entries whose points compare equal
                    // make Add throw ArgumentException.
                    theMap.Add(new ComparablePoint(recordAdministrator.record[2], recordAdministrator.record[3], recordAdministrator.record[4]), (int)recordAdministrator.record[1]);
                }
            }
            return theMap;
        }         
    }
}
