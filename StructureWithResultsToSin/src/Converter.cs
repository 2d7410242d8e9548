/*
 * Converts a structure model with optional time-step results into a SIF/SIN file through
 * SifToolWrapper. The file-path overload checks that the input exists, deserializes it and hands
 * the model to the model overload. The model overload opens the output and writes identity and
 * hierarchy records, nodes, beam records, RDPOINTS and RDIELCOR, then result references and forces
 * when results exist, and finally saves the pointer table and closes. Both overloads catch any
 * exception, log and print it, and return false. True means only that no exception was thrown,
 * because the bool results of the individual Add calls are not checked.
 */
using System;
using System.Reflection;
using log4net;
using Logger;
using StructureWithResults;

namespace StructureWithResultsToSin
{
    public static class Converter
    {
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public static bool Convert(string inputXml, string outputSin)
        {
            try
            {
                if (!System.IO.File.Exists(inputXml))
                {
                    // Throwing here routes a missing input through the catch below, so the caller
                    // gets false and a logged message instead of a deserializer error.
                    throw new System.IO.FileNotFoundException("Xml file " + inputXml + " not found");
                }
                var model = Serializer.Deserialize(inputXml);
                return Convert(model, outputSin);
            }
            catch (Exception exception)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), exception);
                Console.WriteLine(exception);
                return false;
            }
        }

        public static bool Convert(StructureWithResults.StructureWithResults model, string outputSin)
        {
            try
            {
                // Constructing the wrapper initializes the tool; if an exception skips
                // CloseSifFile, only the wrapper's finalizer closes the tool database.
                var siftool = new SifToolWrapper();

                siftool.OpenNewSifFile(outputSin);

                siftool.AddIdentCard();

                siftool.AddHierarchCard();

                LogToLoggerAndConsole("SifTool -> Nodes");

                foreach (StructureWithResultsNode node in model.Node)
                {
                    siftool.AddNodeToSifFile(node);
                }

                LogToLoggerAndConsole("SifTool -> Beams");

                // Each record kind gets its own pass over model.Beam. The per-beam element records
                // therefore all come before every GBEAMG, then every GUNIVEC, then every MISOSEL
                // record.
                foreach (var beam in model.Beam)
                {
                    siftool.AddNewBeam(beam);
                }

                LogToLoggerAndConsole("SifTool -> Fake Gbeamg");
                foreach (var beam in model.Beam)
                {
                    siftool.AddGbeamg(beam);
                }

                LogToLoggerAndConsole("SifTool -> Fake Gunivec");
                foreach (var beam in model.Beam)
                {
                    siftool.AddGunivec(beam);
                }

                foreach (var beam in model.Beam)
                {
                    siftool.AddMaterial(beam);
                }

                LogToLoggerAndConsole("SifTool -> PointsHeader");
                // The header count is Beam.Length because the loop below writes exactly one
                // RDPOINTS record per beam.
                siftool.AddRdPointsHeader(model.Beam.Length);

                LogToLoggerAndConsole("SifTool -> RdPoints");
                foreach (var beam in model.Beam)
                {
                    siftool.AddRdPoints(beam, model.Node);
                }

                LogToLoggerAndConsole("SifTool -> Fake Rdielcor");
                siftool.AddFakeRdielcor();
                
                LogToLoggerAndConsole("SifTool -> Starting with timesteps");
                if (model.Results != null)
                {
                    foreach (var timeStep in model.Results.TimeSteps)
                    {
                        // AddRdResRef and AddRvForces both add 1 to the time-step number, so step
                        // 0 becomes result case 1 in both record kinds.
                        siftool.AddRdResRef(timeStep.TimeStepNumber, timeStep.Time, 0, 0, 0);
                    }

                    siftool.AddFakeRdForces();

                    // The RVFORCES pointer table is sized time steps by beams; the nested loop
                    // then writes one RVFORCES record per beam result per step.
                    siftool.AddTheMagicMinusFourRvforceCard(model.Results.TimeSteps.Length, model.Beam.Length);

                    foreach (var timeStep in model.Results.TimeSteps)
                    {
                        foreach (var beamResults in timeStep.Beam)
                        {
                            siftool.AddRvForces(timeStep.TimeStepNumber, beamResults);
                        }
                    }
                }
                
                // The pointer table is saved while the file is still open; CloseSifFile has to
                // come last.
                siftool.SavePointerTable();

                siftool.CloseSifFile();
                
                return true;
            }
            catch (Exception exception)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), exception);
                Console.WriteLine(exception);
                return false;
            }
        }

        public static void LogToLoggerAndConsole(string logText)
        {
            Log.DebugFormat("Converter at: {0}", logText);
            Console.WriteLine("Converter at: "+ logText);
        }

    }
}
