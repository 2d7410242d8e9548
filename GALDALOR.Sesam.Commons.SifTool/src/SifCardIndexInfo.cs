/*
 * Summarises, for each SIF card, the cross-reference values it carries, and ranks card identifiers
 * for sorting. GetInfo and GetIndexInfo both switch on card.Ident and read the same positions of
 * card.Data. GetInfo renders those values as a labelled text line, while GetIndexInfo returns them
 * as an int array whose first element is the count. GetSifCardOrder turns an identifier into its
 * position in the private SifCardOrder enum, so cards can be ranked by type. The class holds no
 * state, and each result depends only on the argument passed in.
 */
using System;
using System.Linq;
using GALDALOR.Sesam.Commons.IO;
namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// This class helps to set up index information and sort order for SIF cards.
    /// </summary>
    public static class SifCardIndexInfo
    {
        /// <summary>
        /// a SIF data record often contains one or more index values which
        /// refer to other SIF data records. GetInfo(card) extracts 
        /// index values from a SIF card
        /// </summary>
        /// <param name="card"></param>
        /// <returns></returns>
        public static string GetInfo(SifCard card)
        {
            // The card must be non-null. Ident is compared exactly and case-sensitively, so any
            // other spelling falls through to the default. Each case casts the chosen Data entries
            // to int and assumes Data holds at least as many entries as the highest position read.
            switch (card.Ident)
            {
                // The number after "Index=" counts the index values that follow. For ACFD it is 2,
                // taken from Data[0] and Data[1]: with Data[0]=3 and Data[1]=7 the result is
                // "Index=2, IGLB=3, ILOK=7".
                case "ACFD":
                    return string.Format("Index={0}, IGLB={1}, ILOK={2}", 2, (int)card.Data[0], (int)card.Data[1]);
                case "ADDATA":
                    return string.Format("Index={0}, ADDNO={1}", 1, (int)card.Data[0]);
                case "BELFIX":
                    return string.Format("Index={0}, FIXNO={1}", 1, (int)card.Data[0]);
                // Stacked case labels share one body, so BNTRCOS and GUNIVEC both report Data[0]
                // under the TRANSNO label.
                case "BNTRCOS":
                case "GUNIVEC":
                    return string.Format("Index={0}, TRANSNO={1}", 1, (int)card.Data[0]);
                case "GCROINT":
                    return string.Format("Index={0}, CROINO={1}", 1, (int)card.Data[0]);
                case "GECC":
                case "GECCEN":
                    return string.Format("Index={0}, ECCNO={1}", 1, (int)card.Data[0]);
                case "GELINT":
                    return string.Format("Index={0}, INTNO={1}", 1, (int)card.Data[0]);
                case "GELSTRP":
                    return string.Format("Index={0}, STREPONO={1}", 1, (int)card.Data[0]);
                case "GSEPSPEC":
                    return string.Format("Index={0}, SEPARID={1}", 1, (int)card.Data[0]);
                // GSETMEMB does not use Data[0]; its two index values come from Data[1] and
                // Data[2].
                case "GSETMEMB":
                    return string.Format("Index={0}, ISREF={1}, INDEX={2}", 2, (int)card.Data[1], (int)card.Data[2]);
                case "GSLPLATE":
                case "GSLSTIFF":
                    return string.Format("Index={0}, LAYERID={1}", 1, (int)card.Data[0]);
                case "MTEMP":
                    return string.Format("Index={0}, TEMPNO={1}", 1, (int)card.Data[0]);
                // These six cards read positions 0 and 4, skipping Data[1] to Data[3], so Data
                // needs at least five entries. BEWAKIN and BEWALO1 below use the same labels but
                // read Data[0] and Data[1], so the two groups must stay separate.
                case "BEISTE":
                case "BELLAX":
                case "BELLO2":
                case "BELOAD1":
                case "BEUSLO":
                case "BEUVLO":
                    return string.Format("Index={0}, LLC={1}, ELNO={2}", 2, (int)card.Data[0], (int)card.Data[4]);
                case "BEWAKIN":
                case "BEWALO1":
                    return string.Format("Index={0}, LLC={1}, ELNO={2}", 2, (int)card.Data[0], (int)card.Data[1]);
                case "BGRAV":
                case "BRIGAC":
                case "BRIGDI":
                case "BRIGVE":
                    return string.Format("Index={0}, LLC={1}", 1, (int)card.Data[0]);
                case "BNACCLO":
                case "BNDISPL":
                case "BNLOAD":
                case "BNLOAX":
                case "BNTEMP":
                    return string.Format("Index={0}, LLC={1}, NODENO={2}", 2, (int)card.Data[0], (int)card.Data[4]);
                // BNINCO reads the same positions as the nodal group above (0 and 4) but labels
                // the first value INCONO instead of LLC.
                case "BNINCO":
                    return string.Format("Index={0}, INCONO={1}, NODENO={2}", 2, (int)card.Data[0], (int)card.Data[4]);
                case "BNWALO":
                    return string.Format("Index={0}, LLC={1}, NODENO={2}", 2, (int)card.Data[0], (int)card.Data[1]);
                case "BLDEP":
                case "BNBCD":
                case "BNDOF":
                case "BNMASS":
                case "BQDP":
                case "GCOORD":
                    return string.Format("Index={0}, NODENO={1}", 1, (int)card.Data[0]);
                // For these three cards the element number sits in Data[1], whereas GELREF1 and
                // the MTR cards in the next group take it from Data[0].
                case "BEDRAG1":
                case "BEMASS1":
                case "GELMNT1":
                    return string.Format("Index={0}, ELNO={1}", 1, (int)card.Data[1]);
                case "GELREF1":
                case "MTRMEL":
                case "MTRSEL":
                case "MTRSOL":
                    return string.Format("Index={0}, ELNO={1}", 1, (int)card.Data[0]);
                // GNODE reads its node number from Data[1], unlike GCOORD and the other NODENO
                // cards above, which read Data[0].
                case "GNODE":
                    return string.Format("Index={0}, NODENO={1}", 1, (int)card.Data[1]);
                // These cards carry no index, so only "Index=0" is returned and Data is never
                // read; an empty Data is therefore acceptable for them.
                case "DATE":
                case "GLMASS":
                case "IDENT":
                case "IEND":
                case "TEXT":
                    return string.Format("Index={0}", 0);
                // RVFATDAM takes its two values from Data[1] and Data[2]. The TD cards that follow
                // all read their single index from Data[1].
                case "RVFATDAM":
                    return string.Format("Index={0}, LLC={1}, ELNO={2}", 2, (int)card.Data[1], (int)card.Data[2]);
                case "TDFATDAM":
                    return string.Format("Index={0}, ELNO={1}", 1, (int)card.Data[1]);
                case "TDLOAD":
                    return string.Format("Index={0}, LLC={1}", 1, (int)card.Data[1]);
                case "TDELEMNT":
                case "TDNODE":
                case "TDRESREF":
                case "TDSERIES":
                    return string.Format("Index={0}, IREF={1}", 1, (int)card.Data[1]);
                case "TDMATER":
                case "TDSECT":
                case "TSLAYER":
                    return string.Format("Index={0}, GEONO={1}", 1, (int)card.Data[1]);
                case "TDSETNAM":
                    return string.Format("Index={0}, ISREF={1}", 1, (int)card.Data[1]);
                case "TDSUPNAM":
                    return string.Format("Index={0}, IHREF={1}", 1, (int)card.Data[1]);
                case "SCONCEPT":
                case "SCONMESH":
                case "SCONPLIS":
                case "TDSCONC":
                    return string.Format("Index={0}, IRCON={1}", 1, (int)card.Data[1]);
                case "SPROSELE":
                    return string.Format("Index={0}, IRPSELE={1}", 1, (int)card.Data[1]);
                case "SPROSECT":
                case "SPROMATR":
                case "SPROSEGM":
                case "SPROHYDR":
                case "SPROCODE":
                case "SPROORIE":
                case "SPROECCE":
                case "SPROPILE":
                case "SPROSOIL":
                    return string.Format("Index={0}, IRPATTR={1}", 1, (int)card.Data[1]);
                // Cross-section cards read GEONO from Data[0], whereas TDMATER, TDSECT and TSLAYER
                // above put the same label on Data[1].
                case "GBARM":
                case "GBEAMG":
                case "GBOX":
                case "GCHAN":
                case "GCHANR":
                case "GDOBO":
                case "GELTH":
                case "GIORH":
                case "GIORHR":
                case "GLSEC":
                case "GLSECR":
                case "GPIPE":
                case "GSLAYER":
                case "GTONP":
                case "GUSYI":
                    return string.Format("Index={0}, GEONO={1}", 1, (int)card.Data[0]);
                // All material cards in this group report MATNO from Data[0].
                case "MAXDMP":
                case "MAXSPR":
                case "MCNT":
                case "MGDAMP":
                case "MGLDAMP":
                case "MGLMASS":
                case "MGMASS":
                case "MGSPRNG":
                case "MISOAL":
                case "MISOEML":
                case "MISOHL":
                case "MISOHNL":
                case "MISOPL":
                case "MISOSEL":
                case "MISTEL":
                case "MORSMEL":
                case "MORSSEL":
                case "MORSSOL":
                case "MSHGLSP":
                case "MTENONL":
                    return string.Format("Index={0}, MATNO={1}", 1, (int)card.Data[0]);
                // An unlisted identifier returns null rather than throwing, so callers must test
                // the result before using it.
                default:
                    return null;
            }
        }

        const int _index_0 = 0;
        const int _index_1 = 1;
        const int _index_2 = 2;
        const int _index_3 = 3;

        public static int[] GetIndexInfo(SifCard card)
        {
            // Returns the same values as GetInfo but without labels: element 0 is the count n and
            // elements 1..n are the index values, so for every listed identifier the array length
            // is n+1. Cases are grouped by the Data positions they read rather than by label. For
            // example, ACFD and BNWALO share one branch even though GetInfo labels them
            // differently.
            switch (card.Ident)
            {
                case "ACFD":
                case "BEWAKIN":
                case "BEWALO1":
                case "BNWALO":
                    // A BNWALO card with Data[0]=5 and Data[1]=12 yields {2, 5, 12}.
                    return new int[] { 2, (int)card.Data[0], (int)card.Data[1] };
                case "BEISTE":
                case "BELLAX":
                case "BELLO2":
                case "BELOAD1":
                case "BEUSLO":
                case "BEUVLO":
                case "BNACCLO":
                case "BNDISPL":
                case "BNINCO":
                case "BNLOAD":
                case "BNLOAX":
                case "BNTEMP":
                    // This group reads positions 0 and 4, so these cards need at least five Data
                    // entries.
                    return new int[] { 2, (int)card.Data[0], (int)card.Data[4] };
                case "ADDATA":
                case "BELFIX":
                case "BGRAV":
                case "BLDEP":
                case "BNBCD":
                case "BNDOF":
                case "BNMASS":
                case "BNTRCOS":
                case "BRIGAC":
                case "BRIGDI":
                case "BRIGVE":
                case "BQDP":
                case "GCOORD":
                case "GELREF1":
                case "GBARM":
                case "GBEAMG":
                case "GBOX":
                case "GCHAN":
                case "GCHANR":
                case "GCROINT":
                case "GDOBO":
                case "GECC":
                case "GECCEN":
                case "GELINT":
                case "GELSTRP":
                case "GELTH":
                case "GIORH":
                case "GIORHR":
                case "GLSEC":
                case "GLSECR":
                case "GPIPE":
                case "GSEPSPEC":
                case "GSLAYER":
                case "GSLPLATE":
                case "GSLSTIFF":
                case "GTONP":
                case "GUNIVEC":
                case "GUSYI":
                case "MAXDMP":
                case "MAXSPR":
                case "MCNT":
                case "MGDAMP":
                case "MGLDAMP":
                case "MGLMASS":
                case "MGMASS":
                case "MGSPRNG":
                case "MISOAL":
                case "MISOEML":
                case "MISOHL":
                case "MISOHNL":
                case "MISOPL":
                case "MISOSEL":
                case "MISTEL":
                case "MORSMEL":
                case "MORSSEL":
                case "MORSSOL":
                case "MSHGLSP":
                case "MTEMP":
                case "MTENONL":
                case "MTRMEL":
                case "MTRSEL":
                case "MTRSOL":
                    // The single index comes from Data[0]; a GCOORD card whose Data[0] is 17 gives
                    // {1, 17}.
                    return new int[] { 1, (int)card.Data[0] };
                case "DATE":
                case "GLMASS":
                case "IDENT":
                case "IEND":
                case "TEXT":
                    // Cards without an index give the one-element array {0}. This is distinct from
                    // null, which marks an unknown identifier.
                    return new int[] { 0 };
                // GSETMEMB and RVFATDAM are grouped because both read Data[1] and Data[2],
                // skipping Data[0].
                case "GSETMEMB":
                case "RVFATDAM":
                    return new int[] { 2, (int)card.Data[1], (int)card.Data[2] };
                case "BEDRAG1":
                case "BEMASS1":
                case "GELMNT1":
                case "GNODE":
                case "SCONCEPT":
                case "SCONMESH":
                case "SCONPLIS":
                case "SPROSELE":
                case "SPROSECT":
                case "SPROMATR":
                case "SPROSEGM":
                case "SPROHYDR":
                case "SPROCODE":
                case "SPROORIE":
                case "SPROECCE":
                case "SPROPILE":
                case "SPROSOIL":
                case "TDELEMNT":
                case "TDFATDAM":
                case "TDLOAD":
                case "TDMATER":
                case "TDNODE":
                case "TDRESREF":
                case "TDSECT":
                case "TDSERIES":
                case "TDSETNAM":
                case "TDSUPNAM":
                case "TDSCONC":
                case "TSLAYER":
                    // Every card here reads its single index from Data[1]; a GNODE card with
                    // Data[1]=42 gives {1, 42}.
                    return new int[] { 1, (int)card.Data[1] };
                // An unknown identifier yields null, not an empty array, so a caller reading
                // element 0 must check for null first.
                default:
                    return null;
            }
        }

        /// <summary>
        /// returns a digit for a SIF card that describes the sort order
        /// </summary>
        /// <param name="ident"></param>
        /// <returns></returns>
        public static int GetSifCardOrder(string ident)
        {
            // ident is matched case-sensitively, and null or any unlisted string reaches the
            // default. Each result is the ordinal of the matching SifCardOrder member, so the
            // declaration order of the enum, not the order of these cases, decides the ranking.
            switch (ident)
            {
                // IDENT ranks 0, DATE 1, TEXT 2 and GNODE 3, so an ascending sort by this value
                // places IDENT, DATE and TEXT first, then GNODE.
                case "IDENT": return (int)SifCardOrder._ident;
                case "DATE": return (int)SifCardOrder._date;
                case "TEXT": return (int)SifCardOrder._text;
                case "GNODE": return (int)SifCardOrder._gnode;
                case "GCOORD": return (int)SifCardOrder._gcoord;
                case "GELMNT1": return (int)SifCardOrder._gelmnt1;
                case "GELREF1": return (int)SifCardOrder._gelref1;
                case "GSLAYER": return (int)SifCardOrder._gslayer;
                case "GSLPLATE": return (int)SifCardOrder._gslplate;
                case "GSLSTIFF": return (int)SifCardOrder._gslstiff;
                case "GSETMEMB": return (int)SifCardOrder._gsetmemb;
                case "MAXDMP": return (int)SifCardOrder._maxdmp;
                case "MAXSPR": return (int)SifCardOrder._maxspr;
                case "MCNT": return (int)SifCardOrder._mcnt;
                case "MGDAMP": return (int)SifCardOrder._mgdamp;
                case "MGLDAMP": return (int)SifCardOrder._mgldamp;
                case "MGLMASS": return (int)SifCardOrder._mglmass;
                case "MGMASS": return (int)SifCardOrder._mgmass;
                case "MGSPRNG": return (int)SifCardOrder._mgsprng;
                case "MISOAL": return (int)SifCardOrder._misoal;
                case "MISOEML": return (int)SifCardOrder._misoeml;
                case "MISOHL": return (int)SifCardOrder._misohl;
                case "MISOHNL": return (int)SifCardOrder._misohnl;
                case "MISOPL": return (int)SifCardOrder._misopl;
                case "MISOSEL": return (int)SifCardOrder._misosel;
                case "MISTEL": return (int)SifCardOrder._mistel;
                case "MORSMEL": return (int)SifCardOrder._morsmel;
                case "MORSSEL": return (int)SifCardOrder._morssel;
                case "MORSSOL": return (int)SifCardOrder._morssol;
                case "MSHGLSP": return (int)SifCardOrder._mshglsp;
                case "MTEMP": return (int)SifCardOrder._mtemp;
                case "MTENONL": return (int)SifCardOrder._mtenonl;
                case "MTRMEL": return (int)SifCardOrder._mtrmel;
                case "MTRSEL": return (int)SifCardOrder._mtrsel;
                case "MTRSOL": return (int)SifCardOrder._mtrsol;
                case "GLMASS": return (int)SifCardOrder._glmass;
                case "GBARM": return (int)SifCardOrder._gbarm;
                case "GBOX": return (int)SifCardOrder._gbox;
                case "GCHAN": return (int)SifCardOrder._gchan;
                case "GCHANR": return (int)SifCardOrder._gchanr;
                case "GDOBO": return (int)SifCardOrder._gdobo;
                case "GIORH": return (int)SifCardOrder._giorh;
                case "GIORHR": return (int)SifCardOrder._giorhr;
                case "GLSEC": return (int)SifCardOrder._glsec;
                case "GLSECR": return (int)SifCardOrder._glsecr;
                case "GPIPE": return (int)SifCardOrder._gpipe;
                case "GTONP": return (int)SifCardOrder._gtonp;
                case "GUSYI": return (int)SifCardOrder._gusyi;
                case "GBEAMG": return (int)SifCardOrder._gbeamg;
                case "GELTH": return (int)SifCardOrder._gelth;
                case "GECC": return (int)SifCardOrder._gecc;
                case "GECCEN": return (int)SifCardOrder._geccen;
                case "GELINT": return (int)SifCardOrder._gelint;
                case "GELSTRP": return (int)SifCardOrder._gelstrp;
                case "GCROINT": return (int)SifCardOrder._gcroint;
                case "BNBCD": return (int)SifCardOrder._bnbcd;
                case "BLDEP": return (int)SifCardOrder._bldep;
                case "BNDOF": return (int)SifCardOrder._bndof;
                case "BNTRCOS": return (int)SifCardOrder._bntrcos;
                case "GUNIVEC": return (int)SifCardOrder._gunivec;
                case "BNINCO": return (int)SifCardOrder._bninco;
                case "BQDP": return (int)SifCardOrder._bqdp;
                case "BGRAV": return (int)SifCardOrder._bgrav;
                case "BRIGAC": return (int)SifCardOrder._brigac;
                case "BRIGDI": return (int)SifCardOrder._brigdi;
                case "BRIGVE": return (int)SifCardOrder._brigve;
                case "BEISTE": return (int)SifCardOrder._beiste;
                case "BELFIX": return (int)SifCardOrder._belfix;
                case "BELLAX": return (int)SifCardOrder._bellax;
                case "BELLO2": return (int)SifCardOrder._bello2;
                case "BELOAD1": return (int)SifCardOrder._beload1;
                case "BEDRAG1": return (int)SifCardOrder._bedrag1;
                case "BEMASS1": return (int)SifCardOrder._bemass1;
                case "BEUSLO": return (int)SifCardOrder._beuslo;
                case "BEUVLO": return (int)SifCardOrder._beuvlo;
                case "BEWAKIN": return (int)SifCardOrder._bewakin;
                case "BEWALO1": return (int)SifCardOrder._bewalo1;
                case "BNLOAD": return (int)SifCardOrder._bnload;
                case "BNLOAX": return (int)SifCardOrder._bnloax;
                case "BNACCLO": return (int)SifCardOrder._bnacclo;
                case "BNDISPL": return (int)SifCardOrder._bndispl;
                case "BNTEMP": return (int)SifCardOrder._bntemp;
                case "BNMASS": return (int)SifCardOrder._bnmass;
                case "BNWALO": return (int)SifCardOrder._bnwalo;
                case "ACFD": return (int)SifCardOrder._acfd;
                case "ADDATA": return (int)SifCardOrder._addata;
                case "RVFATDAM": return (int)SifCardOrder._rvfatdam;
                case "TDELEMNT": return (int)SifCardOrder._tdelemnt;
                case "TDFATDAM": return (int)SifCardOrder._tdfatdam;
                case "TDLOAD": return (int)SifCardOrder._tdload;
                case "TDMATER": return (int)SifCardOrder._tdmater;
                case "TDNODE": return (int)SifCardOrder._tdnode;
                case "TDRESREF": return (int)SifCardOrder._tdresref;
                case "TDSECT": return (int)SifCardOrder._tdsect;
                case "TDSERIES": return (int)SifCardOrder._tdseries;
                case "TDSETNAM": return (int)SifCardOrder._tdsetnam;
                case "TDSUPNAM": return (int)SifCardOrder._tdsupnam;
                case "TSLAYER": return (int)SifCardOrder._tslayer;
                case "GSEPSPEC": return (int)SifCardOrder._gsepspec;
                case "SCONCEPT": return (int)SifCardOrder._sconcept;
                case "SCONMESH": return (int)SifCardOrder._sconmesh;
                case "SCONPLIS": return (int)SifCardOrder._sconplis;
                case "SPROSELE": return (int)SifCardOrder._sprosele;
                case "SPROSECT": return (int)SifCardOrder._sprosect;
                case "SPROMATR": return (int)SifCardOrder._spromatr;
                case "SPROSEGM": return (int)SifCardOrder._sprosegm;
                case "SPROHYDR": return (int)SifCardOrder._sprohydr;
                case "SPROCODE": return (int)SifCardOrder._sprocode;
                case "SPROORIE": return (int)SifCardOrder._sproorie;
                case "SPROECCE": return (int)SifCardOrder._sproecce;
                case "SPROPILE": return (int)SifCardOrder._spropile;
                case "SPROSOIL": return (int)SifCardOrder._sprosoil;
                case "TDSCONC": return (int)SifCardOrder._tdsconc;
                case "IEND": return (int)SifCardOrder._iend;
                // -1 is lower than every enum ordinal, so in an ascending sort an unknown
                // identifier lands ahead of IDENT.
                default: return -1;
            }
        }

        /// <summary>
        /// Members have no explicit values, so each takes its declaration position starting at 0.
        /// As a nested type without a modifier the enum is private, and callers see its numbers
        /// only through GetSifCardOrder. Inserting a member shifts the number of every later
        /// member. A new card type needs both a member here and a case in GetSifCardOrder.
        /// </summary>
        enum SifCardOrder
        {
            /// <summary>
            /// _ident is 0, and _gcoord four members below is 4, which is what GetSifCardOrder
            /// returns for "GCOORD".
            /// </summary>
            _ident,
            _date,
            _text,
            _gnode,
            _gcoord,
            _gelmnt1,
            _gelref1,
            _gslayer,
            _gslplate,
            _gslstiff,
            _gsetmemb,
            _maxdmp,
            _maxspr,
            _mcnt,
            _mgdamp,
            _mgldamp,
            _mglmass,
            _mgmass,
            _mgsprng,
            _misoal,
            _misoeml,
            _misohl,
            _misohnl,
            _misopl,
            _misosel,
            _mistel,
            _morsmel,
            _morssel,
            _morssol,
            _mshglsp,
            _mtemp,
            _mtenonl,
            _mtrmel,
            _mtrsel,
            _mtrsol,
            _glmass,
            _gbarm,
            _gbox,
            _gchan,
            _gchanr,
            _gdobo,
            _giorh,
            _giorhr,
            _glsec,
            _glsecr,
            _gpipe,
            _gtonp,
            _gusyi,
            _gbeamg,
            _gelth,
            _gecc,
            _geccen,
            _gelint,
            _gelstrp,
            _gcroint,
            _bnbcd,
            _bldep,
            _bndof,
            _bntrcos,
            _gunivec,
            _bninco,
            _bqdp,
            _bgrav,
            _brigac,
            _brigdi,
            _brigve,
            _beiste,
            _belfix,
            _bellax,
            _bello2,
            _beload1,
            _bedrag1,
            _bemass1,
            _beuslo,
            _beuvlo,
            _bewakin,
            _bewalo1,
            _bnload,
            _bnloax,
            _bnacclo,
            _bndispl,
            _bntemp,
            _bnmass,
            _bnwalo,
            _acfd,
            _addata,
            _rvfatdam,
            _tdelemnt,
            _tdfatdam,
            _tdload,
            _tdmater,
            _tdnode,
            _tdresref,
            _tdsect,
            _tdseries,
            _tdsetnam,
            _tdsupnam,
            _tslayer,
            _gsepspec,
            _sconcept,
            _sconmesh,
            _sconplis,
            _sprosele,
            _sprosect,
            _spromatr,
            _sprosegm,
            _sprohydr,
            _sprocode,
            _sproorie,
            _sproecce,
            _spropile,
            _sprosoil,
            _tdsconc,
            /// <summary>
            /// _iend is the 114th member, so GetSifCardOrder returns 113 for IEND, the highest
            /// value it can return.
            /// </summary>
            _iend
        }
    }
}
