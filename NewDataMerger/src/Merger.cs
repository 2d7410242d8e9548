/*
 * Merges a wave load model with wind load data into new files. StartMerging reads the wave time
 * discretization from the S-file and checks the wave and wind records against the required
 * simulation length. It then writes an S-file with the requested increment, and an L-file that is
 * either a copy of the FEM input with wind cards appended, or, when the increments differ, a
 * line-by-line rewrite. In that rewrite, BELOAD1 and BNLOAD cards are renumbered to the new step
 * and filled in by linear interpolation. Card values travel as fixed-slot double arrays, read from
 * and written to the same column layout. The constructor fixes every path and sets the thread
 * culture that the culture-free parsing calls depend on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Media.Media3D;
using log4net;
using Logger;
using MathHelper;

namespace NewDataMerger
{
    /// <summary>
    /// One instance handles one prefix; failures inside StartMerging come back as false plus a
    /// message rather than as exceptions.
    /// </summary>
    public class Merger
    {
        static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Static, so each new Merger overwrites the node id that every instance passes to
        /// WindDataReader.
        /// </summary>
        static int _nodeId;
        /// <summary>
        /// The file-name helpers replace each "_L" in this prefix with "_S" or "_new_L".
        /// </summary>
        readonly string _prefix = string.Empty;
        readonly string _workingDirectory;
        readonly string _windDataFile = string.Empty;
        /// <summary>
        /// Target time step for the merged files; it is compared with the wave step to choose
        /// between copying and interpolating.
        /// </summary>
        readonly double _increment;
        /// <summary>
        /// Length in seconds that both the wave and the wind records must cover.
        /// </summary>
        readonly double _simulationLength;
        /// <summary>
        /// Rotation about Z in degrees applied to the wind loads; magnitudes up to 0.001 leave them
        /// unrotated.
        /// </summary>
        readonly double _windDirection;
        readonly string _inputFile;
        readonly string _outputFile;

        public Merger(string prefix, string workingDirectory, int nodeId, string windDataFile, double increment, double windDirection, double simulationLength, bool includeSelfWeight, double gravity)
        {
            // Sets the culture for the calling thread only, so the parsing and formatting below
            // that takes no culture argument is invariant only while it runs on this thread.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            _prefix = prefix;

            _prefix = prefix;
            _workingDirectory = workingDirectory;
            _nodeId = nodeId;
            _windDataFile = windDataFile;
            _increment = increment;
            _simulationLength = simulationLength;
            _windDirection = windDirection;

            // For a prefix "Run1_L" the input is Run1_L.FEM and the output is Run1_new_L.FEM, both
            // in the working directory.
            _inputFile = Path.Combine(_workingDirectory, GetInputFileName());
            _outputFile = Path.Combine(_workingDirectory, GetOutputFileName());
        }

        /// <summary>
        /// Returns true and "OK" on success; a record that is too short, or any exception, gives
        /// false with the reason or the exception text in message.
        /// </summary>
        public bool StartMerging(out string message)
        {
            try
            {
                Log.InfoFormat("Starting: {0}", MethodBase.GetCurrentMethod());
                // This wave discretization is read before WriteSFile overwrites the same file, and
                // its original step is still needed by WriteLFile afterwards.
                Discretization waveDiscretization = DiscretizationReader.Read(Path.Combine(_workingDirectory, Regex.Replace(Prefix, "_L", "_S")));
                Log.InfoFormat("WaveDiscretezation: {0}, {1}, {2}", waveDiscretization.Time.Start, waveDiscretization.Time.Increment, waveDiscretization.Time.End);

                // Example: a wave record from 0 to 599.5 s at step 0.5 passes against a required
                // 600 s, because with an end of 512 or more a step below 1 allows one step of
                // slack (599.5 is not below 599.5).
                if (IsShorterThanRequiredSimulationLength(waveDiscretization.Time.Start, waveDiscretization.Time.Increment, waveDiscretization.Time.End, SimulationLength))
                {
                    // wave data file is shorter than the required simulation file length
                    message = string.Format("The wave file length is {0}sec. Shorter than the required length of {1} sec. Rerun the wave simulation or adjust the simulation length!", (waveDiscretization.Time.End - waveDiscretization.Time.Start), SimulationLength);
                    return false;
                }

                List<BNLoad> windBnloadcards = GetFirstAndLastWindLoad();
                // The wind length check runs only when exactly two cards come back; any other
                // count skips it.
                if (windBnloadcards.Count == 2)
                {
                    // An increment of 0 gives the wind record no slack in the length check.
                    if (IsShorterThanRequiredSimulationLength(windBnloadcards[0].Time, 0, windBnloadcards[windBnloadcards.Count - 1].Time, SimulationLength))
                    {
                        // wind file is shorter than required simulation length
                        message = string.Format("The wind file simulation length of {0}sec is shorter than the required length of {1}sec.", (windBnloadcards[windBnloadcards.Count - 1].Time - windBnloadcards[0].Time), SimulationLength);
                        return false;
                    }
                }

                // The combined discretization keeps the wave start and end times and takes the
                // requested increment.
                Discretization combDiscretization = UpdatedDiscretization(waveDiscretization, windBnloadcards, Increment);
                Log.InfoFormat("UpdatedDiscretization: {0}, {1}, {2}", combDiscretization.Time.Start, combDiscretization.Time.Increment, combDiscretization.Time.End);

                // Only the writing of the two files is timed.
                var start = DateTime.Now;
                WriteSFile(combDiscretization);
                WriteLFile(waveDiscretization, combDiscretization);
                var mergeTime = DateTime.Now - start;
                Console.WriteLine(@"---------------------->   Merging time: {0}", mergeTime);

                message = "OK";
                return true;
            }
            catch (Exception e)
            {
                // Exceptions from reading, checking or writing all end here; their text is
                // returned instead of being rethrown.
                Log.DebugFormat("{0}",
                    MethodBase.GetCurrentMethod());
                Console.WriteLine(e);
                message = e.ToString();
            }

            return false;
        }

        /// <summary>
        /// Errors are logged and passed on, so StartMerging reports failure if writing the FEM
        /// file fails.
        /// </summary>
        void WriteLFile(Discretization waveDiscretization, Discretization combinedDiscretization)
        {
            try
            {
                // With double.Epsilon as the threshold, any difference between the two steps takes
                // the interpolation path; only equal steps keep the wave cards as they are.
                if (Math.Abs(waveDiscretization.Time.Increment - Increment) > double.Epsilon)
                {
                    Log.InfoFormat("StartingInterpolation S-File Increment={0} Input-Increment={1}", waveDiscretization.Time.Increment, Increment);
                    InterpolateLcardAndAddWindloads(waveDiscretization, combinedDiscretization);
                }
                else
                {
                    // The old output is deleted first because File.Copy without overwrite fails on
                    // an existing target.
                    Helpers.ForcedFileDelete(_outputFile);
                    File.Copy(_inputFile, _outputFile);

                    // The copy loses its final IEND line, so the wind cards can follow the wave
                    // cards and a single IEND can close the file again.
                    RemoveLastIendFromFemFile(_outputFile);

                    // On this branch the combined step equals the wave step, so wind cards are
                    // read on the wave time axis.
                    List<BNLoad> windBnloadcards = WindDataReader.Read(_nodeId, 1, WindDataFile, combinedDiscretization.Time.Increment, combinedDiscretization.Time.End);
                    List<BNLoad> windBnloadcardsToWrite = RotateAlLoadsIfRoationsIsSpecified(windBnloadcards);

                    WriteWindLoadsToFile(_outputFile, windBnloadcardsToWrite);
                    AppendIendCardToEndOfFile(_outputFile);
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0}", MethodBase.GetCurrentMethod());
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Rewrites the output from scratch rather than appending. The input cards up to its IEND
        /// are interpolated to the combined step, the wind cards follow, and one IEND line ends the
        /// file. Both streams close before returning, also when an exception is rethrown.
        /// </summary>
        public void InterpolateLcardAndAddWindloads(Discretization waveDiscretization, Discretization combinedDiscretization)
        {
            try
            {
                using (var streamWriter = new StreamWriter(_outputFile, false))
                {
                    using (var streamReader = new StreamReader(_inputFile))
                    {
                        ReadLinesAndInterplateLoadCardsWhenFound(streamReader, streamWriter, waveDiscretization.Time.Increment, combinedDiscretization.Time.Increment);
                    }

                    // Wind cards come after all wave cards and take load cases 1, 2, … by list
                    // position, not by the wave numbering.
                    List<BNLoad> windBnloadcards = WindDataReader.Read(_nodeId, 1, WindDataFile, combinedDiscretization.Time.Increment, combinedDiscretization.Time.End);
                    List<BNLoad> windBnloadcardsToWrite = RotateAlLoadsIfRoationsIsSpecified(windBnloadcards);
                    WriteWindLoadsToFile(streamWriter, windBnloadcardsToWrite);

                    streamWriter.WriteLine("IEND      0.00000000E+00  0.00000000E+00  0.00000000E+00  0.00000000E+00");
                }
            }
            catch (Exception exception)
            {
                Log.Error(exception.ToString());
                throw;
            }
        }

        /// <summary>
        /// Copies lines until an IEND line, which is not copied. A BELOAD1 line is read with the
        /// next three lines and a BNLOAD line with the next two; each group is converted to a slot
        /// array and passed to the matching Take method. The heap and the previous BNLOAD array
        /// live only for this call, so interpolation never spans two files. A card cut short by the
        /// end of the stream fails in the conversion; that exception is logged and rethrown.
        /// </summary>
        public static void ReadLinesAndInterplateLoadCardsWhenFound(StreamReader streamReader, StreamWriter streamWriter, double originalTimeStep, double newTimeStep)
        {
            try
            {
                var beLoad1CardHeap = new List<double[]>();
                var bnLoadCardHeap = new double[] { };

                while (!streamReader.EndOfStream)
                {
                    string line = streamReader.ReadLine();

                    if (line != null)
                    {
                        if (line.StartsWith("BELOAD1"))
                        {
                            double[] newBeLoad1Card = ConvertBeLoad1CardToArray(new[] { line, streamReader.ReadLine(), streamReader.ReadLine(), streamReader.ReadLine() });
                            List<double[]> interpolatedBeLoad1Cards = TakeNextBeload1CardAndGetCardsForTheNewFile(newBeLoad1Card, ref beLoad1CardHeap, originalTimeStep, newTimeStep);
                            if (interpolatedBeLoad1Cards.Count != 0)
                            {
                                WriteBeLoad1CardsToFile(interpolatedBeLoad1Cards, streamWriter);
                            }
                        }
                        else if (line.StartsWith("BNLOAD"))
                        {
                            double[] newBnLoadCard = ConvertBnLoadCardToArray(new[] { line, streamReader.ReadLine(), streamReader.ReadLine() });
                            List<double[]> interpolatedBnLoadCards = TakeNextBnloadCardAndGetCardsForTheNewFile(newBnLoadCard, ref bnLoadCardHeap, originalTimeStep, newTimeStep);
                            if (interpolatedBnLoadCards.Count != 0)
                            {
                                WriteBnLoadCardsToFile(interpolatedBnLoadCards, streamWriter);
                            }
                        }
                        else if (line.StartsWith("IEND"))
                        {
                            // Anything after IEND is dropped; the caller writes its own closing
                            // IEND.
                            break;
                        }
                        else
                        {
                            // Lines outside cards are copied unchanged.
                            streamWriter.WriteLine(line);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Error(exception.ToString());
                throw;
            }
        }

        /// <summary>
        /// Renumbers the load case on each BELOAD1 and BNLOAD first line for the new step without
        /// adding cards. Continuation lines pass through unchanged because they start with neither
        /// keyword, and reading stops at IEND without copying it. Exceptions are only logged, so
        /// the writer may end part-way through the input.
        /// </summary>
        public static void ReadLinesAndChangeLoadCaseCounterForNewTimeSteps(StreamReader streamReader, StreamWriter streamWriter, double originalTimeStep, double newTimeStep)
        {
            try
            {
                while (!streamReader.EndOfStream)
                {
                    string line = streamReader.ReadLine();

                    if (line != null)
                    {
                        if (line.StartsWith("BELOAD1"))
                        {
                            streamWriter.WriteLine(ChangeLoadCaseNumberInBeLoad1CardFirstLine(line, originalTimeStep, newTimeStep));
                        }
                        else if (line.StartsWith("BNLOAD"))
                        {
                            streamWriter.WriteLine(ChangeLoadCaseNumberInBnLoadCardFirstLine(line, originalTimeStep, newTimeStep));
                        }
                        else if (line.StartsWith("IEND"))
                        {
                            break;
                        }
                        else
                        {
                            streamWriter.WriteLine(line);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Error(exception.ToString());
            }
        }

        /// <summary>
        /// Reads the load case from the 15 characters starting at column 10, truncates it to an
        /// integer, maps it to the new step and rebuilds the whole line. The other three fields
        /// therefore always become 1, 0 and 0. Example: load case 3 going from step 0.5 to 0.1
        /// becomes 11.
        /// </summary>
        public static string ChangeLoadCaseNumberInBnLoadCardFirstLine(string cardFirstLine, double originalTimeStep, double targetTimeStep)
        {
            string loadcase = DoubleToString(GetLoadcaseNumberAfterInterpolation((int)(Convert.ToDouble((cardFirstLine.Substring(10, 15)).Trim())), originalTimeStep, targetTimeStep));

            return "BNLOAD   " + loadcase + "  1.00000000E+00  0.00000000E+00  0.00000000E+00";
        }

        /// <summary>
        /// Same as the BNLOAD version; both keywords are padded to nine characters, so the number
        /// starts in the same column.
        /// </summary>
        public static string ChangeLoadCaseNumberInBeLoad1CardFirstLine(string cardFirstLine, double originalTimeStep, double targetTimeStep)
        {
            string loadcase = DoubleToString(GetLoadcaseNumberAfterInterpolation((int)(Convert.ToDouble((cardFirstLine.Substring(10, 15)).Trim())), originalTimeStep, targetTimeStep));

            return "BELOAD1  " + loadcase + "  1.00000000E+00  0.00000000E+00  0.00000000E+00";
        }

        /// <summary>
        /// Parses every space-separated number after the first eight characters, using the thread
        /// culture set in the constructor. Any bad field makes the whole result null, after
        /// logging.
        /// </summary>
        public static double[] ConvertCardToArray(string card)
        {
            try
            {
                string[] valueStrings = card.Substring(8).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                return Array.ConvertAll(valueStrings, double.Parse);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                Log.ErrorFormat(e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Maps a four-line BELOAD1 card onto 16 slots: 0 load case, 4 element id, 5 and 6 the PA
        /// and PB values, 8 to 11 the third line, 12 to 14 the fourth line. Slots 1, 2, 3, 7 and 15
        /// stay zero. The columns match the 15-character fields that GetBeLoad1Card writes at 9,
        /// 25, 41 and 57, so its output reads back into the same slots.
        /// </summary>
        public static double[] ConvertBeLoad1CardToArray(string[] strings)
        {
            return new[]{
                    /* COL               */ Convert.ToDouble((strings[0]).Substring(10, 14),             CultureInfo.InvariantCulture),
                    /* SATYPE            */ 0d,
                    /* SCALE             */ 0d,
                    /* PSPACE            */ 0d,
                    /* EID               */ Convert.ToDouble((strings[1]).Substring(10, 14),             CultureInfo.InvariantCulture),
                    /* PA value          */ Convert.ToDouble((strings[1]).Substring(25, 15),             CultureInfo.InvariantCulture),
                    /* PB value          */ Convert.ToDouble((strings[1]).Substring(41, 15),             CultureInfo.InvariantCulture),
                    /* LDIR              */ 0d,
                    /* DX                */ Convert.ToDouble((strings[2]).Substring(9, 15),              CultureInfo.InvariantCulture),
                    /* DY                */ Convert.ToDouble((strings[2]).Substring(25, 15),             CultureInfo.InvariantCulture),
                    /* DZ                */ Convert.ToDouble((strings[2]).Substring(41, 15),             CultureInfo.InvariantCulture),
                    /* START X value     */ Convert.ToDouble((strings[2]).Substring(57),                 CultureInfo.InvariantCulture),
                    /* END X value       */ Convert.ToDouble((strings[3]).Substring(9, 15),              CultureInfo.InvariantCulture),
                    /* GRAVITY Y value   */ Convert.ToDouble((strings[3]).Substring(25, 15),             CultureInfo.InvariantCulture),
                    /* GRAVITY Z value   */ Convert.ToDouble((strings[3]).Substring(41, 15),             CultureInfo.InvariantCulture),
                    /* Factor            */ 0d};
        }

        /// <summary>
        /// Maps a three-line BNLOAD card onto 12 slots: 0 load case, 4 node id, 6 and 7 the last
        /// two fields of the second line, 8 to 11 the third line. Slots 1, 2, 3 and 5 stay zero.
        /// The second field of the second line is not read; GetBnLoadCard(double[]) writes a fixed
        /// 6 there.
        /// </summary>
        public static double[] ConvertBnLoadCardToArray(string[] strings)
        {
            return new[]{
                        /* COL               */ Convert.ToDouble((strings[0]).Substring(10, 14),     CultureInfo.InvariantCulture),
                        /* SATYPE            */ 0d,
                        /* SCALE             */ 0d,
                        /* PSPACE            */ 0d,

                        /* NID               */ Convert.ToDouble((strings[1]).Substring(10, 14),     CultureInfo.InvariantCulture),
                        /* CID               */ 0d,
                        /* M2,AY             */ Convert.ToDouble((strings[1]).Substring(41, 15),     CultureInfo.InvariantCulture),
                        /* M3,AZ             */ Convert.ToDouble((strings[1]).Substring(57),         CultureInfo.InvariantCulture),

                        /* M4,AROTX          */ Convert.ToDouble((strings[2]).Substring(9, 15),      CultureInfo.InvariantCulture),
                        /* M5,AROTY          */ Convert.ToDouble((strings[2]).Substring(25, 15),     CultureInfo.InvariantCulture),
                        /* M6,AROTZ          */ Convert.ToDouble((strings[2]).Substring(41, 15),     CultureInfo.InvariantCulture),
                        /* M7 Factor         */ Convert.ToDouble((strings[2]).Substring(57),         CultureInfo.InvariantCulture),
                    };
        }

        /// <summary>
        /// Number of cards to insert between two neighbouring original cards. Example: 0.5 to 0.1
        /// gives round(5) − 1 = 4, and equal steps give 0. A zero new step returns 0 instead of
        /// dividing.
        /// </summary>
        public static int GetNumberOfLoadCardsInInterpolation(double originalTimeStep, double newTimeStep)
        {
            if (Math.Abs(newTimeStep) < double.Epsilon)
            {
                return 0;
            }

            return (int)Math.Round(originalTimeStep / newTimeStep) - 1;
        }

        /// <summary>
        /// Slots that are interpolated; placeholder slots are left out and stay zero in the
        /// inserted cards.
        /// </summary>
        static readonly int[] BeLoad1InterpolationSpots = new[] { 0, 4, 5, 6, 8, 9, 10, 11, 12, 13, 14 };
        static readonly int[] BnLoadInterpolationSpots = new[] { 0, 4, 6, 7, 8, 9, 10, 11 };

        /// <summary>
        /// Keeps the earlier BELOAD1 cards of the current element in the caller's heap and returns
        /// the cards to write for the new one. A change of element empties the heap. A card with
        /// nothing to pair with, or with the same load case and element as the first heap card, is
        /// stored and written as it is. A card exactly one original step after the first heap card
        /// is written after the interpolated cards, and the first heap card is dropped. Anything
        /// else restarts the heap with the new card.
        /// </summary>
        public static List<double[]> TakeNextBeload1CardAndGetCardsForTheNewFile(double[] newBeLoad1Card, ref List<double[]> beLoad1CardHeap, double originalTimeStep, double targetTimeStep)
        {
            try
            {
                var arraysToWrite = new List<double[]>();
                // Renumbered before any comparison, so the heap holds only mapped load cases.
                newBeLoad1Card[0] = GetLoadcaseNumberAfterInterpolation((int)Math.Round(newBeLoad1Card[0]), originalTimeStep, targetTimeStep);

                // See if the next card belongs to another element
                if (NextBeload1CardBelongToNewElement(newBeLoad1Card, beLoad1CardHeap))
                {
                    beLoad1CardHeap.Clear();
                }

                // If the heap is empty, or the next card has the same LCID, then it shall not be interpolated
                if (beLoad1CardHeap.Count == 0 || NextBeload1CardHadSameLlcAsFirstCardOnStackAndShallNotBeInterpolated(newBeLoad1Card, beLoad1CardHeap))
                {
                    beLoad1CardHeap.Add(newBeLoad1Card);
                    arraysToWrite.Add(newBeLoad1Card);
                    return arraysToWrite;
                }

                // Gap between two neighbouring original load cases after mapping; for 0.5 to 0.1
                // it is 6 − 1 = 5.
                int numberOfStepsInBetweenCards = GetLoadcaseNumberAfterInterpolation(2, originalTimeStep, targetTimeStep) - GetLoadcaseNumberAfterInterpolation(1, originalTimeStep, targetTimeStep);

                if (NextBeload1CardShallBeinTerpolatedWithFirstCardOnHeap(newBeLoad1Card, beLoad1CardHeap, numberOfStepsInBetweenCards))
                {
                    beLoad1CardHeap.Add(newBeLoad1Card);
                    // The last heap card is the one just added. For steps 0.5 to 0.1 and mapped
                    // load cases 1 and 6, this yields 1, four cards at 2 to 5, then 6; slot 0 is
                    // interpolated like the loads.
                    List<double[]> interpolatedCards = InterpolateAllValuesInArrays(beLoad1CardHeap.First(), beLoad1CardHeap.Last(), GetNumberOfLoadCardsInInterpolation(originalTimeStep, targetTimeStep), BeLoad1InterpolationSpots);
                    if (interpolatedCards != null)
                    {
                        arraysToWrite.AddRange(interpolatedCards);
                        // The left-end card was written on an earlier call, so only the inserted
                        // cards and the new card go out.
                        arraysToWrite.RemoveAt(0);
                    }
                    else
                    {
                        // Equal steps insert nothing, so only the new card is written.
                        arraysToWrite.Add(newBeLoad1Card);
                    }
                    // Removing the left end leaves the new card on the heap for pairing with the
                    // next card.
                    beLoad1CardHeap.RemoveAt(0);
                    return arraysToWrite;
                }
                // Any other gap means no interpolation, and the heap restarts with this card
                // alone.
                beLoad1CardHeap.Clear();
                beLoad1CardHeap.Add(newBeLoad1Card);
                arraysToWrite.Add(newBeLoad1Card);
                return arraysToWrite;
            }
            catch (NullReferenceException e)
            {
                // Only a NullReferenceException is caught; it is logged with the argument that was
                // null and then rethrown.
                if (newBeLoad1Card == null) Log.ErrorFormat("newBeLoad1Card was null");
                if (beLoad1CardHeap == null) Log.ErrorFormat("beLoad1CardHeap was null");

                Log.ErrorFormat("Something went wrong in TakeNextBeload1CardAndGetCardsForTheNewFile");
                Log.ErrorFormat(e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Exact comparison works here because both load cases are whole numbers produced by the
        /// mapping.
        /// </summary>
        public static bool NextBeload1CardShallBeinTerpolatedWithFirstCardOnHeap(double[] newBeLoad1Card, List<double[]> beLoad1CardHeap, int numberOfStepsInBetweenCards)
        {
            return beLoad1CardHeap.Count > 0 &&
                   newBeLoad1Card[0] == beLoad1CardHeap.First()[0] + numberOfStepsInBetweenCards && // if the LCID of the next card follows the first card by the number of steps in between
                   newBeLoad1Card[4] == beLoad1CardHeap.First()[4];                 // and the element id is the same;
        }

        public static bool NextBeload1CardHadSameLlcAsFirstCardOnStackAndShallNotBeInterpolated(double[] newBeLoad1Card, List<double[]> beLoad1CardHeap)
        {
            return beLoad1CardHeap.Count > 0 &&
                newBeLoad1Card[0] == beLoad1CardHeap.First()[0] && // if the LCID of the next card is the same as the first card
                    newBeLoad1Card[4] == beLoad1CardHeap.First()[4];                 // and the element id is the same;
        }

        /// <summary>
        /// True only when the heap is non-empty and its first card has a different element id in
        /// slot 4.
        /// </summary>
        public static bool NextBeload1CardBelongToNewElement(double[] newBeLoad1Card, List<double[]> beLoad1CardHeap)
        {
            return beLoad1CardHeap.Count > 0 &&
                   !(newBeLoad1Card[4] == beLoad1CardHeap.First()[4]);
        }

        /// <summary>
        /// Returns null when nothing is to be inserted. Otherwise it returns the first array, the
        /// new arrays and the second array, in that order; the two end arrays are the ones passed
        /// in. New arrays are filled only at the given slots and are zero elsewhere. Example: four
        /// insertions use weights 0.2, 0.4, 0.6 and 0.8, so a value going from 10 to 20 gives 12,
        /// 14, 16 and 18. A negative count inserts nothing but still returns both ends.
        /// </summary>
        public static List<double[]> InterpolateAllValuesInArrays(double[] cardArray1, double[] cardArray2, int numberOfInterpolations, int[] interpolationSpots)
        {
            if (numberOfInterpolations == 0)
            {
                return null;
            }

            var interpolatedArrays = new List<double[]> { cardArray1 };

            for (int i = 0; i < numberOfInterpolations; i++)
            {
                var newInterpolatedArray = new double[cardArray1.Length];

                foreach (int spot in interpolationSpots)
                {
                    newInterpolatedArray[spot] = GetInterpolatedValue(cardArray1[spot], cardArray2[spot], GetWeightValue(i, numberOfInterpolations));
                }

                interpolatedArrays.Add(newInterpolatedArray);
            }

            interpolatedArrays.Add(cardArray2);

            return interpolatedArrays;
        }

        /// <summary>
        /// Weight (d + 1) / (n + 1) for the d-th of n inserted cards, so the end weights 0 and 1
        /// are never produced.
        /// </summary>
        public static double GetWeightValue(double d, double n)
        {
            return (d + 1) / (n + 1);
        }

        /// <summary>
        /// Linear interpolation: x = 0 gives d1 and x = 1 gives d2.
        /// </summary>
        public static double GetInterpolatedValue(double d1, double d2, double x)
        {
            return d1 + (d2 - d1) * x;
        }

        /// <summary>
        /// True when end − start falls below the required length. With an end of 512 or more, a
        /// step below 1 lowers the requirement by one step. Example: 0 to 300 at step 0.5 against
        /// 300.5 counts as short, because the end is below 512 and no slack applies.
        /// </summary>
        public static bool IsShorterThanRequiredSimulationLength(double start, double increment, double end, double simulationLength)
        {
            double foundSimulationLength = end - start;

            if (end >= 512)
            {
                if ((increment < 1))
                {
                    return (foundSimulationLength < (simulationLength - increment));
                }
            }

            return (foundSimulationLength < simulationLength);
        }

        /// <summary>
        /// Writes to the same path StartMerging read the wave discretization from, replacing that
        /// file.
        /// </summary>
        public void WriteSFile(Discretization discretization)
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            var discretizationWriter = new DiscretizationWriter();
            discretizationWriter.Write(GetSFileName(), discretization);
        }

        /// <summary>
        /// Every "_L" in the prefix becomes "_S", so Run1_L gives Run1_S; no extension is added.
        /// </summary>
        public string GetSFileName()
        {
            return Path.Combine(_workingDirectory, Regex.Replace(Prefix, "_L", "_S"));
        }

        public string GetInputFileName()
        {
            return Prefix + ".FEM";
        }

        public string GetOutputFileName()
        {
            // Run1_L gives Run1_new_L.FEM; a prefix without "_L" gives the same name as
            // GetInputFileName.
            return Regex.Replace(Prefix, "_L", "_new_L") + ".FEM";
        }

        /// <summary>
        /// Magnitudes up to 0.001 degrees return the same list untouched; larger ones return a
        /// rotated copy.
        /// </summary>
        List<BNLoad> RotateAlLoadsIfRoationsIsSpecified(List<BNLoad> windBnloadcards)
        {
            if (Math.Abs(_windDirection) > 0.001)
            {
                return RotateRecordRoundZ(_windDirection, windBnloadcards);
            }
            return windBnloadcards;
        }

        /// <summary>
        /// The number of cards returned decides whether StartMerging checks the wind length.
        /// </summary>
        public List<BNLoad> GetFirstAndLastWindLoad()
        {
            Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
            return WindDataReader.ReadFirstAndLastTwoLines(WindDataFile);
        }

        /// <summary>
        /// The merged time axis runs from the wave start to the wave end at the new increment. The
        /// index keeps the wave start and index increment, and its end follows from the number of
        /// new steps. The wind cards are only logged; the log line reads the first and last card,
        /// so an empty list throws here and StartMerging returns false.
        /// </summary>
        public static Discretization UpdatedDiscretization(Discretization discretization, List<BNLoad> windBnloadcards, double increment)
        {
            Log.DebugFormat("{0}(WaveTime from/to: {1}/{2}, WaveIndex from/to: {3}/{4}, WindTime from/to: {5}/{6}, MergedTime from/to: {7}/{8}, MergedIndex from/to: {9}/{10})", MethodBase.GetCurrentMethod(), discretization.Time.Start, discretization.Time.End, discretization.Index.Start, discretization.Index.End, windBnloadcards[0].Time, windBnloadcards[windBnloadcards.Count - 1].Time, GetMergedStartTime(discretization), GetMergedEndTime(discretization), discretization.Index.Start, GetMergedIndexEnd(discretization, increment));
            var time = new Discretization.IncrementedTime(GetMergedStartTime(discretization), increment, GetMergedEndTime(discretization));
            var index = new Discretization.IncrementedIndex(discretization.Index.Start, discretization.Index.Increment, GetMergedIndexEnd(discretization, increment));
            return new Discretization(time, index);
        }

        public static int GetMergedIndexEnd(Discretization discretization, double increment)
        {
            // Example: start 0, end 600, increment 0.1 and index start 1 give round(6000 + 1) =
            // 6001.
            return (int)Math.Round((GetMergedEndTime(discretization) - GetMergedStartTime(discretization)) / increment + discretization.Index.Start);
        }

        public static double GetMergedEndTime(Discretization discretization)
        {
            return discretization.Time.End;
        }

        public static double GetMergedStartTime(Discretization discretization)
        {
            return discretization.Time.Start;
        }

        string WindDataFile => _windDataFile;

        int NodeId => _nodeId;

        string Prefix => _prefix;

        double Increment => _increment;

        double SimulationLength => _simulationLength;

        /// <summary>
        /// The force and moment triples are each rotated about Z. If any card fails, the exception
        /// is logged and passed on.
        /// </summary>
        public static List<BNLoad> RotateRecordRoundZ(double degree, List<BNLoad> windBnloadcards)
        {
            // The input list is left unchanged. Each output card keeps its node, load type and
            // time, and only the first six record values are carried over: values 0 to 2 and
            // values 3 to 5 are turned as two vectors by the same angle.
            var rotatedBnloadcards = new List<BNLoad>();

            try
            {
                for (int i = 0; i < windBnloadcards.Count; i++)
                {
                    BNLoad windBnloadcard = windBnloadcards[i];
                    var forceOrInertiaVector = new Vector3D(windBnloadcard.TimeRecord.Record[0], windBnloadcard.TimeRecord.Record[1], windBnloadcard.TimeRecord.Record[2]);
                    var momentVector = new Vector3D(windBnloadcard.TimeRecord.Record[3], windBnloadcard.TimeRecord.Record[4], windBnloadcard.TimeRecord.Record[5]);

                    double radians = Transformation.DegreesToRadians(degree);

                    Vector3D rotatedForceOrInertiaVector = Transformation.RotatePointAroundZ(forceOrInertiaVector, radians);
                    Vector3D rotatedMomentVector = Transformation.RotatePointAroundZ(momentVector, radians);

                    var windRecord = new Record(new []{rotatedForceOrInertiaVector.X, rotatedForceOrInertiaVector.Y, rotatedForceOrInertiaVector.Z, rotatedMomentVector.X, rotatedMomentVector.Y, rotatedMomentVector.Z});

                    rotatedBnloadcards.Add(new BNLoad(
                                                       windBnloadcard.NodeId,
                                                       windBnloadcard.LoadType,
                                                       new TimeRecord(windBnloadcard.TimeRecord.Time, windRecord)));
                }
            }
            catch (Exception exception)
            {
                Log.DebugFormat("{0}(Rotation error: {1})", MethodBase.GetCurrentMethod(), exception);
                throw;
            }

            return rotatedBnloadcards;
        }

        /// <summary>
        /// Truncates the file at the last occurrence of the bytes IEND, found by scanning backwards
        /// one byte at a time. That line and everything after it are removed while the line break
        /// before it stays. Attributes are reset first so that a read-only copy can be opened for
        /// writing. If the bytes are not found the file is left as it is; the first byte of the
        /// file is never examined.
        /// </summary>
        public static void RemoveLastIendFromFemFile(string destFileName)
        {
            File.SetAttributes(destFileName, FileAttributes.Normal);

            using (var fileStream = new FileStream(destFileName, FileMode.Open, FileAccess.ReadWrite))
            {
                // Find the starting position of the last line and its first 'I'
                for (int i = 1; i < fileStream.Length; i++)
                {
                    fileStream.Position = fileStream.Length - i;
                    // ReadByte advances the position, so the later reads check the following
                    // bytes; at the end of the file it returns −1, which matches nothing.
                    if (fileStream.ReadByte() == Convert.ToChar("I") && i >= 3 && fileStream.ReadByte() == Convert.ToChar("E") && fileStream.ReadByte() == Convert.ToChar("N") && fileStream.ReadByte() == Convert.ToChar("D"))
                    {
                        // Remove the last line
                        fileStream.SetLength(fileStream.Length - i);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the file in append mode; card i in the list gets load case i + 1.
        /// </summary>
        public static void WriteWindLoadsToFile(string fileToAppendTo, List<BNLoad> windBnloadcards)
        {
            try
            {
                using (var writer = new StreamWriter(fileToAppendTo, true))
                {
                    for (var i = 0; i < windBnloadcards.Count; i++)
                    {
                        writer.WriteLine(GetBnLoadCard(i + 1, windBnloadcards[i]));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Same output as the path overload but into an open writer, which the caller keeps open
        /// and closes.
        /// </summary>
        public void WriteWindLoadsToFile(StreamWriter streamWriter, List<BNLoad> windBnloadcards)
        {
            try
            {
                for (var i = 0; i < windBnloadcards.Count; i++)
                {
                    streamWriter.WriteLine(GetBnLoadCard(i + 1, windBnloadcards[i]));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                throw;
            }
        }

        public static void AppendIendCardToEndOfFile(string fileToAppendTo)
        {
            try
            {
                // Any failure while appending is passed on, so a file without an IEND card is not
                // reported as merged.
                using (var writer = new StreamWriter(fileToAppendTo, true))
                {
                    writer.WriteLine("IEND      0.00000000E+00  0.00000000E+00  0.00000000E+00  0.00000000E+00");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Each array becomes one multi-line card; WriteLine adds the line break after its last
        /// line.
        /// </summary>
        public static void WriteBeLoad1CardsToFile(IEnumerable<double[]> cards, StreamWriter writer)
        {
            foreach (double[] values in cards)
            {
                writer.WriteLine(GetBeLoad1Card(values));
            }
        }

        public static void WriteBnLoadCardsToFile(IEnumerable<double[]> cards, StreamWriter writer)
        {
            foreach (double[] values in cards)
            {
                writer.WriteLine(GetBnLoadCard(values));
            }
        }

        /// <summary>
        /// Builds four CRLF-joined lines from slots 0, 4 to 6 and 8 to 14. The first line always
        /// carries 1, 0 and 0, the second ends in 6 and the fourth in 0. Each value takes 15
        /// characters after a nine-character start, matching the columns ConvertBeLoad1CardToArray
        /// reads.
        /// </summary>
        public static string GetBeLoad1Card(double[] values)
        {
            string formatString = " 0.00000000E+00";
            string first = "BELOAD1  " + DoubleToString(values[0]) + "  1.00000000E+00  0.00000000E+00  0.00000000E+00";
            string second = "         " + DoubleToString(values[4]) + " " + DoubleToString(values[5]) + " " + DoubleToString(values[6]) + "  6.00000000E+00";
            string third = "         " + DoubleToString(values[8]) + " " + DoubleToString(values[9]) + " " + DoubleToString(values[10]) + " " + DoubleToString(values[11]);
            string fourth = "         " + DoubleToString(values[12]) + " " + DoubleToString(values[13]) + " " + DoubleToString(values[14]) + " " + formatString;
            return first + "\r\n" + second + "\r\n" + third + "\r\n" + fourth;
        }

        /// <summary>
        /// Three lines from slots 0, 4 and 6 to 11, with fixed 1, 0 and 0 on the first line and a
        /// fixed 6 as the second field of the second line; slots 1 to 3 and 5 are not written.
        /// </summary>
        static string GetBnLoadCard(double[] values)
        {
            return "BNLOAD   " + DoubleToString(values[0])+ "  1.00000000E+00  0.00000000E+00  0.00000000E+00" + "\r\n" +
                    "         " + DoubleToString(values[4]) + " " +  " 6.00000000E+00" + " " + DoubleToString(values[6]) + " " + DoubleToString(values[7]) + "\r\n" +
                    "         " + DoubleToString(values[8]) + " " + DoubleToString(values[9]) + " " + DoubleToString(values[10]) + " " + DoubleToString(values[11]);
        }

        /// <summary>
        /// Wind card: the list position i becomes the load case and the load type goes in the first
        /// line's second field. Record values 0 and 1 land where ConvertBnLoadCardToArray reads
        /// slots 6 and 7, and values 2 to 5 land in slots 8 to 11.
        /// </summary>
        public static string GetBnLoadCard(int i, BNLoad windBnloadcard)
        {
            return "BNLOAD   " + DoubleToString(i) + " " + DoubleToString(windBnloadcard.LoadType) + " " + DoubleToString(0) + " " + DoubleToString(0) + "" + "\r\n" +
                            "         " + DoubleToString(windBnloadcard.NodeId) + " " + " 6.00000000E+00" + " " + DoubleToString(windBnloadcard.TimeRecord.Record[0]) + " " + DoubleToString(windBnloadcard.TimeRecord.Record[1]) + "" + "\r\n" +
                            "         " + DoubleToString(windBnloadcard.TimeRecord.Record[2]) + " " + DoubleToString(windBnloadcard.TimeRecord.Record[3]) + " " + DoubleToString(windBnloadcard.TimeRecord.Record[4]) + " " + DoubleToString(windBnloadcard.TimeRecord.Record[5]) + "";
        }

        /// <summary>
        /// Scientific notation with eight decimals in 15 columns: 2.5 gives " 2.50000000E+00",
        /// while −2.5 fills all 15 characters. Exact 0 and 1 return fixed strings equal to that
        /// format.
        /// </summary>
        public static string DoubleToString(double d)
        {
            if (d == 0d)
            {
                return " 0.00000000E+00";
            }
            if (d == 1d)
            {
                return " 1.00000000E+00";
            }
            return String.Format(CultureInfo.InvariantCulture, "{0:0.00000000E+00}", d).PadLeft(15);
        }

        public static int GetLoadcaseNumberAfterInterpolation(int originalTimeStep, double waveTimeStep, double combTimeStep)
        {
            // Maps load case n (the first argument) to (int)(waveTimeStep / combTimeStep × (n −
            // 1)) + 1, so case 1 stays 1. For 0.5 to 0.1, case 2 gives 6 and case 3 gives 11. The
            // cast truncates rather than rounds.
            return (int)(waveTimeStep / combTimeStep * (originalTimeStep - 1)) + 1;
        }

        /// <summary>
        /// BNLOAD counterpart that remembers one card instead of a heap: previousCard starts as an
        /// empty array and is replaced by the renumbered new card on every call. When the previous
        /// card has the same node id and lies exactly one original step earlier, the interpolated
        /// cards are written before the new card; otherwise the new card is written alone.
        /// </summary>
        public static List<double[]> TakeNextBnloadCardAndGetCardsForTheNewFile(double[] newBnLoadCard, ref double[] previousCard, double originalTimeStep, double targetTimeStep)
        {
            var cardsToWrite = new List<double[]>();
            newBnLoadCard[0] = GetLoadcaseNumberAfterInterpolation((int)Math.Round(newBnLoadCard[0]), originalTimeStep, targetTimeStep);

            int numberOfStepsInBetweenCards = GetLoadcaseNumberAfterInterpolation(2, originalTimeStep, targetTimeStep) - GetLoadcaseNumberAfterInterpolation(1, originalTimeStep, targetTimeStep);

            if (previousCard.Length != 0 && // if not the first card. Else add this as the first card and all next cards until they don't match anymore
                (newBnLoadCard[4] == previousCard[4] && // if the nodeId is the same and
                newBnLoadCard[0] == (previousCard[0] + numberOfStepsInBetweenCards))) // if the new loadcasenumber follows the previous one
            {
                List<double[]> interpolatedCards = InterpolateAllValuesInArrays(previousCard, newBnLoadCard, GetNumberOfLoadCardsInInterpolation(originalTimeStep, targetTimeStep), BnLoadInterpolationSpots);
                if (interpolatedCards != null)
                {
                    cardsToWrite.AddRange(interpolatedCards);
                    // The previous card was already written on the earlier call.
                    cardsToWrite.RemoveAt(0);
                }
                else
                {
                    cardsToWrite.Add(newBnLoadCard);
                }
            }
            else
            {
                cardsToWrite.Add(newBnLoadCard);
            }

            previousCard = newBnLoadCard;
            return cardsToWrite;
        }
    }
}
