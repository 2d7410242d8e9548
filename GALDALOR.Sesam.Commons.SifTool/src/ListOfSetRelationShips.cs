/*
 * Builds a map of element sets for one superelement, keyed by set name. GetSetRelationShips
 * selects the superelement and collects member lists from GSETMEMB records through GetSetMembers.
 * It collects names and descriptions from TDSETNAM records through GetSetNames, then joins the two
 * on set number into TextSet values. Both helpers read through the shared record buffer of the
 * AdministrateDataRecord, so each value is taken out before the next gres73 call overwrites it.
 */
using System;
using System.Collections.Generic;
using GALDALOR.Sesam.Commons.SifTool;
using GALDALOR.Sesam.Commons.IO;

namespace GALDALOR.Sesam.Commons.SifTool {
    /// <summary>
    /// Designed for extracting Element Set definitions
    /// </summary>
    internal static class ListOfSetRelationShips {

        /// <summary>
        /// Set names become the keys; a set with no TDSETNAM entry or a null name gets a generated
        /// name built from its number.
        /// </summary>
        internal static SortedDictionary<String, TextSet> GetSetRelationShips(AdministrateDataRecord recordAdministrator, int superElementReference) {
            /* Select the superelement with reference 'ihref' */
            SIFToolLowerCase.csel73(ref superElementReference);

            /* Find all GSETMEMB-entries with IHREF=ihref */
            SortedDictionary<int, List<int>> allSetMemberships=GetSetMembers(recordAdministrator);
            /* Find all TDSETNAM-entries with IHREF=ihref */
            SortedDictionary<int, NameText> allSetNamesAndDescriptions=GetSetNames(recordAdministrator);

            // This stays null when GetSetMembers finds no GSETMEMB entries, so callers get null
            // rather than an empty map. Sets that have names but no members never appear.
            SortedDictionary<String, TextSet> theMap=null;
            if (allSetMemberships!=null) {
                theMap=new SortedDictionary<String, TextSet>();
                foreach (KeyValuePair<int, List<int>> de in allSetMemberships) {
                    String setName=null;
                    List<String> setText=null;
                    NameText nat = null;
                    // A TDSETNAM entry may carry a null name; it then gets the generated name too.
                    if ((allSetNamesAndDescriptions!=null) && allSetNamesAndDescriptions.ContainsKey(de.Key)) {
                        allSetNamesAndDescriptions.TryGetValue(de.Key, out nat);
                        setName=nat.Name ?? ("Element Set No. = " + de.Key.ToString());
                        setText=nat.Text;
                    } else {
                        // Example: set 7 with no TDSETNAM entry is stored under "Element Set No. =
                        // 7".
                        setName="Element Set No. = " + de.Key.ToString();
                    }
                    // SortedDictionary.Add throws ArgumentException if two sets end up with the
                    // same name. This happens, for example, when two TDSETNAM records carry
                    // identical text, or when a stored name equals a generated one.
                    theMap.Add(setName, new TextSet(setName, setText, de.Value));
                }
            }
            return theMap;
        }

