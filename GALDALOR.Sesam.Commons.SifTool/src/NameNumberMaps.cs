/*
 * Builds two maps from node numbers to node names for one superelement. One is keyed by the
 * external node number from GNODE, the other by the 1-based TDNODE entry index. BuildNameMap
 * counts the TDNODE entries through NumberMaps. GetNodeNames then reads the text of each entry and
 * pairs it with the GNODE record at the same index. Both maps stay null when there are no TDNODE
 * entries.
 */
using System;
using System.Collections.Generic;
using GALDALOR.Sesam.Commons.SifTool;
using GALDALOR.Sesam.Commons.IO;

namespace GALDALOR.Sesam.Commons.SifTool {
    internal static class NameNumberMaps {

        public static void BuildNameMap(AdministrateDataRecord recordAdministrator, ref int superElementReference, out SortedDictionary<int,String> externalNodeToNameMap, out SortedDictionary<int,String> internalNodeToNameMap) {
            int nref=0, nnod=0;
            int[] iref=new int[3];
            NumberMaps.GetNumberOfEntriesAndReferenceStructure("TDNODE", ref superElementReference, ref nnod, ref nref, iref);
            externalNodeToNameMap = null;
            internalNodeToNameMap = null;
            if (nnod > 0) {
                // Only a single reference level is handled; any other NREF throws
                // ArgumentException.
                if (nref == 1) {
                    // The loop bound becomes iref[0] as filled by gnrc73, replacing the count
                    // returned in nnod.
                    nnod = iref[0];
                    GetNodeNames(recordAdministrator,nref, iref, ref nnod, out externalNodeToNameMap, out internalNodeToNameMap);
                } else {
                    throw new System.ArgumentException("Error from BuildNameMap: Reference level numbering too deep - NREF = " + nref.ToString());
                }
            }
        }
        private static void GetNodeNames(AdministrateDataRecord recordAdministrator, int NREF, int[] IREF, ref int NNOD, out SortedDictionary<int, String> externalNodeToNameMap, out SortedDictionary<int, String> internalNodeToNameMap) {
            externalNodeToNameMap = new SortedDictionary<int, String>();
            internalNodeToNameMap = new SortedDictionary<int, String>();

            int nreco;
            for (int i=0; i<NNOD; i++) {
                int k=i+1;
                IREF[0]=k;
                SIFToolLowerCase.gres73(recordAdministrator, "TDNODE", IREF, ref NREF, out nreco);
                if (nreco>0) {                    
                    // Packed as row*100+column: 1240 gives row 12 and column 40.
                    int icol=(int)recordAdministrator.record[2];
                    int irow=icol/100;
                    icol=icol%100;
                    int maxcol=(int)recordAdministrator.record[3];
                    int maxrow=maxcol/100;
                    maxcol=maxcol%100;
                    int ltxt=Math.Max(icol, maxcol);
                    int nlin=0;
                    int minchs=Math.Max(irow, maxrow);
                    List<String> txt=null;
                    List<String> htxt=null;
                    int nhlin=0;
                    int IERR=0;
                    SIFTool.GTXT73(true, ltxt,"TDNODE", IREF, ref NREF, ref htxt, ref nlin, ref minchs, ref txt, ref nhlin, ref IERR);
                    switch (IERR) {
                        case 0: break;
                        // Codes 7304 and 7305 skip this node, so it gets no entry in either map.
                        case 7304:continue;
                        case 7305:continue;
                        default: 
                            throw new System.ArgumentException(SIFMethods.Methods("GetResultCaseName::GTXT73", IERR));
                    }

                    if (htxt != null) {
                        String nodeName=null;
                        // The name is the first string of the list passed sixth, or null when
                        // minchs is not positive; the node is still added in that case.
                        if (minchs>0) {
                            if (htxt!=null) {
                                foreach (String text in htxt) {
                                    nodeName=text;
                                    break;
                                }
                            }
                        }
                        // The GNODE lookup reuses IREF, so TDNODE entry k is paired with GNODE
                        // entry k. It also overwrites the record, and the external number comes
                        // from that new record. A repeated external number makes Add throw.
                        SIFToolLowerCase.gres73(recordAdministrator,"GNODE", IREF, ref NREF, out nreco);
                        int externalNumber=(int)recordAdministrator.record[1];
                        externalNodeToNameMap.Add(externalNumber, nodeName);
                        internalNodeToNameMap.Add(k, nodeName);
                    }
                }
            }
        }
    }
 }
