/*
 * Converts a Sesam FEM model into Bladed project text, which is either returned as lines or
 * written to a file. Each conversion clears the static state, loads the top-level superelement
 * and, if a WAJAC.INP sits beside the FEM file, starts five readers on it. Each reader reports
 * through an event handler that stores its result in a static field, and a busy-wait loop blocks
 * until all five have reported. GenerateBladedTextFromModel then receives the model and that data,
 * and its output is collected by polling _allLines. All state lives in static fields shared by
 * every call.
 */
using BladedProjectFile;
using GALDALOR.Sesam.Commons.ElementModel;
using GALDALOR.Sesam.Commons.IO;
using GALDALOR.Sesam.Commons.IO.NET;
using StructureWithResults;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using WajacInpReader;

namespace FEMToBladed
{
    /// <summary>
    /// This is the class to do the converting.
    /// </summary>
    public static class ConvertAll
    {
        #region "Global variables section"
        /// <summary>
        /// The handler sets this flag whatever list it receives, so a null list from the reader
        /// still ends the wait in GetEnvironmentData.
        /// </summary>
        private static bool _mgrwReturned;
        /// <summary>
        /// Seven-value tuples from GetMGRW; this class passes them on unchanged to
        /// GenerateBladedTextFromModel.
        /// </summary>
        private static List<Tuple<double, double, double, double, double, int, double>> _mgrw;
        private static bool _memgrwReturned;
        private static List<Tuple<int, int, int, int, int, int>> _memgrw;
        /// <summary>
        /// Nullable so that null means the value is not yet reported; the wait loop in
        /// GetEnvironmentData tests HasValue.
        /// </summary>
        private static double? _depth;
        private static double? _rho;
        private static double? _mudline;
        /// <summary>
        /// Null means the generator has not finished; ConvertToBladed polls this field for the
        /// result.
        /// </summary>
        private static List<String> _allLines;
        #endregion

        #region Private events receivers
        /// <summary>
        /// The two overloads differ only by tuple type; at each subscription, the event's delegate
        /// type decides which one is bound.
        /// </summary>
        private static void MgrwOnNotifyCompleteEvent(List<Tuple<double, double, double, double, double, int, double>> mgrw)
        {
            _mgrwReturned = true;
            _mgrw = mgrw;
        }
        private static void MgrwOnNotifyCompleteEvent(List<Tuple<int, int, int, int, int, int>> memgrw)
        {
            _memgrwReturned = true;
            _memgrw = memgrw;
        }

        private static void DepthOnNotifyCompleteEvent(double depth)
        {
            _depth = depth;
        }

        private static void RHOOnNotifyCompleteEvent(double rho)
        {
            _rho = rho;
        }

        private static void MudlineOnNotifyCompleteEvent(double mudline)
        {
            _mudline = mudline;
        }

        /// <summary>
        /// Handles the NotifyCompleteEvent event of the GenerateBladedTextFromModel.
        /// </summary>
        /// <param name="allLines">All lines.</param>
        private static void GenerateBladedTextFromModelOnNotifyCompleteEvent(List<string> allLines)
        {
            _allLines = allLines;
        }
        #endregion Private events receivers

        /// <summary>
        /// Resets the conversion state.
        /// </summary>
        public static void SetUp()
        {
            // Runs at the start of each conversion, so lists from an earlier WAJAC.INP don't carry
            // over into a model that has none.
            _depth = null;
            _mudline = null;
            _memgrwReturned = false;
            _mgrwReturned = false;
            _mgrw = null;
            _memgrw = null;
            _allLines = null;
        }

        /// <summary>
        /// Converts from FEM to bladed project file.
        /// </summary>
        /// <param name="femFile">The fem file.</param>
        /// <param name="bladedFile">The bladed file.</param>
        public static void ConvertFromFemToBladed(string femFile, string bladedFile)
        {
            
            SetUp();
            SuperElementProvider provider = new SuperElementProvider(femFile);
            var fileWithModelData = SuperElementModel.Load(provider);
            SuperElement model = fileWithModelData.TopLevelSuperElement;
            var environment = new StructureWithResults.StructureWithResults();
            // For example, models/jacket.FEM is paired with models/WAJAC.INP; without that file,
            // the environment stays a default StructureWithResults.
            if (File.Exists(GetWajacInpFile(femFile)))
            {
                environment = GetEnvironmentData(GetWajacInpFile(femFile));    
            }
            
            // The old output is removed first, so an empty or failed conversion, which writes
            // nothing, leaves no stale project file.
            File.Delete(bladedFile);
            // _mgrw and _memgrw were filled as a side effect of GetEnvironmentData, or are still
            // null from SetUp.
            ConvertToBladedProjectFile(model, environment, bladedFile, _mgrw, _memgrw);
        }

