/*
 * Reads FEM text files line by line, picking out the GCOORD or GNODE cards and parsing each
 * through ConvertCardToArray into a double array. Each lookup opens its own reader and scans from
 * the top. On any exception it logs and returns a fallback (0 or (0, 0)), so an error can look
 * like a valid result. Parsing also sets the calling thread's culture to invariant as a side
 * effect.
 */
namespace FEMFileHelper
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Threading;
    using Logger;

    public static class Nodes
    {
        /// <summary>
        /// One logger named after the declaring type, shared by every method.
        /// </summary>
        private static readonly log4net.ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
 
        /// <summary>
        /// Takes a point and gives the node closest to the point
        /// </summary>
        public static int FindInternalNodeClosestToThisCoordinate(string femfile, double x, double y, double z)
        {
            try
            {
                // Starting at double.MaxValue lets the first GCOORD card always win. chosenNode
                // stays 0 when no card exists, the same value the catch returns.
                var minDistance = double.MaxValue;
                var chosenNode = 0;
                using (var reader = new StreamReader(femfile))
                {
                    while (!reader.EndOfStream)
                    {
                        var line = reader.ReadLine();
                        if (line == null || !line.StartsWith("GCOORD")) continue;
                        // The indexing below reads node number at 0 and x, y, z at 1 to 3. A short
                        // or unparsable card throws into the catch, so the whole search gives 0.
                        var coordinates = ConvertCardToArray(line);

                        var distance = DistanceBetweenTwoPoints(x, y, z, coordinates[1], coordinates[2],coordinates[3]);
                        // Strict comparison keeps the earlier card on ties. Nodes 5 and 7 both at
                        // distance 2.0 give 5.
                        if (minDistance <= distance) continue;
                        minDistance = distance;
                        // The cast truncates, so a stored 12.0 gives 12.
                        chosenNode = (int)coordinates[0];
                    }
                }

                return chosenNode;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                return 0;
            }
        }

        public static double DistanceBetweenTwoPoints(double x0, double y0, double z0, double x1, double y1, double z1)
        {

            try
            {

                var x = x1 - x0;
                var y = y1 - y0;
                var z = z1 - z0;
                // Straight-line distance. (0,0,0) to (3,4,0) gives sqrt(9+16+0) = 5.
                return Math.Sqrt(x * x + y * y + z * z);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                return double.MaxValue;
            }

        }

        /// <summary>
        /// Parses a fixed-format card: the first skip characters (8, the card name, unless given) are skipped,
        /// and the rest is split on spaces into doubles. Returns null on any parse error, so
        /// callers that index the result then throw into their own catch.
        /// </summary>
        public static double[] ConvertCardToArray(string card, int skip = 8)
        {
            double[] returnArray;
            try
            {
                // double.Parse below uses this culture, so "2.5" reads with a dot. The setting
                // stays on the thread after return.
                Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                // A card shorter than skip throws here, giving null. Runs of spaces collapse, so
                // text after column skip of "  12   1.0  2.5" gives [12, 1.0, 2.5].
                var npArrStr = card.Substring(skip).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            
                returnArray = Array.ConvertAll(npArrStr, double.Parse);
            
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                returnArray = null;
            }

            return returnArray;
        } 
        
        public static int GetInternalNodeNameBasedOnExternalNodeName(string femfile,int externalNodeNumber)
        {
            try
            {

                using (var reader = new StreamReader(femfile))
                {
                    while (!reader.EndOfStream)
                    {
                        var line = reader.ReadLine();
                        if (line == null || !line.StartsWith("GNODE")) continue;
                        var nodeInformation = ConvertCardToArray(line);

                        // Field 0 is the external number and field 1 the internal one. Rounding
                        // lets 11.9999 match 12. The first matching card wins.
                        if ((int) Math.Round(nodeInformation[0]) == externalNodeNumber)
                        {
                            return (int) Math.Round(nodeInformation[1]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                return 0;
            }

            // Reached when no GNODE card matches.
            return 0;
        }

        /// <summary>
        /// The lowest and highest z of the GCOORD cards of a FEM file. Gives (0, 0) when the file has no
        /// GCOORD cards or can't be read.
        /// </summary>
        public static Tuple<double, double> GetMinAndMaxZ(string femfile)
        {
            try
            {
                var minZ = double.MaxValue;
                var maxZ = double.MinValue;
                using (var reader = new StreamReader(femfile))
                {
                    while (!reader.EndOfStream)
                    {
                        var line = reader.ReadLine();
                        if (line == null || !line.StartsWith("GCOORD")) continue;
                        var coordinates = ConvertCardToArray(line);
                        minZ = Math.Min(minZ, coordinates[3]);
                        maxZ = Math.Max(maxZ, coordinates[3]);
                    }
                }

                // After any card minZ <= maxZ holds. With none, MaxValue > MinValue, so (0, 0) is
                // returned rather than the sentinels.
                return minZ <= maxZ ? Tuple.Create(minZ, maxZ) : Tuple.Create(0.0, 0.0);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                return Tuple.Create(0.0, 0.0);
            }
        }
    }
}
