/*
 * Streams the cards of a FEM card file through SifReader and counts, strips or rebuilds its BSELL
 * cards, writing filtered copies with SifWriter. A card matches when its text form contains the
 * card name. The rebuild also drops the existing IEND card so that a new one can be written after
 * the added BSELL cards.
 */
using GALDALOR.Sesam.Commons.IO;
using log4net;
using Logger;
using System;
using System.IO;
using System.Reflection;

namespace SestraInputCreator
{
    public static class UpdateT21Fem
    {
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Opens the file read-only and wraps the stream. Any failure, such as a missing file, is
        /// logged and returns null instead of throwing.
        /// </summary>
        public static SifReader GetSifReader(string path)
        {
            try
            {
                System.IO.FileStream t21FemInFileStream = File.OpenRead(path);
                var sifReader = new SifReader(t21FemInFileStream);
                return sifReader;
            } catch(Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}",
                    System.Reflection.MethodBase.GetCurrentMethod(), ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the reader to its end, so the same reader cannot be used again for reading
        /// afterwards. It is not closed here. Any error logs and returns 0, discarding any count
        /// gathered so far.
        /// </summary>
        public static int NumberOfBsellCards(SifReader reader)
        {
            try
            {
                var numOfBsellCards = 0;
                for (var sifCard = reader.ReadCard(); sifCard != null; sifCard = reader.ReadCard())
                {
                    // The match is a substring test on the card's text, so it counts any card
                    // whose text contains "BSELL".
                    if (sifCard.ToString().Contains("BSELL"))
                        numOfBsellCards++;
                }
                return numOfBsellCards;
            } catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}",
                    System.Reflection.MethodBase.GetCurrentMethod(), ex);
            }
            return 0;
        }

        /// <summary>
        /// Copies every card except those whose text contains "BSELL". inFile and outFile must be
        /// different paths, because the input is still open when the output is created. Errors are
        /// logged and rethrown, and the reader is closed in every case.
        /// </summary>
        public static void RemoveAllBSellCards(string inFile, string outFile)
        {
            SifReader sifReader = null;
            try
            {
                sifReader = GetSifReader(inFile);
                // Create truncates an existing file, so no old bytes remain after the new
                // content.
                using (var sifWriter = new SifWriter(File.Create(outFile)))
                {
                    var sifCard = sifReader.ReadCard();
                    while (sifCard != null)
                    {
                        var skipBSellCard = sifCard.ToString().Contains("BSELL");
                        if (!skipBSellCard) sifWriter.WriteCard(sifCard);
                        sifCard = sifReader.ReadCard();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}",
                    System.Reflection.MethodBase.GetCurrentMethod(), ex);
                throw;
            }
            finally
            {
                if (sifReader != null) sifReader.Close();
            }
        }

        /// <summary>
        /// Rewrites the file without its existing BSELL and IEND cards, then appends one generated
        /// BSELL card for each index from fromIndex to toIndex inclusive, and finally a single IEND
        /// card.
        /// </summary>
        public static void AddBSellCards(string inFile, string outFile, int fromIndex, int toIndex)
        {
            SifReader sifReader = null;
            try
            {
                sifReader = GetSifReader(inFile);
                using (var sifWriter = new SifWriter(File.Create(outFile)))
                {
                    var sifCard = sifReader.ReadCard();
                    while (sifCard != null)
                    {
                        // iend card have to come last
                        var endOfT21FEMFiles = sifCard.ToString().Contains("IEND");
                        var skipBSellCard = sifCard.ToString().Contains("BSELL");
                        if (!(endOfT21FEMFiles || skipBSellCard)) sifWriter.WriteCard(sifCard);
                        sifCard = sifReader.ReadCard();
                    }

                    // Both bounds are included. For example, fromIndex 3 and toIndex 5 add three
                    // cards, for 3, 4 and 5. If fromIndex is greater than toIndex, no BSELL cards
                    // are added, but IEND is still written.
                    for (var i = fromIndex; i <= toIndex; i++)
                    {
                        // The index goes into both the first and fifth fields, with the other
                        // fields fixed at 1, 0, 0 and 1.
                        sifWriter.WriteCard(new SifCard("BSELL", new double[] { i, 1, 0, 0, i, 1 }));
                    }
                    // The IEND card that was skipped while copying is written again here with four
                    // zero fields, so it follows the new BSELL cards.
                    sifWriter.WriteCard(new SifCard("IEND", new double[] { 0, 0, 0, 0 }));
                }
            }
            catch (Exception ex)
            {
                 Log.ErrorFormat("Exception in:{0} => {1}, fromIndex: {2}, toIndex: {3}",
                    System.Reflection.MethodBase.GetCurrentMethod(), ex, fromIndex, toIndex);
                throw;
            }
            finally
            {
                if (sifReader != null) sifReader.Close();
            }
        }
    }
}
