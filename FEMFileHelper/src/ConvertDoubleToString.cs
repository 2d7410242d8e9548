/*
 * Formats a double as invariant-culture scientific notation, right-aligned in a 15-character
 * field.
 */
using System;

namespace FEMFileHelper
{
    public static class ConvertDoubleToString
    {
        public static string ToFitInSinFormat(double d)
        {
            // For example, 1234.5 becomes " 1.23450000E+03", and -1234.5 fills all 15 characters;
            // PadLeft never truncates longer results.
            return String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.00000000E+00}", d).PadLeft(15);
        }
    }
}
