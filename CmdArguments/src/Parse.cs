/*
 * Answers questions about a program's command-line arguments, with each static method checking the
 * same string array on its own. Flags such as /BHawC, /NEW, /OLD and /HELP may appear in any
 * position. Other settings are read by position: index 1 holds the parallel count, index 2 the
 * only-selected switch and index 3 the report file name.
 */
using System;
using System.Linq;

namespace CmdArguments
{
    public static class Parse
    {
        public static bool IsGuiMode(String[] argStrings)
        {
            return IsGuiMode(argStrings.Length);
        }

        private static bool IsGuiMode(int e)
        {
            // Two or fewer arguments, including none, count as GUI mode.
            return e <= 2;
        }

        public static bool ShallRunBHawC(String[] argStrings)
        {
            if (argStrings == null) return false;

            // Matching ignores letter case, so /bhawc also counts.
            return argStrings.Any(argString => string.Equals(argString, "/BHawC", StringComparison.CurrentCultureIgnoreCase));
        }

        public static string GetWorkspaceFile(string[] argStrings)
        {
            if (argStrings == null) return String.Empty;
            if (argStrings.Length < 1) return String.Empty;

            // The result is an empty string, not null, when no argument ends in .XML in any letter
            // case.
            if(!argStrings.Any(argString => argString.ToUpper().EndsWith(".XML"))) return String.Empty;

            return argStrings.FirstOrDefault(argString => argString.ToUpper().EndsWith(".XML"));
        }

        public static bool ShallAnalyseOnlySelected(string[] argStrings)
        {
            if (argStrings == null) return false;
            if (argStrings.Length < 3) return false;

            // Only the exact text "1" switches this on; "true" or " 1" does not.
            if (argStrings[2]=="1") return true;

            return false;
        }

        public static int HowManyInParallel(string[] argStrings)
        {
            if (argStrings == null) return 1;
            if (argStrings.Length < 1) return 1;

            try
            {
                // {"ws.xml", "4"} gives 4. A single argument puts index 1 out of range and
                // non-numeric text fails to convert, and both fall back to 1.
                return Convert.ToInt32(argStrings[1]);
            }
            catch (Exception)
            {
               return 1;
            }
        }

        public static bool ShallProduceFatigueReport(String[] argStrings)
        {
            // /BHawC suppresses the report even when four or more arguments are given.
            if (ShallRunBHawC(argStrings)) return false;
            if (argStrings == null) return false;
            if (argStrings.Length < 4) return false;
            return true;
        }

        public static string GetReportFileName(String[] argStrings)
        {
            if (!ShallProduceFatigueReport(argStrings)) return string.Empty;
            if (argStrings == null) return string.Empty;
            if (argStrings.Length < 4) return string.Empty;
 
            // {"ws.xml", "2", "1", "out.txt"} gives "out.txt".
            return argStrings[3];
        }

        public static bool ShallStartNewWorkspaceInGuiMode(string[] argStrings)
        {
            if (argStrings == null) return false;

            return argStrings.Any(argString => string.Equals(argString, "/NEW", StringComparison.CurrentCultureIgnoreCase));
        }

        public static bool ShallStartExistingWorkspaceInGuiMode(string[] argStrings)
        {
            if (argStrings == null) return false;

            return argStrings.Any(argString => string.Equals(argString, "/OLD", StringComparison.CurrentCultureIgnoreCase));
        }

        public static bool ShallShowHelpText(string[] argStrings)
        {
            if (argStrings == null) return false;

            if (argStrings.Any(argString => string.Equals(argString, "/HELP", StringComparison.CurrentCultureIgnoreCase)))
            {
                return true;
            }

            if (argStrings.Any(argString => string.Equals(argString, "/?", StringComparison.CurrentCultureIgnoreCase)))
            {
                return true;
            }

            return false;
        }
    }
}
