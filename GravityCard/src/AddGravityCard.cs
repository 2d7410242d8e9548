/*
 * Rewrites a deck file so that BGRAV gravity cards, one per load case, come just before its IEND
 * line. Lines are streamed into a sibling .tmp file with IEND held back, then the cards and IEND
 * are written and the temp file replaces the source. DoubleToString keeps the numbers fixed-width.
 */
using System;
using System.IO;
using System.Reflection;
using Logger;

namespace GravityCard
{
    public class AddGravityCard
    {
        private const string BgravCard1 =
            "BGRAV    #  0.00000000E+00  0.00000000E+00  0.00000000E+00";

        private const string BgravCard2 =
            "          0.00000000E+00  0.00000000E+00 %";

        private static readonly log4net.ILog Log = LoggerFactory.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public static bool AddBgravCards(string sourceFile, int numberOfLoadCases, double gravity)
        {
            try
            {
                string tempFile = sourceFile + ".tmp";
                using (StreamReader reader = new StreamReader(sourceFile))
                using (StreamWriter writer = new StreamWriter(tempFile, false))
                {
                    string line;
                    string iendCard = null;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.StartsWith("IEND"))
                        {
                            // Only the last IEND line is kept. If there is none, WriteLine(null)
                            // later writes an empty line.
                            iendCard = line;
                        }
                        else
                        {
                            writer.WriteLine(line);
                        }
                    }

                    AddBgravCards(writer, numberOfLoadCases, gravity);
                    writer.WriteLine(iendCard);
                }

                // Both streams are closed by now, so the copy sees the finished temp file.
                File.Copy(tempFile, sourceFile, true);
                File.Delete(tempFile);
                return true;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat(@"Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), ex);
                Console.WriteLine(ex);
                return false;
            }
            
        }

        private static void AddBgravCards(StreamWriter writer, int numberOfLoadCases, double gravity)
        {
            
            // Cards are numbered from 1. A count of zero or less writes no cards.
            for (int ii = 1; ii <= numberOfLoadCases; ii++)
            {
                writer.WriteLine(GetBgravCard(ii, gravity));
            }
        }

        public static string GetBgravCard(int numberOfLoadCases, double gravity)
        {
            // The value passed as numberOfLoadCases is the loop's load-case index. The CRLF here
            // plus the caller's WriteLine makes one two-line card.
            return BgravCard1.Replace("#", DoubleToString(numberOfLoadCases)) + "\r\n" +
                   BgravCard2.Replace("%", DoubleToString(gravity));
        }

        public static string DoubleToString(double d)
        {
            var cultureInfo = new System.Globalization.CultureInfo(System.Threading.Thread.CurrentThread.CurrentCulture.ToString());
            // en-US forces a dot separator. For example, 9.81 gives 9.81000000E+00 (14 chars),
            // which is padded to 15, while -9.81 already fills 15.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US", false);
            string str = string.Format("{0:0.00000000E+00}", d);
            str = str.PadLeft(15);    
            System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
            return str;
        }
    }
}
