/*
 * Holds fixed lists of SIF card names, grouped as result cards, material cards, section cards and
 * beam section cards. The static constructor builds them once, and read-only properties expose
 * them. The properties return the stored list objects themselves, so anything a caller adds or
 * removes is seen by every later caller of the same property. Names keep their trailing-space
 * padding, so lookups need the same padded form.
 */
using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool
{
    internal static class SIFInfo
    {
        /// <summary>
        /// RC backs ResultCards but also holds the node, coordinate and element cards added first.
        /// A membership test against ResultCards therefore succeeds for those four as well.
        /// </summary>
        private static List<string> RC;
        private static List<string> materialCards;
        private static List<string> sectionCards;
        private static List<string> beamSectionCards;

        /// <summary>
        /// Runs once before the first property access. RC is filled in two stages: the result cards
        /// are appended after the other three lists are built, so the node and element names stay
        /// at the front of the list.
        /// </summary>
        static SIFInfo()
        {
            RC = new List<string>();
            RC.Add("GNODE   ");
            RC.Add("GCOORD  ");
            RC.Add("GELMNT1 ");
            RC.Add("GELMNT2 ");

            // Every name in this list is eight characters with space padding. It contains every
            // material card that SIFElementTypeInfo allows for any element type, plus others such
            // as MCNT and MTEMP that no element type there accepts.
            materialCards = new List<string>();
            materialCards.Add("MAXDMP  ");
            materialCards.Add("MAXSPR  ");
            materialCards.Add("MCNT    ");
            materialCards.Add("MGDAMP  ");
            materialCards.Add("MGLDAMP ");
            materialCards.Add("MGLMASS ");
            materialCards.Add("MGMASS  ");
            materialCards.Add("MGSPRNG ");
            materialCards.Add("MISOAL  ");
            materialCards.Add("MISOEML ");
            materialCards.Add("MISOHL  ");
            materialCards.Add("MISOHNL ");
            materialCards.Add("MISOPL  ");
            materialCards.Add("MISOSEL ");
            materialCards.Add("MISTEL  ");
            materialCards.Add("MORSMEL ");
            materialCards.Add("MORSSEL ");
            materialCards.Add("MORSSOL ");
            materialCards.Add("MSHGLSP ");
            materialCards.Add("MTEMP   "); // Thermal temperature dependent material properties
            materialCards.Add("MTENONL ");
            materialCards.Add("MTRMEL  ");
            materialCards.Add("MTRSEL  ");
            materialCards.Add("MTRSOL  ");

            // Kept apart from beamSectionCards, which holds the profile-specific beam section
            // cards. A caller that wants every section card must consult both properties.
            sectionCards = new List<string>();

            sectionCards.Add("GELTH   ");
            sectionCards.Add("GBEAMG  ");

            beamSectionCards = new List<string>();

            beamSectionCards.Add("GIORH   ");
            beamSectionCards.Add("GUSYI   ");
            beamSectionCards.Add("GCHAN   ");
            beamSectionCards.Add("GBOX    ");
            beamSectionCards.Add("GPIPE   ");
            beamSectionCards.Add("GBARM   ");
            beamSectionCards.Add("GTONP   ");
            beamSectionCards.Add("GDOBO   ");
            beamSectionCards.Add("GLSEC   ");
            beamSectionCards.Add("GIORHR  ");
            beamSectionCards.Add("GCHANR  ");
            beamSectionCards.Add("GLSECR  ");


            // Result cards.
            RC.Add("GSETMEMB");
            RC.Add("HIERARCH");
            RC.Add("HSUPTRAN");
            RC.Add("HSUPSTAT");
            RC.Add("RBLODCMB");
            RC.Add("RDELNFOR");
            RC.Add("RDFORCES");
            RC.Add("RDIELCOR");
            RC.Add("RDMLFACT");
            RC.Add("RDNODRES");
            RC.Add("RDPOINTS");
            RC.Add("RDRESCMB");
            RC.Add("RDRESREF");
            RC.Add("RDSERIES");
            RC.Add("RDSTRAIN");
            RC.Add("RDSTRESS");
            RC.Add("RDTRANS ");
            RC.Add("RSUPTRAN");
            RC.Add("RSUMLOAD");
            RC.Add("RSUMREAC");
            RC.Add("RVNODDIS");
            RC.Add("RVNODREA");
            RC.Add("RVSTRAIN");
            RC.Add("RVSTRESS");
            RC.Add("TDRESREF");
            RC.Add("TDSERIES");
            RC.Add("TDSETNAM");
            RC.Add("TDSUPNAM");
            RC.Add("TELEMENT");
            RC.Add("TNODE   ");
            RC.Add("W1EXFORC");
            RC.Add("W1MATRIX");
            RC.Add("WIMOTION");
            RC.Add("WISFORCE");
            RC.Add("W2EXFDIF");
            RC.Add("W2EXFSUM");
            RC.Add("W2FLUDIF");
            RC.Add("W2FLUSUM");
            RC.Add("W2HDRIFT");
            RC.Add("W2MDRIFT");
            RC.Add("WBODCON ");
            RC.Add("WBODY   ");
            RC.Add("WDRESREF");
            RC.Add("WFKPOINT");
            RC.Add("WFLUIDKN");
            RC.Add("WGLOBDEF");
            RC.Add("WGRESPON");
            RC.Add("WSCATTER");
            RC.Add("WSECTION");
            RC.Add("WSURFACE");
            RC.Add("TDBODNAM");
            RC.Add("TDRSNAM");
            RC.Add("TDSCATTER");
        }

        /// <summary>
        /// Returns the live RC list rather than a copy, including its four node and element
        /// entries.
        /// </summary>
        internal static List<string> ResultCards
        {
            get
            {
                return RC;
            }
        }


        internal static List<string> MaterialCards
        {
            get
            {
                return materialCards;
            }
        }

        internal static List<string> SectionCards
        {
            get
            {
                return sectionCards;
            }
        }

        internal static List<string> BeamSectionCards
        {
            get
            {
                return beamSectionCards;
            }
        }
    }
}