        /// <summary>
        /// Converts from FEM to bladed.
        /// </summary>
        /// <param name="femFile">The fem file.</param>
        /// <returns>The bladed lines.</returns>
        public static List<string> ConvertFromFemToBladed(string femFile)
        {
            SetUp();
            SuperElementProvider provider = new SuperElementProvider(femFile);
            var fileWithModelData = SuperElementModel.Load(provider);
            SuperElement model = fileWithModelData.TopLevelSuperElement;
            var environment = new StructureWithResults.StructureWithResults();
            if (File.Exists(GetWajacInpFile(femFile)))
            {
                environment = GetEnvironmentData(GetWajacInpFile(femFile));
            }
            // _mgrw and _memgrw are passed even when no WAJAC.INP exists; SetUp has cleared them,
            // so in that case they are null.
            var lines = ConvertToBladed(model, environment, _mgrw, _memgrw);
            return lines;
        }

        /// <summary>
        /// Gets the wajac.
        /// </summary>
        /// <param name="femFile">The fem file.</param>
        /// <returns>The path of the WAJAC.INP file beside the fem file.</returns>
        private static string GetWajacInpFile(string femFile)
        {
            var dir = Path.GetDirectoryName(femFile);
            // A null directory gives an empty path, and File.Exists reports false for it, so the
            // environment read is skipped.
            return dir != null ? Path.Combine(dir, "WAJAC.INP") : string.Empty;
        }

        private static StructureWithResults.StructureWithResults GetEnvironmentData(string wajacInpFile)
        {
            //Read INP File
            _memgrwReturned = false;
            // Each handler is attached before Start, so a reader that reports during Start is
            // still caught.
            var memgrw = new GetMEMGRW();
            memgrw.NotifyCompleteEvent += MgrwOnNotifyCompleteEvent;

            memgrw.Start(wajacInpFile);

            _mgrwReturned = false;
            var mgrw = new GetMGRW();
            mgrw.NotifyCompleteEvent += MgrwOnNotifyCompleteEvent;

            mgrw.Start(wajacInpFile);

            _depth = null;
            var depth = new GetDepth();
            depth.NotifyCompleteEvent += DepthOnNotifyCompleteEvent;

            depth.Start(wajacInpFile);

            _rho = null;
            var rho = new GetRHO();
            rho.NotifyCompleteEvent += RHOOnNotifyCompleteEvent;

            rho.Start(wajacInpFile);

            _mudline = null;
            var mudline = new GetMudline();
            mudline.NotifyCompleteEvent += MudlineOnNotifyCompleteEvent;

            mudline.Start(wajacInpFile);

            // All five readers must report before any value is used; SpinWait(10) spins briefly on
            // the thread without yielding to a sleep.
            while (!_rho.HasValue || !_mudline.HasValue || !_depth.HasValue || !_mgrwReturned || !_memgrwReturned)
            {
                Thread.SpinWait(10);
            }
            // Each .Value here is read only after the loop has seen HasValue, and the two tuple
            // lists stay in the static fields rather than in this object.
            var environment = new StructureWithResults.StructureWithResults() { Environment = new StructureWithResultsEnvironment() { WaterDepth = _depth.Value, MudlinieZPositon = _mudline.Value, RHO = _rho.Value } };
            //End Read INP File
            return environment;
        }


        /// <summary>
        /// Converts to bladed project file.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="environment">The environment data.</param>
        /// <param name="bladedFile">The bladed file.</param>
        /// <param name="mgrw">The mgrw.</param>
        /// <param name="memgrw">The memgrw.</param>
        public static void ConvertToBladedProjectFile(SuperElement model, StructureWithResults.StructureWithResults environment, string bladedFile, List<Tuple<double, double, double, double, double, int, double>> mgrw, List<Tuple<int, int, int, int, int, int>> memgrw)
        {
            try
            {
                var bladedLines = ConvertToBladed(model, environment, mgrw, memgrw);

                // An empty list is also what ConvertToBladed returns after an exception, so both
                // cases end here without writing.
                if (bladedLines.Count == 0)
                {
                    Console.WriteLine("Error in reading the model.");
                    return;
                }

                Writer.ToFile(bladedFile, bladedLines);
            }
            catch (Exception e)
            {
                // Exceptions are written to the console and not rethrown, so the caller learns of
                // failure only by the missing file.
                Console.WriteLine("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
            }
        }

        /// <summary>
        /// Converts to bladed.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="environment">The environment data.</param>
        /// <param name="mgrw">The mgrw.</param>
        /// <param name="memgrw">The memgrw.</param>
        /// <returns>The bladed lines.</returns>
        public static List<string> ConvertToBladed(SuperElement model, StructureWithResults.StructureWithResults environment, List<Tuple<double, double, double, double, double, int, double>> mgrw, List<Tuple<int, int, int, int, int, int>> memgrw)
        {
            try
            {         
                var x = new GenerateBladedTextFromModel();
                x.NotifyCompleteEvent += GenerateBladedTextFromModelOnNotifyCompleteEvent;
                // Cleared before Start so that a result left from an earlier conversion can't end
                // the wait at once.
                _allLines = null;
                x.Start(model, environment, mgrw, memgrw);
                // Polls once a second and prints a colon each time as progress, whether the
                // generator finishes inside Start or later.
                while (_allLines == null)
                {
                    Thread.Sleep(1000);
                    Console.Write(@":");
                }
                return _allLines;
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                // An empty list marks failure; ConvertToBladedProjectFile checks Count == 0 for
                // it.
                return new List<string>();
            }
        }
    }
}
