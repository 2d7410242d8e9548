/*
 * Reads a binary load result file whose layout comes from a HeaderFile parsed from a companion
 * header path. It either writes one load position as a text time series or collects every beam
 * into a results structure. The file is read as consecutive records of Recl-byte values, and each
 * time step holds LoadPositions records, two per beam (start end, then end end). Each record is
 * read as eight values: three components, a skipped value, three more components and another
 * skipped value. ConvertLoads can rotate each record by a beam matrix taken from the project
 * file's beam list. The check methods compare the result file length and the project's beam count
 * with the header.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Media.Media3D;
using Bladed2GeniEjs;
using log4net;
using MathHelper;
using Logger;

namespace BladedLoadFileConverter
{
    public class BladedFile
    {
        public readonly HeaderFile HeaderFile;


        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string BladedResultFile { get; private set; }

        public string BladedHeaderFile { get; private set; }

        public string FilePath { get; private set; }

        public string FileName { get; private set; }

        public BladedFile(String bladedFile)
        {
            try
            {
                BladedResultFile = bladedFile;
                // The header path is the result path with every "$25" replaced by "%25";
                // headerFileName below applies the same substitution for CanConvert.
                BladedHeaderFile = bladedFile.Replace("$25", "%25");
                // HeaderFile rethrows when parsing fails, so the next two lines are skipped and
                // FilePath and FileName stay null as well.
                HeaderFile = new HeaderFile(BladedHeaderFile);
                FilePath = Path.GetDirectoryName(bladedFile);
                FileName = Path.GetFileName(bladedFile);
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the object can exist with a null HeaderFile. The
                // checks then answer false, and ConvertLoads returns false.
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                Console.WriteLine(ex.ToString());
            }
        }

        private string headerFileName(string loadFile)
        {
            return loadFile.Replace("$25", "%25");
        }

        /// <summary>
        /// True only when both the result file and its derived header file exist on disk; their
        /// contents are not checked.
        /// </summary>
        public bool CanConvert()
        {
            if (!File.Exists(BladedResultFile))
                return false;
            if (!File.Exists(headerFileName(BladedResultFile)))
                return false;
            return true;
        }

        /// <summary>
        /// Writes the loads of one member end: member m, end 1 is load position 2m-1 and end 2 is
        /// load position 2m.
        /// </summary>
        public bool ConvertLoads(Tuple<int, int> memberAndEnd, string outFileName, string bladedProjectFile, Boolean rotate)
        {
            // For example, member 3, end 2 gives 6 and member 3, end 1 gives 5; any Item2 other
            // than 2 is treated as end 1.
            var loadPos = memberAndEnd.Item2 == 2 ? memberAndEnd.Item1 * 2 : memberAndEnd.Item1 * 2 - 1;
            return ConvertLoads(loadPos, outFileName, bladedProjectFile, rotate);
        }

        /// <summary>
        /// Streams every record of the result file and writes one line per time step for the record
        /// whose position within the step equals loadPos. Returns false if reading or writing
        /// throws.
        /// </summary>
        public bool ConvertLoads(int loadPos, string outFileName, string bladedProjectFile, Boolean rotate)
        {
            // Time written on each output line; it starts at 0 and rises by TimeInterval after
            // each written line.
            var timestep = 0.0;

            // The matrix is looked up from the project file even when rotate is false.
            Matrix3D rotationMatrix = GetRotationMatrixFromFile(loadPos, bladedProjectFile);

            try
            {
                // The writer is created first, so an existing output file is overwritten even if
                // reading the result file then fails.
                using (StreamWriter tf = new StreamWriter(outFileName))
                {
                    using (var binaryReader = new BinaryReader(File.OpenRead(BladedResultFile)))
                    {
                        // pos counts consumed bytes using the header's record size, not the stream
                        // position; the loop ends once it reaches the file length.
                        long pos = 0;
                        long len = binaryReader.BaseStream.Length;
                        int j = 0;
                        while (pos < len)
                        {
                            // j is the 1-based position of the current record within its time
                            // step, cycling from 1 to LoadPositions.
                            j++;
                            // The first three values form loads and are rotated before the fourth
                            // value is read; the fourth and eighth values are read only to move
                            // the stream on.
                            Vector3D loads = new Vector3D(ReadVariable(binaryReader), ReadVariable(binaryReader), ReadVariable(binaryReader));
                            if (rotate)
                                loads = loads.MultiplyMatrixWithVector(rotationMatrix);

                            var wind = ReadVariable(binaryReader);

                            Vector3D moments = new Vector3D(ReadVariable(binaryReader), ReadVariable(binaryReader), ReadVariable(binaryReader));

                            if (rotate)
                                moments = moments.MultiplyMatrixWithVector(rotationMatrix);

                            var dwind = ReadVariable(binaryReader);
                            // Only the requested position is written; with LoadPositions 10 and
                            // loadPos 6, records 6, 16, 26 and so on are output.
                            if (j == loadPos)
                            {
                                // Each line is time, then the three moments, then the three loads,
                                // in scientific notation with five decimals and the invariant
                                // culture, so 1234.5 prints as 1.23450E+03.
                                tf.WriteLine(timestep.ToString("0.00000E+00", CultureInfo.InvariantCulture)+" "
                                    + moments.X.ToString("0.00000E+00", CultureInfo.InvariantCulture) + " "
                                    + moments.Y.ToString("0.00000E+00", CultureInfo.InvariantCulture) + " "
                                    + moments.Z.ToString("0.00000E+00", CultureInfo.InvariantCulture) + " "
                                    + loads.X.ToString("0.00000E+00", CultureInfo.InvariantCulture) + " "
                                    + loads.Y.ToString("0.00000E+00", CultureInfo.InvariantCulture) + " "
                                    + loads.Z.ToString("0.00000E+00", CultureInfo.InvariantCulture)
                                    );
                                // Rounding to two decimals keeps the running time from drifting;
                                // with TimeInterval 0.05 the times are 0, 0.05, 0.1, 0.15 and so
                                // on.
                                timestep = Math.Round(timestep + HeaderFile.TimeInterval, 2);
                            }
                            // With NumOfVariables 8 and Recl 4 this adds 32 per record, the size
                            // of the eight 4-byte reads above.
                            pos = pos + HeaderFile.NumOfVariables * HeaderFile.Recl;

                            // Resetting after the last position makes the next record position 1
                            // of the next time step.
                            if (j == HeaderFile.LoadPositions)
                            {
                                j = 0;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                Console.WriteLine(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps loadPos to a beam and end and returns that beam's
        /// RotationMatrixToGlobalCoordinates. Beams are indexed by beamNumber - 1, so the list
        /// order must follow the beam numbering.
        /// </summary>
        Matrix3D GetRotationMatrixFromFile(int loadPos, String bladedProjectFile)
        {
            try
            {
                List<Beam> beams = ListsOfBeams(bladedProjectFile);
                int end;
                int beamNumber = GetBeamNumberFromLoadPoint(loadPos, out end);
                var rotationMatrixForLoadPoint = beams[beamNumber - 1].RotationMatrixToGlobalCoordinates;
                var nodeNumber = end == 1
                    ? beams[beamNumber - 1].StartNodeNumber.ToString(CultureInfo.InvariantCulture)
                    : beams[beamNumber - 1].EndNodeNumber.ToString(CultureInfo.InvariantCulture);
                // The node number is printed for information only: the start node for end 1, the
                // end node for end 2.
                Console.WriteLine("Rotation matrix for loadpoint{0} Beam{1} End{2} Node{3}: {4}", loadPos, beams[beamNumber - 1].BeamNumber, end, nodeNumber, rotationMatrixForLoadPoint);

                return rotationMatrixForLoadPoint;

            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                Console.WriteLine(ex);
                // Any failure lands here, for example loadPos 0, which gives beam 0 and index -1.
                // It returns new Matrix3D() rather than throwing.
                return new Matrix3D();
            }
                
        }

        /// <summary>
        /// Returns only the beams; the comments, nodes and section properties filled by the same
        /// call are dropped.
        /// </summary>
        public List<Beam> ListsOfBeams(String bladedProjectFile) 
        {

            List<string> comments = new List<string>();
            var beams = new List<Beam>();

            List<string[]> nodes;
            List<double[]> specifiedSectionsProperties;

            ConvertToGeniEjs.GetListOfBeams(bladedProjectFile, comments, beams, out nodes, out specifiedSectionsProperties);

            return beams;


        }
        /// <summary>
        /// Inverse of the tuple overload of ConvertLoads: loadPos 5 gives beam 3, end 1, and
        /// loadPos 6 gives beam 3, end 2.
        /// </summary>
        public static int GetBeamNumberFromLoadPoint(int loadPos, out int end)
        {
            int beamNumber;
            if (loadPos % 2 == 0)
            {
                end = 2;
                beamNumber = loadPos / 2;
            }
            else
            {
                end = 1;
                beamNumber = (loadPos + 1) / 2;
            }

            return beamNumber;
        }

        /// <summary>
        /// Reads one value sized by Recl: 4 bytes as a float, 8 as a double. Any other Recl returns
        /// -1 without reading, so the stream does not move.
        /// </summary>
        private double ReadVariable(BinaryReader binaryReader)
        {
            if (HeaderFile.Recl == 4)
                return binaryReader.ReadSingle();
            if (HeaderFile.Recl == 8)
                return binaryReader.ReadDouble();
            return -1;
        }


        /// <summary>
        /// Builds the whole result set in memory, one time step per pass of the while loop, each
        /// beam read as a start record followed by an end record. Returns null after logging if
        /// reading fails.
        /// </summary>
        public StructureWithResults.StructureWithResultsResults GetLoadDataResultsTimeStepFromBladedLoadFile(StructureWithResults.StructureWithResultsBeam[] beams, IEnumerable<StructureWithResults.StructureWithResultsNode> nodes)
        {
            try
            {
                var timesteps = new List<StructureWithResults.StructureWithResultsResultsTimeSteps>();

                using (var binaryReader = new BinaryReader(File.OpenRead(BladedResultFile)))
                {
                    double timestep = 0;
                    int timeStepNumber = 0;

                    int timeSeries = HeaderFile.LoadPositions;
                    // Two records per beam, so LoadPositions 10 gives beams 1 to 5 in each time
                    // step.
                    int loadpoints = timeSeries/2;

                    var beamResults = new List<StructureWithResults.StructureWithResultsResultsTimeStepsBeam>();

                    while (binaryReader.BaseStream.Position < binaryReader.BaseStream.Length)
                    {
                        for (int j = 1; j <= loadpoints; j++)
                        {
                            beamResults.Add(new StructureWithResults.StructureWithResultsResultsTimeStepsBeam
                            {
                                BeamNumber = j,
                                StartResult = GetResultsFromBinaryReader(binaryReader),
                                EndResult = GetResultsFromBinaryReader(binaryReader)
                            });

                        }

                        timesteps.Add(new StructureWithResults.StructureWithResultsResultsTimeSteps()
                        {
                            Beam = beamResults.ToArray(),
                            TimeStepNumber = timeStepNumber,
                            Time = timestep
                        });

                        // ToArray has already copied the beams into the time step, so the list can
                        // be cleared and reused for the next step.
                        beamResults.Clear();                        

                        timeStepNumber++;
                        // Unlike ConvertLoads, this time is not rounded; it is the plain running
                        // sum of TimeInterval.
                        timestep += HeaderFile.TimeInterval;
                        // Prints one dot per time step as progress.
                        Console.Write(@".");
                    }
                }

                return new StructureWithResults.StructureWithResultsResults
                {
                    TimeSteps = timesteps.ToArray()
                };
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                Console.WriteLine(ex);
                return null;
            }
        }

        /// <summary>
        /// Linear search returning the first node with a matching NodeNumber. When none matches or
        /// enumeration throws, returns a new node at 0, 0, 0 with NodeNumber left at its default.
        /// </summary>
        public StructureWithResults.StructureWithResultsNode FindNodeCoordinates(int nodeNumber, IEnumerable<StructureWithResults.StructureWithResultsNode> nodes)
        {
            try
            {
                foreach (var node in nodes)
                {
                    if (node.NodeNumber == nodeNumber)
                        return node;
                }
            }
            catch (Exception)
            {
            }

            return new StructureWithResults.StructureWithResultsNode
            {
                X = 0,
                Y = 0,
                Z = 0
            };
        }

        /// <summary>
        /// Reads one eight-value record: the first three values become Mx, My and Mz, and the fifth
        /// to seventh become Fx, Fy and Fz. The fourth and eighth are read only to move the stream
        /// on.
        /// </summary>
        public StructureWithResults.ResultType GetResultsFromBinaryReader(BinaryReader binaryReader)
        {
            try
            {

                Vector3D moments = new Vector3D(ReadVariable(binaryReader), ReadVariable(binaryReader), ReadVariable(binaryReader));
                var temp = ReadVariable(binaryReader);
                Vector3D forces = new Vector3D(ReadVariable(binaryReader), ReadVariable(binaryReader), ReadVariable(binaryReader));
                var temp2 = ReadVariable(binaryReader);

                return new StructureWithResults.ResultType
                {
                    Fx = forces.X,
                    Fy = forces.Y,
                    Fz = forces.Z,
                    Mx = moments.X,
                    My = moments.Y,
                    Mz = moments.Z
                };
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                Console.WriteLine(ex);
                // Rethrowing lets GetLoadDataResultsTimeStepFromBladedLoadFile log again and
                // return null instead of storing a partial record.
                throw;
            }
        }

        public bool CheckIfProjectFileContainsCorrectAmountOfBeams(String bladedProjectFile, HeaderFile headerFile) 
        {
            // A header that could not be read leaves HeaderFile null; such a file does not match.
            if (headerFile == null) return false;
            // ELSTNS entries are read as pairs of doubles; the project matches when it has one
            // entry per beam.
            var elstns = ReadInputFile.GetListOfDoubleTuples(bladedProjectFile, "ELSTNS", 2);
            // Integer division: LoadPositions 10 expects 5 entries, and 11 also expects 5.
            return elstns.Count == (headerFile.LoadPositions / 2);
        }

        /// <summary>
        /// The expected length is LoadPositions × NumOfVariables × TimeSeries × Recl bytes. For
        /// example, 10 × 8 × 1000 × 4 = 320000.
        /// </summary>
        public bool CheckIfResultFileHasCorrectLength()
        {
            // Reads HeaderFile directly, so a null header throws here; the overload below returns
            // false instead.
            using (var binaryReader = new BinaryReader(File.OpenRead(BladedResultFile)))
                return binaryReader.BaseStream.Length == (HeaderFile.LoadPositions * HeaderFile.NumOfVariables * HeaderFile.TimeSeries * HeaderFile.Recl);
        }

        /// <summary>
        /// Applies the same length rule to a given header and result path.
        /// </summary>
        public bool CheckIfResultFileHasCorrectLength(HeaderFile headerFile, String bladedResultFile)
        {
            if (headerFile == null) return false;
            using (var binaryReader = new BinaryReader(File.OpenRead(bladedResultFile)))
                return binaryReader.BaseStream.Length == (headerFile.LoadPositions * headerFile.NumOfVariables * headerFile.TimeSeries * headerFile.Recl);
        }
    }
}