        /// <summary>
        /// Returns a map from set number to member list, built only from GSETMEMB records whose
        /// record[3] equals 2. It returns null when the card has no entries.
        /// </summary>
        private static SortedDictionary<int, List<int>> GetSetMembers(AdministrateDataRecord recordAdministrator) {
            SortedDictionary<int, List<int>> theMap=null;
            int wantedType=2; /* SetMemb with superelement reference type as target*/

            int nref=0, nnod;
            int[] iref=new int[3];
            String card="GSETMEMB";
            SIFToolLowerCase.gnrc73(card, iref, ref nref, out nnod);
            if (nnod>0) {
                theMap=new SortedDictionary<int, List<int>>();
                // After gnrc73, iref[0] and iref[1] are read as the number of entries and the
                // number of items per entry. The loops then reuse iref as the 1-based lookup key
                // (entry, item, 2).
                int noentries=iref[0];
                int nentryitems=iref[1];
                iref[2]=wantedType;
                for (int i=0; i<noentries; i++) {
                    iref[0]=i+1;
                    for (int k=0; k<nentryitems; k++) {
                        iref[1]=k+1;
                        int nreco=0;
                        SIFToolLowerCase.gres73(recordAdministrator,card, iref, ref nref, out nreco);
                        if (nreco>0) {
                            // The record layout used here is: [0] record length, [1] set number,
                            // [3] target type, with members from index 5 up to length-1. Example:
                            // length 8 gives three members, at indices 5, 6 and 7.
                            int reclength=(int)recordAdministrator.record[0];
                            int elementSetNo=(int)recordAdministrator.record[1];
                            int superElemRef=(int)recordAdministrator.record[3];
                            if (wantedType==superElemRef) {
                                List<int> theList=new List<int>(reclength-5);
                                for (int setNo=5; setNo<reclength; setNo++) {
                                    theList.Add((int)recordAdministrator.record[setNo]);
                                }
                                /* a weakness in the record status that is taken care of here */
                                if (theMap.Count>0 && theMap.ContainsKey(elementSetNo)) {
                                    // When a set number comes up in more than one record, the
                                    // members already stored are appended after the new ones and
                                    // the entry is replaced, because Add would throw on a repeated
                                    // key. Example: set 3 first read as [10, 11], then as [12],
                                    // ends as [12, 10, 11].
                                    List<int> ll=null;
                                    theMap.TryGetValue(elementSetNo, out ll);
                                    theMap.Remove(elementSetNo);
                                    theList.AddRange(ll);
                                }
                                theMap.Add(elementSetNo, theList);
                            }
                        }
                    }
                }
            }
            return theMap;
        }

        /// <summary>
        /// Returns a map from set number to NameText for the TDSETNAM entries. It returns null when
        /// the card has no entries.
        /// </summary>
        private static SortedDictionary<int, NameText> GetSetNames(AdministrateDataRecord recordAdministrator) {
            SortedDictionary<int, NameText> theMap=null;
            int nref=0, nnod;
            int[] iref=new int[3];
            String card="TDSETNAM";
            SIFToolLowerCase.gnrc73(card, iref, ref nref, out nnod);
            // With nref set to 1, each lookup keys only on iref[0], the 1-based entry index.
            nref=1;
            if (nnod>0) {
                theMap=new SortedDictionary<int, NameText>();
                int nreco=0;
                for (int i=0; i<nnod; i++) {
                    int k=i+1;
                    iref[0]=k;
                    SIFToolLowerCase.gres73(recordAdministrator,card, iref, ref nref, out nreco);
                    if (nreco>0) {
                        int elementSetNo=(int)recordAdministrator.record[1];
                        int icol=(int)recordAdministrator.record[2];
                        // Same packing as row*100+column: 1240 gives row 12 and column 40, and
                        // ltxt and minchs take the larger column and row of the two.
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
                        SIFTool.GTXT73(true, ltxt,"TDSETNAM", iref, ref nref, ref htxt, ref nlin, ref minchs, ref txt, ref nhlin, ref IERR);
                        // Code 7304 or 7305 skips this entry with continue, so the set falls back
                        // to a generated name. Any other nonzero code throws.
                        switch (IERR) {
                            case 0: break;
                            case 7304:continue;
                            case 7305:continue;
                            default:
                                throw new System.ArgumentException(SIFMethods.Methods("GetResultCaseName::GTXT73", IERR));
                        }

                        // The first string of the list passed sixth becomes the name, but only
                        // when minchs>0. The list passed ninth is copied as the description only
                        // when nhlin>0. An entry with both lists null is left out, and a repeated
                        // set number makes Add throw.
                        if (htxt!=null || txt!=null) {
                            String setName=null;
                            List<String> setText=null;
                            if (minchs>0) {
                                if (htxt!=null) {
                                    foreach (String text in htxt) {
                                        setName=text;
                                        break;
                                    }
                                }
                            }
                            if (nhlin>0 && txt!=null) {
                                if (setText==null) setText=new List<string>();
                                setText.AddRange(txt);
                            }
                            theMap.Add(elementSetNo, new NameText(setName, setText));
                        }
                    }
                }
            }
            return theMap;
        }        
    }
 }
