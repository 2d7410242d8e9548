/*
 * Maps numeric SIF element type codes to the material card names that may be paired with them, to
 * a short display name, and to a beam flag. A static constructor fills one list per element family
 * once, and GetLegalMaterialForElement then returns either one of those shared lists or a newly
 * built beam, shell or membrane list. Every card name in this class is eight characters, padded
 * with trailing spaces, so callers must compare against the padded text. Unknown type codes give
 * null from the lookup, "Unknown element." from the name method and false from IsABeam.
 */
using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Has no instance state. All members are static, and the static constructor creates every
    /// static list before first use.
    /// </summary>
    internal class SIFElementTypeInfo
    {
        /// <summary>
        /// One private list per element family. GetLegalMaterialForElement returns these instances
        /// directly, so a caller that adds to or removes from a returned list changes the answer
        /// for every later caller.
        /// </summary>
        private static List<string> MgMassMaterialCards;
        private static List<string> MglMassMaterialCards;
        private static List<string> MglDampMaterialCards;
        private static List<string> MaxSpringMaterialCards;
        private static List<string> MaxDampMaterialCards;
        private static List<string> MgSpringMaterialCards;
        private static List<string> MgDampMaterialCards;
        private static List<string> SolidMaterialCards;
        private static List<string> Solid21MaterialCards;
        private static List<string> Shell26MaterialCards;
        private static List<string> Shell27MaterialCards;
        private static List<string> Shell28MaterialCards;

        static SIFElementTypeInfo()
        {
            MgMassMaterialCards = new List<string>();
            MgMassMaterialCards.Add("MGMASS  ");

            MglMassMaterialCards = new List<string>();
            MglMassMaterialCards.Add("MGLMASS ");

            MglDampMaterialCards = new List<string>();
            MglDampMaterialCards.Add("MGLDAMP ");

            MaxSpringMaterialCards = new List<string>();
            MaxSpringMaterialCards.Add("MAXSPR  ");

            MaxDampMaterialCards = new List<string>();
            MaxDampMaterialCards.Add("MAXDMP  ");
            MgSpringMaterialCards = new List<string>();
            MgSpringMaterialCards.Add("MGSPRNG ");

            MgDampMaterialCards = new List<string>();
            MgDampMaterialCards.Add("MGDAMP  ");

            SolidMaterialCards = new List<string>();
            SolidMaterialCards.Add("MISOSEL ");
            SolidMaterialCards.Add("MISOPL  ");
            SolidMaterialCards.Add("MORSSOL ");
            SolidMaterialCards.Add("MTRSOL  ");

            // Solid21 accepts only two of the four solid cards: MISOPL and MTRSOL are left out.
            Solid21MaterialCards = new List<string>();
            Solid21MaterialCards.Add("MISOSEL ");
            Solid21MaterialCards.Add("MORSSOL ");

            Shell26MaterialCards = new List<string>();
            Shell26MaterialCards.Add("MISOSEL ");
            Shell26MaterialCards.Add("MORSSEL ");
            Shell26MaterialCards.Add("MTRSEL  ");

            // Unlike Shell26, Shell27 does not accept MISOSEL.
            Shell27MaterialCards = new List<string>();
            Shell27MaterialCards.Add("MORSSEL ");
            Shell27MaterialCards.Add("MTRSEL  ");

            // Shell28 accepts the three Shell26 cards plus MISOPL.
            Shell28MaterialCards = new List<string>();
            Shell28MaterialCards.Add("MISOSEL ");//local
            Shell28MaterialCards.Add("MISOPL  ");
            Shell28MaterialCards.Add("MORSSEL ");
            Shell28MaterialCards.Add("MTRSEL  ");
        }

        /// <summary>
        /// Builds a new one-entry list on each call, so a caller may modify it without affecting
        /// others. Shared by element types 2, 10, 15, 22 and 23.
        /// </summary>
        internal static List<string> GetBeamMaterialCards()
        {
            //return in this case a long list(beam) and do not bother of returning null.
            return (new List<string>(1) { "MISOSEL " });
        }

        /// <summary>
        /// Returns the same three cards as GetMembraneMaterialCards, in a new list on each call.
        /// Used for types 24 and 25.
        /// </summary>
        internal static List<string> GetShellMaterialCards()
        {
            //return in this case a long list(shell) and do not bother of returning null.
            return (new List<string>(3) { "MISOSEL ", "MORSMEL ", "MTRMEL  " });
        }

        /// <summary>
        /// Used for membrane types 3, 6, 8 and 9.
        /// </summary>
        internal static List<string> GetMembraneMaterialCards()
        {
            //return in this case a long list(membrane) and do not bother of returning null.
            return (new List<string>(3) { "MISOSEL ", "MORSMEL ", "MTRMEL  " });
        }

        /// <summary>
        /// Example: eltype 20 returns the shared four-card solid list, and eltype 24 returns a new
        /// three-entry shell list. Eltype 14 or 29 reaches the default and returns null, so callers
        /// must check for null before iterating.
        /// </summary>
        public static List<string> GetLegalMaterialForElement(int eltype)
        {
            switch (eltype)
            {
                case 2://Beam2D
                    return GetBeamMaterialCards();
                case 3://Membran3
                    return GetMembraneMaterialCards();
                case 6://Membran6
                    return GetMembraneMaterialCards();
                case 8://Membran8
                    return GetMembraneMaterialCards();
                case 9://Membran9
                    return GetMembraneMaterialCards();
                case 10://Beam3D
                    return GetBeamMaterialCards();
                case 11://MGMASS
                    return MgMassMaterialCards;
                case 12://MGLMASS
                    return MglMassMaterialCards;
                case 13://MGLDAMP
                    return MglDampMaterialCards;
                case 15://Beam3D2
                    return GetBeamMaterialCards();
                case 16://MAXSPR
                    return MaxSpringMaterialCards;
                case 17://MAXDMP
                    return MaxDampMaterialCards;
                case 18://MGSPRING
                    return MgSpringMaterialCards;
                case 19://MGDAMP
                    return MgDampMaterialCards;
                case 20://Solid20
                    return SolidMaterialCards;
                case 21://Solid21
                    return Solid21MaterialCards;
                case 22://Beam3D3  //Warping concept with 3 nodes - 2 translations and 5 warping DOFs in each node
                    return GetBeamMaterialCards();
                case 23://Beam3D4 //Warping concept with 4 nodes - 3 translations and 6 warping DOFs in each node
                    return GetBeamMaterialCards();
                case 24://Shell24
                    return GetShellMaterialCards();
                case 25://Shell25
                    return GetShellMaterialCards();
                case 26://Shell26
                    return Shell26MaterialCards;
                case 27://Shell27
                    return Shell27MaterialCards;
                case 28://Shell28
                    return Shell28MaterialCards;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Covers only types 15, 24 and 25. Every other code returns "Unknown element.", including
        /// codes that GetLegalMaterialForElement recognises, such as 2 or 28.
        /// </summary>
        public static string GetElementName(int eltype)
        {
            switch (eltype)
            {
                case 15:
                    return "Two noded beam element.";
                case 24:
                    return "Four noded shell element.";
                case 25:
                    return "Three noded shell element.";
                default:
                    return "Unknown element.";
            }
        }

        /// <summary>
        /// Returns true for exactly the five codes that GetLegalMaterialForElement routes to
        /// GetBeamMaterialCards. Each matched case returns at once, and any other value falls out
        /// of the switch to false.
        /// </summary>
        public static bool IsABeam(int eltype)
        {
            switch (eltype)
            {
                case 2://Beam2D
                    return true;
                case 10://Beam3D
                    return true;
                case 15://Beam3D2
                    return true;
                case 22://Beam3D3
                    return true;
                case 23://Beam3D4
                    return true;
            }
            return false;
        }
    }
}
