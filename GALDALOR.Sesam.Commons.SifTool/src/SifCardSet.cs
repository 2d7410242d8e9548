/*
 * Supplies fixed, sorted lists of SIF card identifiers that callers can test identifiers against.
 * Each method builds a new List<string> on every call, adds the identifiers one at a time and
 * sorts the list before returning it. Because of this, a caller may change the list it receives
 * without affecting later calls. Both methods produce the same 114 identifiers, the same set that
 * GetSifCardOrder in SifCardIndexInfo ranks.
 */
using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// classhelps to validate SIF cards
    /// </summary>
    public static class SifCardSet
    {
        /// <summary>
        /// returns a list of all SIF character sets, bedsides DIF cards
        /// </summary>
        /// <returns></returns>
        public static List<string> GetSIFCardSet()
        {
            // A fresh list is created on each call, so no caller shares or can alter another
            // caller's copy.
            List<string> cards = new List<string>();

            // The adds follow the order of the cases in GetInfo. That grouping does not reach the
            // caller, because the list is sorted before it is returned.
            cards.Add("ACFD");
            cards.Add("ADDATA");
            cards.Add("BELFIX");
            cards.Add("BNTRCOS");
            cards.Add("GUNIVEC");
            cards.Add("GCROINT");
            cards.Add("GECC");
            cards.Add("GECCEN");
            cards.Add("GELINT");
            cards.Add("GELSTRP");
            cards.Add("GSEPSPEC");
            cards.Add("GSETMEMB");
            cards.Add("GSLPLATE");
            cards.Add("GSLSTIFF");
            cards.Add("MTEMP");

            // This block holds the load and nodal cards that GetInfo reports with LLC, INCONO or
            // NODENO labels.
            cards.Add("BEISTE");
            cards.Add("BELLAX");
            cards.Add("BELLO2");
            cards.Add("BELOAD1");
            cards.Add("BEUSLO");
            cards.Add("BEUVLO");
            cards.Add("BEWAKIN");
            cards.Add("BEWALO1");
            cards.Add("BGRAV");
            cards.Add("BRIGAC");
            cards.Add("BRIGDI");
            cards.Add("BRIGVE");
            cards.Add("BNACCLO");
            cards.Add("BNDISPL");
            cards.Add("BNLOAD");
            cards.Add("BNLOAX");
            cards.Add("BNTEMP");
            cards.Add("BNINCO");
            cards.Add("BNWALO");
            cards.Add("BLDEP");
            cards.Add("BNBCD");
            cards.Add("BNDOF");
            cards.Add("BNMASS");
            cards.Add("BQDP");
            cards.Add("GCOORD");

            // This block covers the ELNO and NODENO cards, the five cards without an index, and
            // the fatigue and load cards.
            cards.Add("BEDRAG1");
            cards.Add("BEMASS1");
            cards.Add("GELMNT1");
            cards.Add("GELREF1");
            cards.Add("MTRMEL");
            cards.Add("MTRSEL");
            cards.Add("MTRSOL");
            cards.Add("GNODE");
            cards.Add("DATE");
            cards.Add("GLMASS");
            cards.Add("IDENT");
            cards.Add("IEND");
            cards.Add("TEXT");
            cards.Add("RVFATDAM");
            cards.Add("TDFATDAM");
            cards.Add("TDLOAD");

            cards.Add("TDELEMNT");
            cards.Add("TDNODE");
            cards.Add("TDRESREF");
            cards.Add("TDSERIES");
            cards.Add("TDMATER");
            cards.Add("TDSECT");
            cards.Add("TSLAYER");
            cards.Add("TDSETNAM");
            cards.Add("TDSUPNAM");

            cards.Add("SCONCEPT");
            cards.Add("SCONMESH");
            cards.Add("SCONPLIS");
            cards.Add("TDSCONC");

            cards.Add("SPROSELE");
            cards.Add("SPROSECT");
            cards.Add("SPROMATR");
            cards.Add("SPROSEGM");
            cards.Add("SPROHYDR");
            cards.Add("SPROCODE");
            cards.Add("SPROORIE");
            cards.Add("SPROECCE");
            cards.Add("SPROPILE");
            cards.Add("SPROSOIL");

            // This last block holds cross-section and material cards; MTENONL is the final add,
            // but sorting moves it.
            cards.Add("GBARM");
            cards.Add("GBEAMG");
            cards.Add("GBOX");
            cards.Add("GCHAN");
            cards.Add("GCHANR");
            cards.Add("GDOBO");
            cards.Add("GELTH");
            cards.Add("GIORH");
            cards.Add("GIORHR");
            cards.Add("GLSEC");
            cards.Add("GLSECR");
            cards.Add("GPIPE");
            cards.Add("GSLAYER");
            cards.Add("GTONP");
            cards.Add("GUSYI");
            cards.Add("MAXDMP");
            cards.Add("MAXSPR");
            cards.Add("MCNT");
            cards.Add("MGDAMP");
            cards.Add("MGLDAMP");
            cards.Add("MGLMASS");
            cards.Add("MGMASS");
            cards.Add("MGSPRNG");
            cards.Add("MISOAL");
            cards.Add("MISOEML");
            cards.Add("MISOHL");
            cards.Add("MISOHNL");
            cards.Add("MISOPL");
            cards.Add("MISOSEL");
            cards.Add("MISTEL");
            cards.Add("MORSMEL");
            cards.Add("MORSSEL");
            cards.Add("MORSSOL");
            cards.Add("MSHGLSP");
            cards.Add("MTENONL");
            // List.Sort without a comparer uses the default string comparer, which follows the
            // current culture. For these upper-case letters and digits the result is alphabetical:
            // it starts ACFD, ADDATA, BEDRAG1 and ends with TSLAYER. No identifier is added twice;
            // a duplicate add would leave two equal entries side by side.
            cards.Sort();
            return cards;
        }
        /// <summary>
        /// returns a list of all SIF character sets that can be used in B model definition
        /// </summary>
        /// <returns></returns>
        public static List<string> GetSIFCardSet_B()
        {
            // Builds the same 114 identifiers in the same order as GetSIFCardSet, so the sorted
            // results are equal. An identifier added to one method is not picked up by the other.
            List<string> cards = new List<string>();

            // Each identifier added here has a matching case in GetSifCardOrder, so any entry of
            // this list ranks 0 or higher there.
            cards.Add("ACFD");
            cards.Add("ADDATA");
            cards.Add("BELFIX");
            cards.Add("BNTRCOS");
            cards.Add("GUNIVEC");
            cards.Add("GCROINT");
            cards.Add("GECC");
            cards.Add("GECCEN");
            cards.Add("GELINT");
            cards.Add("GELSTRP");
            cards.Add("GSEPSPEC");
            cards.Add("GSETMEMB");
            cards.Add("GSLPLATE");
            cards.Add("GSLSTIFF");
            cards.Add("MTEMP");
            cards.Add("BEISTE");
            cards.Add("BELLAX");
            cards.Add("BELLO2");
            cards.Add("BELOAD1");
            cards.Add("BEUSLO");
            cards.Add("BEUVLO");
            cards.Add("BEWAKIN");
            cards.Add("BEWALO1");
            cards.Add("BGRAV");
            cards.Add("BRIGAC");
            cards.Add("BRIGDI");
            cards.Add("BRIGVE");
            cards.Add("BNACCLO");
            cards.Add("BNDISPL");
            cards.Add("BNLOAD");
            cards.Add("BNLOAX");
            cards.Add("BNTEMP");
            cards.Add("BNINCO");
            cards.Add("BNWALO");
            cards.Add("BLDEP");
            cards.Add("BNBCD");
            cards.Add("BNDOF");
            cards.Add("BNMASS");
            cards.Add("BQDP");
            cards.Add("GCOORD");
            cards.Add("BEDRAG1");
            cards.Add("BEMASS1");
            cards.Add("GELMNT1");
            cards.Add("GELREF1");
            cards.Add("MTRMEL");
            cards.Add("MTRSEL");
            cards.Add("MTRSOL");
            cards.Add("GNODE");
            cards.Add("DATE");
            cards.Add("GLMASS");
            cards.Add("IDENT");
            cards.Add("IEND");
            cards.Add("TEXT");
            cards.Add("RVFATDAM");
            cards.Add("TDFATDAM");
            cards.Add("TDLOAD");
            cards.Add("TDELEMNT");
            cards.Add("TDNODE");
            cards.Add("TDRESREF");
            cards.Add("TDSERIES");
            cards.Add("TDMATER");
            cards.Add("TDSECT");
            cards.Add("TSLAYER");
            cards.Add("TDSETNAM");
            cards.Add("TDSUPNAM");
            cards.Add("SCONCEPT");
            cards.Add("SCONMESH");
            cards.Add("SCONPLIS");
            cards.Add("TDSCONC");
            cards.Add("SPROSELE");
            cards.Add("SPROSECT");
            cards.Add("SPROMATR");
            cards.Add("SPROSEGM");
            cards.Add("SPROHYDR");
            cards.Add("SPROCODE");
            cards.Add("SPROORIE");
            cards.Add("SPROECCE");
            cards.Add("SPROPILE");
            cards.Add("SPROSOIL");
            cards.Add("GBARM");
            cards.Add("GBEAMG");
            cards.Add("GBOX");
            cards.Add("GCHAN");
            cards.Add("GCHANR");
            cards.Add("GDOBO");
            cards.Add("GELTH");
            cards.Add("GIORH");
            cards.Add("GIORHR");
            cards.Add("GLSEC");
            cards.Add("GLSECR");
            cards.Add("GPIPE");
            cards.Add("GSLAYER");
            cards.Add("GTONP");
            cards.Add("GUSYI");
            cards.Add("MAXDMP");
            cards.Add("MAXSPR");
            cards.Add("MCNT");
            cards.Add("MGDAMP");
            cards.Add("MGLDAMP");
            cards.Add("MGLMASS");
            cards.Add("MGMASS");
            cards.Add("MGSPRNG");
            cards.Add("MISOAL");
            cards.Add("MISOEML");
            cards.Add("MISOHL");
            cards.Add("MISOHNL");
            cards.Add("MISOPL");
            cards.Add("MISOSEL");
            cards.Add("MISTEL");
            cards.Add("MORSMEL");
            cards.Add("MORSSEL");
            cards.Add("MORSSOL");
            cards.Add("MSHGLSP");
            cards.Add("MTENONL");
            // Sorting again gives callers the same alphabetical order as GetSIFCardSet, whatever
            // order the adds above are in.
            cards.Sort();
            return cards;
        }
    }
}
