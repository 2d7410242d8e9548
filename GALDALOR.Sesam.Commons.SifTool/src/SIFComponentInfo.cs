/*
 * Translates integer component codes from result records into a short label and a readable
 * description, with one independent switch per result family: stress, strain, section forces and
 * moments, element nodal forces, and nodal motion. The label is the return value and the
 * description comes back through the out parameter. Every branch, the default included, assigns
 * that parameter, so a caller gets both strings for any int. The methods keep no state and call
 * nothing else, so they can be used in any order and from any thread.
 */
namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Lookup tables that turn a numeric component code from a result record into a short label
    /// plus a readable description. Every method returns the text "Unknown component type." and
    /// sets description to "Unknown" for any code it does not list.
    /// </summary>
    internal static class SIFComponentInfo
    {
        /// <summary>
        /// ISTRSS above 1000 are secondary components
        /// </summary>
        public static string GetStressComponentType(int icomp, out string description)
        {
            // Codes run 1 to 26. Codes above 1000 are not listed here, so they fall through to the
            // unknown branch.
            switch (icomp)
            {
                // Codes 1 to 3 are the direct normal stresses, and their label is SIG followed by
                // the axis letter written twice. Code 2 gives SIGYY.
                case 1:
                    description = "Normal stress x-direction";
                    return "SIGXX";
                case 2:
                    description = "Normal stress y-direction";
                    return "SIGYY";
                case 3:
                    description = "Normal stress z-direction";
                    return "SIGZZ";
                // For the shear codes 4 to 6, the letter after TAU names the axis normal to the
                // plane, and the last letter is the direction. Code 5 is the yz-plane, which is
                // normal to x, acting in z, giving TAUXZ.
                case 4:
                    description = "Shear stress in y-direction, yz-plane";
                    return "TAUXY";
                case 5:
                    description = "Shear stress in z-direction, yz-plane";
                    return "TAUXZ";
                case 6:
                    description = "Shear stress in z-direction, xz-plane";
                    return "TAUYZ";
                // Only x and y exist for membrane stress. Code 7 gives SIGMX and code 8 gives
                // SIGMY, and the bending codes follow straight on at 9.
                case 7:
                    description = "Membrane stress x-direction";
                    return "SIGMX";
                case 8:
                    description = "Membrane stress y-direction";
                    return "SIGMY";
                // In codes 9 to 14 the letter after SIGB is the axis the bending acts around, and
                // the last letter is the axis normal to the plane. Code 12 is the xz-plane around
                // z, so it gives SIGBZY. The codes run in pairs per plane, in yz, xz, xy order.
                case 9:
                    description = "Normal bending stress, yz-plane, around y";
                    return "SIGBYX";
                case 10:
                    description = "Normal bending stress, yz-plane, around z";
                    return "SIGBZX";
                case 11:
                    description = "Normal bending stress, xz-plane, around x";
                    return "SIGBXY";
                case 12:
                    description = "Normal bending stress, xz-plane, around z";
                    return "SIGBZY";
                case 13:
                    description = "Normal bending stress, xy-plane, around x";
                    return "SIGBXZ";
                case 14:
                    description = "Normal bending stress, xy-plane, around y";
                    return "SIGBYZ";
                // For the shear bending codes 15 to 20, the letter after TAUB is the plane normal
                // and the last letter is the direction. This matches the plain shear codes but
                // covers all six plane and direction pairs. Code 18 is the xz-plane in the
                // z-direction, giving TAUBYZ.
                case 15:
                    description = "Shear bending stress, yz-plane, y-direction";
                    return "TAUBXY";
                case 16:
                    description = "Shear bending stress, yz-plane, z-direction";
                    return "TAUBXZ";
                case 17:
                    description = "Shear bending stress, xz-plane, x-direction";
                    return "TAUBYX";
                case 18:
                    description = "Shear bending stress, xz-plane, z-direction";
                    return "TAUBYZ";
                case 19:
                    description = "Shear bending stress, xy-plane, x-direction";
                    return "TAUBZX";
                case 20:
                    description = "Shear bending stress, xy-plane, y-direction";
                    return "TAUBZY";
                // The torsional codes 21 to 23 use the same plane-normal-then-direction letters
                // after TAUT. Code 23 is the xy-plane in the y-direction, giving TAUTZY.
                case 21:
                    description = "Torsional shear, yz-plane, y-direction";
                    return "TAUTXY";
                case 22:
                    description = "Torsional shear, yz-plane, z-direction";
                    return "TAUTXZ";
                case 23:
                    description = "Torsional shear, xy-plane, y-direction";
                    return "TAUTZY";
                // Codes 24 to 26 form the axis-symmetric set. HOOP carries no SIG prefix, so it is
                // the one stress label that the strain table also returns unchanged.
                case 24:
                    description = "Normal stress radial direction";
                    return "SIGRR";
                case 25:
                    description = "Shear stress for axis-symmetry";
                    return "TAURZ";
                case 26:
                    description = "Hoop stress for axis-symmetry";
                    return "HOOP";
                // Zero, negative and secondary codes land here. Callers get a label string rather
                // than null, so check the description when an unknown code must be detected.
                default:
                    description = "Unknown";
                    return "Unknown component type.";
            }
        }

        /// <summary>
        /// ISTRN above 1000 are secondary components
        /// </summary>
        public static string GetStrainComponentType(int icomp, out string description)
        {
            // Codes run 1 to 26 in the same order as the stress table, so a stress code and a
            // strain code with the same number name the same component.
            switch (icomp)
            {
                // The labels mirror the stress table, with SIG replaced by EPS and TAU by GAM.
                // Stress code 4, TAUXY, and strain code 4, GAMXY, therefore share both the code
                // and the letter pattern.
                case 1:
                    description = "Normal strain x-direction";
                    return "EPSXX";
                case 2:
                    description = "Normal strain y-direction";
                    return "EPSYY";
                case 3:
                    description = "Normal strain z-direction";
                    return "EPSZZ";
                case 4:
                    description = "Shear strain in y-direction, yz-plane";
                    return "GAMXY";
                case 5:
                    description = "Shear strain in z-direction, yz-plane";
                    return "GAMXZ";
                case 6:
                    description = "Shear strain in z-direction, xz-plane";
                    return "GAMYZ";
                case 7:
                    description = "Membrane strain x-direction";
                    return "EPSMX";
                case 8:
                    description = "Membrane strain y-direction";
                    return "EPSMY";
                case 9:
                    description = "Normal bending strain, yz-plane, around y";
                    return "EPSBYX";
                case 10:
                    description = "Normal bending strain, yz-plane, around z";
                    return "EPSBZX";
                case 11:
                    description = "Normal bending strain, xz-plane, around x";
                    return "EPSBXY";
                case 12:
                    description = "Normal bending strain, xz-plane, around z";
                    return "EPSBZY";
                case 13:
                    description = "Normal bending strain, xy-plane, around x";
                    return "EPSBXZ";
                case 14:
                    description = "Normal bending strain, xy-plane, around y";
                    return "EPSBYZ";
                case 15:
                    description = "Shear bending strain, yz-plane, y-direction";
                    return "GAMBXY";
                case 16:
                    description = "Shear bending strain, yz-plane, z-direction";
                    return "GAMBXZ";
                case 17:
                    description = "Shear bending strain, xz-plane, x-direction";
                    return "GAMBYX";
                case 18:
                    description = "Shear bending strain, xz-plane, z-direction";
                    return "GAMBYZ";
                case 19:
                    description = "Shear bending strain, xy-plane, x-direction";
                    return "GAMBZX";
                case 20:
                    description = "Shear bending strain, xy-plane, y-direction";
                    return "GAMBZY";
                // The description text for codes 21 to 23 is word for word the same as in the
                // stress table. For these codes only the label, GAMT against TAUT, shows which
                // table produced the result.
                case 21:
                    description = "Torsional shear, yz-plane, y-direction";
                    return "GAMTXY";
                case 22:
                    description = "Torsional shear, yz-plane, z-direction";
                    return "GAMTXZ";
                case 23:
                    description = "Torsional shear, xy-plane, y-direction";
                    return "GAMTZY";
                case 24:
                    description = "Normal strain radial direction";
                    return "EPSRR";
                case 25:
                    description = "Shear strain for axis-symmetry";
                    return "GAMRZ";
                // This returns the same label, HOOP, as stress code 26, so a caller that stores
                // labels from both tables cannot tell them apart by label for this code.
                case 26:
                    description = "Hoop strain for axis-symmetry";
                    return "HOOP";
                // Zero, negative numbers and every code from 27 upward reach this branch,
                // including the secondary codes above 1000.
                default:
                    description = "Unknown";
                    return "Unknown component type.";
            }
        }

        /// <summary>
        /// Maps force and moment codes 1 to 18. Codes 1 to 9 are forces and 10 to 18 are moments,
        /// three per plane in yz, xz, xy order.
        /// </summary>
        public static string GetForceComponentType(int icomp, out string description)
        {
            // The code follows the pattern 3 times the plane index plus the direction index plus
            // 1, where yz, xz and xy are planes 0, 1, 2 and x, y, z are directions 0, 1, 2.
            // Moments add 9 to this. For example NYZ is plane 1, direction 2, so 3 + 2 + 1 = 6.
            // MZY is 9 + 6 + 1 + 1 = 17.
            switch (icomp)
            {
                case 1:
                    description = "Normal force x-direction, yz-plane";
                    return "NXX";
                // Each code returns its own label, so the label alone tells the codes apart.
                case 2:
                    description = "Shear force y-direction, yz-plane";
                    return "NXY";
                case 3:
                    description = "Shear force z-direction, yz-plane";
                    return "NXZ";
                case 4:
                    description = "Shear force x-direction, xz-plane";
                    return "NYX";
                case 5:
                    description = "Normal force y-direction, xz-plane";
                    return "NYY";
                case 6:
                    description = "Shear force z-direction, xz-plane";
                    return "NYZ";
                case 7:
                    description = "Shear force x-direction, xy-plane";
                    return "NZX";
                case 8:
                    description = "Shear force y-direction, xy-plane";
                    return "NZY";
                case 9:
                    description = "Normal force z-direction, xy-plane";
                    return "NZZ";
                // In each group of nine, the entries where the plane normal matches the direction
                // are the normal forces (codes 1, 5, 9) and the torsion moments (codes 10, 14,
                // 18). All the other codes are shear forces or bending moments.
                case 10:
                    description = "Torsion moment around x-axis, yz-plane";
                    return "MXX";
                case 11:
                    description = "Bending moment around y-axis, yz-plane";
                    return "MXY";
                case 12:
                    description = "Bending moment around z-axis, yz-plane";
                    return "MXZ";
                case 13:
                    description = "Bending moment around x-axis, xz-plane";
                    return "MYX";
                case 14:
                    description = "Torsion moment around y-axis, xz-plane";
                    return "MYY";
                case 15:
                    description = "Bending moment around z-axis, xz-plane";
                    return "MYZ";
                case 16:
                    description = "Bending moment around x-axis, xy-plane";
                    return "MZX";
                case 17:
                    description = "Bending moment around y-axis, xy-plane";
                    return "MZY";
                case 18:
                    description = "Torsion moment around z-axis, xy-plane";
                    return "MZZ";
                // Codes 0, negative values and anything from 19 upward reach this branch.
                default:
                    description = "Unknown";
                    return "Unknown component type.";
            }
        }

        /// <summary>
        /// Maps codes 1 to 6 to three forces followed by three moments, in x, y, z order.
        /// </summary>
        public static string GetElementNodalForceType(int icomp, out string description)
        {
            // For codes 1 to 3 the axis index is the code minus 1, and codes 4 to 6 repeat x, y, z
            // for moments. Code 5 is therefore the y-axis moment, MY. The P prefix keeps these
            // labels distinct from the nodal labels X, Y, Z.
            switch (icomp)
            {
                case 1:
                    description = "Force in x-direction";
                    return "PX";
                case 2:
                    description = "Force in y-direction";
                    return "PY";
                case 3:
                    description = "Force in z-direction";
                    return "PZ";
                case 4:
                    description = "Moment about x-axis";
                    return "MX";
                case 5:
                    description = "Moment about y-axis";
                    return "MY";
                case 6:
                    description = "Moment about z-axis";
                    return "MZ";
                // Any code outside 1 to 6, including 0, reaches this branch.
                default:
                    description = "Unknown";
                    return "Unknown component type.";
            }
        }

        /// <summary>
        /// Maps codes 1 to 6 to three translational components followed by three rotational ones.
        /// The same labels cover displacement, velocity and acceleration, so the result kind has to
        /// come from the record type.
        /// </summary>
        public static string GetNodalComponentType(int icomp, out string description)
        {
            // Code 4 gives RX, while the same code in the element nodal table gives MX. Callers
            // keying on labels can mix the two tables without collisions, because no label appears
            // in both.
            switch (icomp)
            {
                case 1:
                    description = "Displacement/velocity/acceleration in x-direction";
                    return "X";
                case 2:
                    description = "Displacement/velocity/acceleration in y-direction";
                    return "Y";
                case 3:
                    description = "Displacement/velocity/acceleration in z-direction";
                    return "Z";
                case 4:
                    description = "Rotation, angular vel./acc. around x-axis";
                    return "RX";
                case 5:
                    description = "Rotation, angular vel./acc. around y-axis";
                    return "RY";
                case 6:
                    description = "Rotation, angular vel./acc. around z-axis";
                    return "RZ";
                // As in the element nodal table, only 1 to 6 are listed, so 0 and 7 and upward
                // reach this branch.
                default:
                    description = "Unknown";
                    return "Unknown component type.";
            }
        }
    }
}
