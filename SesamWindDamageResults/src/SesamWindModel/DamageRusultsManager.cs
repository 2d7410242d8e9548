/*
 * Turns one wave/wind combination's fatigue result database into entries of the result tree. A
 * public ReadResults overload first rejects a result file that cannot be opened exclusively,
 * computes an occurrence factor from the probability mode and bundles the environment into an
 * EnvironmentData. The core ReadResults then fetches two dictionaries through WindExtensionTool,
 * parses each flat record of doubles into positions and hotspots with damage scaled by the factor,
 * and hands every hotspot to AddResultsToSchema.AddJoint. The parse functions share a running
 * index into the record: each reads values with ++counter and returns the last index consumed, so
 * they must run in record order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using DamageDataTypes;
using GALDALOR.Sesam.Commons.SifTool;
using Logger;
using log4net;
using SesamWindDamageResults;
using Math = System.Math;

namespace SesamWindModel
{
    public static class DamageRusultsManager
    {
        public const string WarningMessageWhenSecurityFactorIsInUse = "The fatigue safety factor is turned on, " +
                                                                      "results may looks strange because of this. " +
                                                                      "Please read the framework user manual to find more information.";
        public static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 365 days of 86,400 seconds; converts accumulateResultsYears to seconds.
        /// </summary>
        private const double OneYearInSeconds = 3.1536E+07;

        /// <summary>
        /// safetyFactorIsInUse reflects only the last record processed, because it is reset before
        /// each record. If a record has no joint-name entry, that record is skipped and processing
        /// continues with the next one. If the read failed, rvfatdam is null and the foreach throws.
        /// </summary>
        public static void ReadResults(string folder, string fileName, double occurenceFactor, EnvironmentData environmentData, out bool safetyFactorIsInUse,
                                            ref SesamWindDamageResults.SesamWindDamageResults damageResultXml)
        {
            ILog log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            Dictionary<ComparablePair<int>, double[]> rvfatdam;
            Dictionary<int, List<string>> tdfatdam;
            GetRvfatdamAndTdfatdam(fileName, folder, out rvfatdam, out tdfatdam);
            
            safetyFactorIsInUse = false;
            foreach (var record in rvfatdam)
            {
                safetyFactorIsInUse = false;
                SesamWindDamageResultsBeamJointPosition[] joints = null;
                // joints is reset to null for each record, so it stays null when the record is
                // skipped or fails to parse, and that record then contributes nothing.
                GenerateFatigueDamageResult(record.Value, occurenceFactor, environmentData, ref safetyFactorIsInUse, ref joints);

                if (joints != null)
                {
                    List<string> jointNames; 
                    if (tdfatdam.TryGetValue(record.Key.X, out jointNames))
                    {
                        // Index 0 of the name list, found by the X part of the record key, is the
                        // element name; entry i from 1 on pairs with parsed position i - 1.
                        string elementName = jointNames[0];
                        // Example: names [E1, J1, J2] with two parsed positions send positions 0
                        // and 1 under joints J1 and J2 of element E1. More names than positions
                        // makes joints[i - 1] throw, which the catch logs before moving to the
                        // next name.
                        for (int i = 1; i < jointNames.Count; i++)
                        {
                            try
                            {
                                // Each hotspot is merged separately; AddJoint finds the position
                                // again by number, so hotspots of one position end up together.
                                foreach (var hotspotOfJoin in joints[i - 1].Hotspot)
                                {
                                    AddResultsToSchema.AddJoint(damageResultXml, elementName, jointNames[i],
                                                                joints[i - 1].PositionNr,
                                                                joints[i - 1].SideDescription,
                                                                hotspotOfJoin);
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.ErrorFormat("Exception in {0}: {1}", MethodBase.GetCurrentMethod(), ex);
                            }
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without reading anything when the .SIN file cannot be opened exclusively,
        /// including when it does not exist; safetyFactorIsOn is then false. The file name comes
        /// before the folder here but after it in the load-case overload.
        /// </summary>
        public static bool ReadResults(string sinFileName, double numberOfOccurrences, double sumOfOccurrences, string actualWaveWindCombinationFolder,
                                       double simulationLength, double windSpeed, double windDirection, double waveDirection, double waveHeight,
                                       double zeroCrossingPeriod, string propertyProbabilityMode, double accumulateResultsYears, out bool safetyFactorIsOn,
                                       ref SesamWindDamageResults.SesamWindDamageResults damageResultXml)
        {
            if (IsFileLocked(Path.Combine(actualWaveWindCombinationFolder, sinFileName)))
            {
                safetyFactorIsOn = false;
                return false;
            }

            double occurenceFactor = 0.0;
            CalculateOccurrenceFactor(simulationLength, numberOfOccurrences, sumOfOccurrences, propertyProbabilityMode, accumulateResultsYears, out occurenceFactor);

            EnvironmentData environmentData = new EnvironmentData(windSpeed, windDirection, waveDirection, waveHeight, zeroCrossingPeriod);
            ReadResults(actualWaveWindCombinationFolder, sinFileName, occurenceFactor, environmentData, out safetyFactorIsOn, ref damageResultXml);
            return true;
        }

        /// <summary>
        /// As above, for a named load case: the name goes with each damage value into the result tree.
        /// </summary>
        public static bool ReadResults(string actualWaveWindCombinationFolder, string sinFileName, double numberOfOccurrences, double sumOfOccurrences,
                                       double simulationLength, double accumulateResultsYears, string propertyProbabilityMode, string loadCaseName,
                                       double windSpeed, double windDirection, double waveDirection, double waveHeight, double zeroCrossingPeriod,
                                       ref bool safetyFactorIsOn, ref SesamWindDamageResults.SesamWindDamageResults damageResultXml)
        {
            // Unlike the overload above, a locked file leaves safetyFactorIsOn as the caller
            // passed it; after a read, the core ReadResults overwrites it.
            if (IsFileLocked(Path.Combine(actualWaveWindCombinationFolder, sinFileName)))
            {
                return false;
            }

            double occurenceFactor = 0.0;
            CalculateOccurrenceFactor(simulationLength, numberOfOccurrences, sumOfOccurrences, propertyProbabilityMode, accumulateResultsYears, out occurenceFactor);

            EnvironmentData environmentData = new EnvironmentData(windSpeed, windDirection, waveDirection, waveHeight, zeroCrossingPeriod) { Name = loadCaseName };
            ReadResults(actualWaveWindCombinationFolder, sinFileName, occurenceFactor, environmentData, out safetyFactorIsOn, ref damageResultXml);
            return true;
        }

        /// <summary>
        /// Chooses how many times the simulated damage is counted. AbsoluteOccurrence multiplies by
        /// the simulation length and ignores the year count and the sum. Probability multiplies by
        /// the accumulation time: 0.01 over 25 years gives 0.01 × 25 × 3.1536E+07 = 7.884E+06.
        /// RelativeOccurrence first normalises by the sum: 3 of 12 over 20 years gives 0.25 ×
        /// 6.3072E+08 = 1.5768E+08. Any other mode, or a sum within 1E-08 of zero, leaves the
        /// factor at 0, which makes every damage 0.
        /// </summary>
        public static void CalculateOccurrenceFactor(double simulationLength, double occurrences, double sumOfOccurrences, string propertyProbabilityMode,
                                                     double accumulateResultsYears, out double occurrenceFactor)
        {
            Log.Debug(MethodBase.GetCurrentMethod());
            occurrenceFactor = 0.0;
            if (propertyProbabilityMode == "AbsoluteOccurrence")
            {
                occurrenceFactor = occurrences * simulationLength;
            }
            else
            {
                double accumulateTimeInSeconds = accumulateResultsYears * OneYearInSeconds;
                switch (propertyProbabilityMode)
                {
                    case "Probability":
                        occurrenceFactor = occurrences * accumulateTimeInSeconds;
                        break;

                    case "RelativeOccurrence":
                        if (Math.Abs(sumOfOccurrences - 0) > 1E-08)
                        {
                            occurrenceFactor = (occurrences / sumOfOccurrences) * accumulateTimeInSeconds;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Runs before every database read in GetRvfatdamAndTdfatdam. It creates an ARSSIFToolWind
        /// and prints it, then initializes WindExtensionTool with a fresh log path. Any exception
        /// is logged and printed but not rethrown, so the read that follows proceeds regardless.
        /// </summary>
        public static void InitializeWindExtensionTool(string folder)
        {            
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());

            try
            {
                Log.InfoFormat("ARSSIFToolWind()");
                IWind windTool = new ARSSIFToolWind(); 
                Console.WriteLine(windTool.ToString());

                string sifToolLog = SifToolLogName(folder);
                Log.InfoFormat("WindExtensionTool. Trying to initialize with projectFolder: {0}", sifToolLog);
                WindExtensionTool.InitWithName(sifToolLog);
                Log.InfoFormat("WindExtensionTool. Initialized");
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                Console.WriteLine("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Builds a log path in the temp folder from the current time to the second plus a random
        /// number from 1 to 998, since Random.Next excludes the upper bound; two calls in the same
        /// second can still draw the same number.
        /// </summary>
        private static string SifToolLogName(string folder)
        {
            Random random = new Random();
            int counter = random.Next(1, 999);
            string sifToolLog = Path.Combine(Path.GetTempPath(), string.Format("siftool_{0:yyyy-MM-dd_HH-mm-ss}-{1}.log", DateTime.Now, counter.ToString(CultureInfo.InvariantCulture)));
            return sifToolLog;
        }

        /// <summary>
        /// Opens the result database named by the file name without its .SIN text, reads the
        /// RVFATDAM and TDFATDAM tables and closes it. On any exception the error is logged and
        /// each out value keeps what was assigned before the failure.
        /// </summary>
        public static void GetRvfatdamAndTdfatdam(string fileName, string folder, out Dictionary<ComparablePair<int>, double[]> rvfatdam, out Dictionary<int, List<string>> tdfatdam)
        {
            ILog log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            rvfatdam = null;
            tdfatdam = null;
            
            try
            {
                // String.Replace is case-sensitive and removes every occurrence, so a name ending
                // in .sin keeps that text.
                string fileNameWithoutExtension = fileName.Replace(".SIN", "");
                log.DebugFormat("WindExtensionTool({0}{1})", folder, fileNameWithoutExtension);

                InitializeWindExtensionTool(folder);

                IWindExtension tool = new WindExtensionTool(folder, fileNameWithoutExtension);

                rvfatdam = tool.GetRVFATDAM();
                tdfatdam = tool.GetTDFATDAM();
                tool.CloseFrameworkResultDB();
            }
            catch (Exception ex)
            {
                // Both counts can be logged only when both tables were read, which means the
                // exception came from closing the database.
                if (rvfatdam != null && tdfatdam != null)
                {
                    log.ErrorFormat("{0} rvfatdam.Count = {1}, tdfatdam.count = {2}, Exception: {3}", MethodBase.GetCurrentMethod(), rvfatdam.Count, tdfatdam.Count, ex);   
                }
                else
                {
                    log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
                }
            }
        }

        /// <summary>
        /// Parses one record. rec[0] must be positive, otherwise nothing is produced. Values 1 to 6
        /// are skipped, rec[7] sets how many position blocks are read, the parameter pairs come
        /// next, then the blocks. newPositions is assigned only after every block parses, so a
        /// failure in any block leaves it as passed in. Example with factor 1000: rec[7] = 1,
        /// rec[8] = 1 and the pair (5, 1) switch the safety flag on; the block 2, 1, x, 1, 3,
        /// 0.002, y yields position 2, CHORD-SIDE, hotspot 3 with damage 2.
        /// </summary>
        public static void GenerateFatigueDamageResult(double[] rec, double occurrenceFactor, EnvironmentData environmentData, ref bool safetyFactorIsInUse,
                                                       ref SesamWindDamageResultsBeamJointPosition[] newPositions)
        {
            ILog log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            if (rec == null)
            {
                return;
            }

            if (rec.Length > 0)
            {
                if (rec[0] <= 0)
                {
                    return;
                }
            }

            int counter = 0;

            ++counter; // Sequence number
            ++counter; // Hull type indictator
            ++counter; // number of fatigue groups
            ++counter; // ARS SCF 
            ++counter;
            ++counter;

            try
            {
                int lenght = Convert.ToInt32(rec[++counter]); // Number of fatigue thickness correction parameters

                //Encountering safetyFactor
                counter = JumpOverParametersAndSetSafetyFactor(rec, counter, ref safetyFactorIsInUse);

                if (lenght > 0)
                {
                    List<SesamWindDamageResultsBeamJointPosition> positionList = new List<SesamWindDamageResultsBeamJointPosition>();
                    for (int i = 0; i < lenght; i++)
                    {
                        SesamWindDamageResultsBeamJointPosition position = new SesamWindDamageResultsBeamJointPosition();
                        counter = UpdateResultsForAllHotSpotsOfJoint(rec, counter, occurrenceFactor, environmentData, ref position);
                        positionList.Add(position);
                    }

                    newPositions = positionList.ToArray();
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0} rec.Length > ++counter fails. {1} > {2} Exception: {3}", MethodBase.GetCurrentMethod(),
                                rec.Length, counter, ex);
            }

            if (newPositions != null)
            {
                log.DebugFormat("{0} Returning results.Count: {1}", MethodBase.GetCurrentMethod(), newPositions.Length);
            }
        }

        /// <summary>
        /// Reads one position block after counter: position number, side code, one ignored value,
        /// the hotspot count, then three values per hotspot of which the third is skipped, so a
        /// block spans 4 + 3 × count values. Each damage is the raw value times occurrenceFactor;
        /// it becomes both DamageSum and the single damage entry, tagged with the environment's
        /// name. A count of zero or less leaves newPosition as the caller's empty position without
        /// a Hotspot array. Exceptions are logged and rethrown, so GenerateFatigueDamageResult
        /// drops the whole record.
        /// </summary>
        public static int UpdateResultsForAllHotSpotsOfJoint(double[] rec, int counter, double occurrenceFactor, EnvironmentData environmentData,
                                                             ref SesamWindDamageResultsBeamJointPosition newPosition)
        {
            ILog log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            try
            {
                int positionNr = Convert.ToInt32(rec[++counter]); // Joint position nr
                string sideDescription = GetSideDescription(Convert.ToInt32(rec[++counter]));
                ++counter; // Member end index (not used)
                int numberOfHotspots = Convert.ToInt32(rec[++counter]);
                if (numberOfHotspots > 0)
                {
                    List<SesamWindDamageResultsBeamJointPositionHotspot> hotspotList = new List<SesamWindDamageResultsBeamJointPositionHotspot>();
                    for (int index = 0; index < numberOfHotspots; ++index)
                    {
                        int hotspotNr = Convert.ToInt32(rec[++counter]);
                        double damage = Convert.ToDouble(rec[++counter] * occurrenceFactor);
                        Pair<EnvironmentData, double> pair = new Pair<EnvironmentData, double>(environmentData, damage);

                        ++counter;
                        hotspotList.Add(AddResultsToSchema.NewHotspot(hotspotNr,
                                                                      damage,
                                                                      pair.First.WaveDirection,
                                                                      pair.First.WindDirection,
                                                                      pair.First.WaveHeight,
                                                                      pair.First.WindSpeed,
                                                                      pair.First.WavePeriod,
                                                                      damage
                                                                      )[0]);
                        hotspotList[hotspotList.Count - 1].DamageData[0].LoadCaseName = pair.First.Name;
                    }
                    newPosition = AddResultsToSchema.NewPosition(positionNr, sideDescription, hotspotList.ToArray())[0];
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
                throw ex;
            }
            return counter;
        }

        /// <summary>
        /// Reads the parameter count and then that many (type, value) pairs; a pair of type 5 with
        /// value 1 sets the flag. When the flag is already set, the pairs are skipped by advancing
        /// 2 × count without reading them. An exception is logged and the counter reached so far is
        /// returned, so parsing continues from that index.
        /// </summary>
        public static int JumpOverParametersAndSetSafetyFactor(double[] rec, int counter, ref bool safetyFactorIsInUse)
        {
            ILog log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            try
            {
                int length = Convert.ToInt32(rec[++counter]);

                if (length > 0)
                {
                    if (!safetyFactorIsInUse)
                    {
                        for (int i = 0; i < length; i++)
                        {
                            int parameterType = Convert.ToInt32(rec[++counter]);
                            int an = Convert.ToInt32(rec[++counter]);
                            if (parameterType == 5 && an == 1)
                            { safetyFactorIsInUse = true;}
                                
                        }
                    }
                    else
                    {
                        counter += 2 * length;
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0} rec.Length > ++counter fails. {1} > {2} Exception: {3}", MethodBase.GetCurrentMethod(),
                                rec.Length, counter, ex);
            }
            return counter;
        }

        /// <summary>
        /// Maps the side code read from a record to its text; codes outside 0 to 3 give an empty
        /// string.
        /// </summary>
        public static string GetSideDescription(int positionNr)
        {
            switch (positionNr)
            {
                case 0:
                    return "None";
                case 1:
                    return "CHORD-SIDE";
                case 2:
                    return "BRACE-SIDE";
                case 3:
                    return "BOTH-SIDE";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Treats a file as locked when it cannot be opened for reading with FileShare.None for any
        /// reason, including a missing path or denied access. The stream is closed in finally, so a
        /// successful check leaves the file unopened.
        /// </summary>
        public static bool IsFileLocked(string fileName)
        {
            FileStream stream = null;
            try
            {
                FileInfo file = new FileInfo(fileName);
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (Exception)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }
    }
}
