/*
 * Converts a finite-element super element, with optional environment data and marine-growth
 * tables, into a list of text lines made of named cards grouped in MSTART…MEND blocks.
 * PasreSuperElement starts fifteen extractor objects on the same super element. Each one reports a
 * list through a completion event, and its handler stores that list in a field. The method then
 * writes cards in a fixed order, spin-waiting on each field until it is non-null before reading
 * it. Several constant and fallback cards write one row per _tdiam entry, so _tdiam is read before
 * them. Start runs the whole conversion on a new thread and passes the finished lines to
 * NotifyCompleteEvent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GALDALOR.Sesam.Commons.ElementModel;
using StructureWithResults;
using WajacInpReader;

namespace BladedProjectFile
{
    public class GenerateBladedTextFromModel
    {
        /// <summary>
        /// Each list field stays null until its extractor's completion handler assigns it; the spin
        /// loops in PasreSuperElement and AddFoundations treat non-null as ready. Nothing resets
        /// them to null, so the values stay on the instance after a run.
        /// </summary>
        private List<string> _tclocal;
        private List<string> _elstns;
        private List<string> _wallthick;
        private List<string> _tdiam;
        private List<string> _cdtowst;
        private List<string> _cmtowst;
        private List<string> _tzornt;
        private List<string> _nomats;
        private List<string> _material; 
        private List<string> _boundaries;
        private List<string> _founddofs;
        /// <summary>
        /// One inner list per spring: item 0 goes on the FOUNDSTIFF or FOUNDnnSTIFF header line,
        /// and every later item becomes its own row.
        /// </summary>
        private List<List<string>> _springs;
        private List<string> _flooded;
        private List<string> _stpm;
        private List<string> _mtpm;

        /// <summary>
        /// The argument is the complete list of output lines from PasreSuperElement, or an empty
        /// list if the conversion threw.
        /// </summary>
        public delegate void NotifyComplete(List<string> elstnsList);
        public event NotifyComplete NotifyCompleteEvent;


        public void Start(SuperElement superElement, StructureWithResults.StructureWithResults environmentData, List<Tuple<double, double, double, double, double, int, double>> mgrw, List<Tuple<int, int, int, int, int, int>> memgrw)
        {
            // A thread created this way is a foreground thread by default, so it keeps the process
            // alive until the conversion finishes; Start itself returns at once.
            var thread = new System.Threading.Thread(() => ThreadStarter(superElement, environmentData, mgrw, memgrw));
            thread.Start();
        }
        
        private void ThreadStarter(SuperElement superElement, StructureWithResults.StructureWithResults environmentData, List<Tuple<double, double, double, double, double, int, double>> mgrw, List<Tuple<int, int, int, int, int, int>> memgrw)
        {
            var result = PasreSuperElement(superElement, environmentData,mgrw,memgrw);

            // Subscribers run on the worker thread, not on the thread that called Start.
            if (NotifyCompleteEvent != null)
                NotifyCompleteEvent(result);
        }

        /// <summary>
        /// Can also be called directly for a synchronous result. The extractors are started first
        /// and read later through the spin loops, so their work may overlap the writing of the
        /// fixed header lines.
        /// </summary>
        public List<string> PasreSuperElement(SuperElement superElement, StructureWithResults.StructureWithResults environmentData,List<Tuple<double, double, double, double, double, int, double>> mgrw, List<Tuple<int, int, int, int, int, int>> memgrw)
        {
            try
            {
                var result = new List<string>();

                var core_TCLOCAL_ = new GetTCLOCAL();
                core_TCLOCAL_.NotifyCompleteEvent += GetTCLOCALOnNotifyCompleteEvent;
                core_TCLOCAL_.Start(superElement);

                var core_getelstn_ = new GetELSTNS();
                core_getelstn_.NotifyCompleteEvent += GetELSTNOnNotifyCompleteEvent;
                core_getelstn_.Start(superElement);

                var core_getEWALLTHICK_ = new GetWALLTHICK();
                core_getEWALLTHICK_.NotifyCompleteEvent += GetWALLTHICKOnNotifyCompleteEvent;
                core_getEWALLTHICK_.Start(superElement);

                var core_getETDIAM_ = new GetTDIAM();
                core_getETDIAM_.NotifyCompleteEvent += GetTDIAMOnNotifyCompleteEvent;
                core_getETDIAM_.Start(superElement);

                var core_GetCDTOWST_ = new GetCDTOWST();
                core_GetCDTOWST_.NotifyCompleteEvent += GetCDTOWSTOnNotifyCompleteEvent;
                core_GetCDTOWST_.Start(superElement);

                var core_GetCMTOWST_ = new GetCMTOWST();
                core_GetCMTOWST_.NotifyCompleteEvent += GetCMTOWSTOnNotifyCompleteEvent;
                core_GetCMTOWST_.Start(superElement);

                var core_GetTZORNT_ = new GetTZORNT();
                core_GetTZORNT_.NotifyCompleteEvent += GetTZORNTOnNotifyCompleteEvent;
                core_GetTZORNT_.Start(superElement);

                var core_NOMATS_ = new GetNOMATS();
                core_NOMATS_.NotifyCompleteEvent += GetNOMATSOnNotifyCompleteEvent;
                core_NOMATS_.Start(superElement);

                var core_GetMATERIAL_ = new GetMATERIAL();
                core_GetMATERIAL_.NotifyCompleteEvent += GetMATERIALOnNotifyCompleteEvent;
                core_GetMATERIAL_.Start(superElement);

                var core_boundaries_ = new GetFOUNDS();
                core_boundaries_.NotifyCompleteEvent += GetFOUNDSOnNotifyCompleteEvent;
                core_boundaries_.Start(superElement);
 
                var core_founddofs_ = new GetFOUNDDOFS();
                core_founddofs_.NotifyCompleteEvent += GetFOUNDDOFSOnNotifyCompleteEvent;
                core_founddofs_.Start(superElement);

                var core_founstiffs_ = new GetFOUNDSTIFF();
                core_founstiffs_.NotifyCompleteEvent += GetFOUNDSTIFFSOnNotifyCompleteEvent;
                core_founstiffs_.Start(superElement);

                var core_flooded_ = new GetFLOODED();
                core_flooded_.NotifyCompleteEvent += GetFloodedOnNotifyCompleteEvent;
                core_flooded_.Start(superElement);

                var core_STPM_ = new GetSTPM();
                core_STPM_.NotifyCompleteEvent += GetSTPMOnNotifyCompleteEvent;
                core_STPM_.Start(superElement);

                var core_MTPM_ = new GetMTPM();
                core_MTPM_.NotifyCompleteEvent += GetMTPMOnNotifyCompleteEvent;
                core_MTPM_.Start(superElement);

                // Fixed header and CONSTANTS block. PROJNAME, DATE, ENGINEER and PASSWORD are left
                // blank, and the NOTES value spans two lines, with its closing quote on the
                // second.
                result.Add("VERSION\t4.7.0.0");
                result.Add("MULTIBODY\t 1");
                result.Add("CALCULATION\t14");
                result.Add("OPTIONS\t145335");
                result.Add("PROJNAME\t");
                result.Add("DATE\t");
                result.Add("ENGINEER\t");
                result.Add("NOTES\t\"Converted from");
                result.Add("SESAM FEM FILE\"");
                result.Add("PASSWORD\t");
                result.Add("MSTART CONSTANTS");
                result.Add("RHO\t 1.225");
                result.Add("RHOW\t 1025");
                result.Add("VISCOS\t .0000182");
                result.Add("GRAVITY\t 9.81");
                result.Add("MEND");
                result.Add(string.Empty);

                    // The optional FOUNDATION block must come before TGEOM, so the spring lists
                    // are awaited first; it is written only when at least one spring list exists.
                    while (_springs == null){System.Threading.Thread.SpinWait(10);}
                    if (_springs.Count > 0)
                    {
                        AddFoundations(result);
                    }

                result.Add("MSTART TGEOM");
                result.Add(string.Format(CultureInfo.InvariantCulture, "TMODEL\t{0}", 3));

                while (_elstns == null) { System.Threading.Thread.SpinWait(10); }
                // NTE is the number of ELSTNS entries, and NTS is the number of TCLOCAL entries.
                result.Add(string.Format(CultureInfo.InvariantCulture, "NTE\t{0}", _elstns.Count));

                while (_tclocal == null) { System.Threading.Thread.SpinWait(10); }
                result.Add(string.Format(CultureInfo.InvariantCulture, "NTS\t{0}", _tclocal.Count));
                // NACS is the 1-based position of the TCLOCAL entry with the largest third field
                // (see GetNodeWithHighestZ).
                result.Add(string.Format(CultureInfo.InvariantCulture, "NACS\t{0}", GetNodeWithHighestZ(_tclocal)));

                while (_tdiam == null) { System.Threading.Thread.SpinWait(10); }
                // From here on, _tdiam.Count sets the row count of the cards written as constants
                // or fallbacks.
                AddNewCardToList(result, "TDIAM", _tdiam);

                // Zero growth is written when either growth table is null or empty: one "0 0" row
                // on the card line plus _tdiam.Count − 1 more rows. For example, 3 TDIAM entries
                // give TOWMGT with three "0 0" rows.
                if (mgrw == null || memgrw == null || mgrw.Count <= 0 || memgrw.Count <= 0)
                {
                    result.Add(string.Format("TOWMGT\t{0}", "0 0"));
                    for (int i = 1; i < _tdiam.Count; i++)
                    {
                        result.Add("0 0");
                    }
                }
                else
                {
                    // Growth rows come one per pipe-section beam. Their heights are taken relative
                    // to the mudline, which is 0 without environment data, as for SEABEDHEIGHT.
                    var towmgt = GetMarineGrowth(superElement, environmentData != null && environmentData.Environment != null ? environmentData.Environment.MudlinieZPositon : 0, mgrw, memgrw);
                    // If GetMarineGrowth fails it returns an empty list, and AddNewCardToList then
                    // writes no TOWMGT card at all.
                    AddNewCardToList(result, "TOWMGT", towmgt);
                }
                    
                result.Add(string.Format(CultureInfo.InvariantCulture, "TDRAGC\t{0}", 0));
                result.Add(string.Format(CultureInfo.InvariantCulture, "OFFSHORE\t{0}", 1));

                if (environmentData != null && environmentData.Environment != null)
                {
                    result.Add(string.Format(CultureInfo.InvariantCulture, "SEADEPTH\t{0}", environmentData.Environment.WaterDepth));
                    Console.WriteLine("SEADEPTH\t{0}", environmentData.Environment.WaterDepth);
                }
               else
                {
                   result.Add(string.Format("SEADEPTH\t{0}", 0));
                }

                if (environmentData != null && environmentData.Environment != null)
                {
                    // SEABEDHEIGHT is −mudline Z − water depth. For example, mudline Z −25 and
                    // depth 30 give 25 − 30 = −5; mudline Z −30 and depth 30 give 0.
                    result.Add(string.Format(CultureInfo.InvariantCulture, "SEABEDHEIGHT\t{0}", (-environmentData.Environment.MudlinieZPositon) - environmentData.Environment.WaterDepth));
                    Console.WriteLine("SEABEDHEIGHT\t{0}", (-environmentData.Environment.MudlinieZPositon) - environmentData.Environment.WaterDepth);
                }
                else
                {
                    result.Add(string.Format("SEABEDHEIGHT\t{0}", 0));
                }
                
                result.Add(string.Format(CultureInfo.InvariantCulture, "CDVECT\t{0}", 1));
                result.Add(string.Format(CultureInfo.InvariantCulture, "CMVECT\t{0}", 1));
                result.Add(string.Format(CultureInfo.InvariantCulture, "CDTOW\t{0}", 0.7));
                result.Add(string.Format(CultureInfo.InvariantCulture, "CMTOW\t{0}", 2));
                
                while (_cdtowst == null) { System.Threading.Thread.SpinWait(10); }

                Console.WriteLine("_cdtowst.Count {0} == {1} _tdiam.Count",_cdtowst.Count, _tdiam.Count);
                // Per-entry CDTOWST values are used only when there are exactly as many as TDIAM
                // entries; otherwise the card becomes one "0 0" row per TDIAM entry.
                if (_cdtowst.Count == _tdiam.Count)
                {
                    AddNewCardToList(result, "CDTOWST", _cdtowst);
                }
                else
                {
                    Console.WriteLine("546237562348756723495678926578236578942365789326582934654375784236784732857432890578932405783240");
                    result.Add(string.Format("CDTOWST\t{0}", "0 0"));
                    for (int i = 1; i < _tdiam.Count; i++)
                    {
                        result.Add("0 0");
                    }
                }

                while (_cmtowst == null) { System.Threading.Thread.SpinWait(10); }
                // Same count check as for CDTOWST, with the same all-zero fallback.
                if (_cmtowst.Count == _tdiam.Count)
                {
                    AddNewCardToList(result, "CMTOWST", _cmtowst);
                }
                else
                {
                    result.Add(string.Format(CultureInfo.InvariantCulture, "CMTOWST\t{0}", "0 0"));
                    for (int i = 1; i < _tdiam.Count; i++)
                    {
                        result.Add("0 0");
                    }
                }

                result.Add(string.Format(CultureInfo.InvariantCulture, "TFRAMOFF\t{0}", 0));
                
                // _elstns and _tclocal were already awaited for NTE and NTS, so no wait is
                // repeated before these two cards.
                AddNewCardToList(result, "ELSTNS", _elstns);
                AddNewCardToList(result, "TCLOCAL", _tclocal);

                while (_tzornt == null) { System.Threading.Thread.SpinWait(10); }
                AddNewCardToList(result, "TZORNT", _tzornt);

                while (_boundaries == null) { System.Threading.Thread.SpinWait(10); }

                // With boundaries, FOUNDS is one line with a space before each entry, e.g. "FOUNDS
                // 3 7". Without any, a single foundation numbered 1 is written.
                if (_boundaries.Count > 0)
                {
                    result.Add(string.Format(CultureInfo.InvariantCulture, "NFS\t{0}", _boundaries.Count));
                    string foundCard = "FOUNDS";
                    foreach (var bound in _boundaries)
                        foundCard += " " + bound;
                    result.Add(foundCard);
                }
                else
                {
                    result.Add(string.Format(CultureInfo.InvariantCulture, "NFS\t{0}", 1));
                    result.Add(string.Format(CultureInfo.InvariantCulture, "FOUNDS\t{0}",1));
                }
                result.Add(string.Format("AXISYM\t{0}", -1));
                result.Add("MEND");

                result.Add(string.Empty);
                result.Add("MSTART TMASS");
                // TOWM writes the same constant pair once per TDIAM entry, on the card line plus
                // _tdiam.Count − 1 following rows.
                result.Add(string.Format(CultureInfo.InvariantCulture, "TOWM\t{0}", "4711 4711"));
                for (int i = 1; i < _tdiam.Count; i++)
                {
                    result.Add("4711 4711");
                }

                while (_flooded == null) { System.Threading.Thread.SpinWait(10); }
                Console.WriteLine("_flooded.Count = {0} == {1} _tdiam.Count",_flooded.Count,_tdiam.Count);
                // FLOODED uses the same count check against _tdiam as CDTOWST, with zero rows as
                // the fallback.
                if (_flooded.Count == _tdiam.Count)
                {
                    AddNewCardToList(result, "FLOODED", _flooded);
                }
                else
                {
                    result.Add(string.Format("FLOODED\t{0}", "0 0"));
                    for (int i = 1; i < _tdiam.Count; i++)
                    {
                        result.Add("0 0");
                    }
                }

                while (_wallthick == null) { System.Threading.Thread.SpinWait(10); }
                AddNewCardToList(result, "WALLTHICK", _wallthick);

                string materialLine = string.Empty;
                materialLine += "MATERIAL\t";

                while (_material == null) { System.Threading.Thread.SpinWait(10); }
                // Gives one line made of "MATERIAL\t" followed by every entry, each with a
                // trailing space; for example, "1" and "2" give "MATERIAL\t1 2 ".
                AddToResultFromListInOneLineSpaceSeparated(_material, materialLine, result);

                while (_nomats == null) { System.Threading.Thread.SpinWait(10); }
                // NOMATS gives the entry count, and then each entry follows as its own line
                // without changes.
                result.Add(string.Format("NOMATS\t{0}", _nomats.Count));
                result.AddRange(_nomats);

                // Without environment data the density is fixed at 1025; otherwise GetTOWMGD
                // derives it from the environment RHO and the growth table.
                if (environmentData == null || environmentData.Environment == null)
                {
                    result.Add(string.Format("TOWMGD\t{0}", 1025.0));
                }
                else
                {
                    result.Add(string.Format(CultureInfo.InvariantCulture, "TOWMGD\t{0}", GetTOWMGD(environmentData.Environment.RHO,mgrw)));
                }



                // TOWPMI, TOWOFY and TOWOFZ are constant rows, one per TDIAM entry, written like
                // TOWM.
                result.Add(string.Format("TOWPMI\t{0}", "123649 123649"));
                for (int i = 1; i < _tdiam.Count; i++)
                {
                    result.Add("123649 123649");
                }


                result.Add(string.Format("TOWOFY\t{0}", "0 0"));
                for (int i = 1; i < _tdiam.Count; i++)
                {
                    result.Add("0 0");
                }
                result.Add(string.Format("TOWOFZ\t{0}", "0 0"));
                for (int i = 1; i < _tdiam.Count; i++)
                {
                    result.Add("0 0");
                }

                result.Add(string.Format("FMASS\t{0}", 0));
                result.Add(string.Format("FOUNDI\t{0}", 0));

                while (_stpm == null) { System.Threading.Thread.SpinWait(10); }
                // NTPM is always written. STPM and MTPM follow only when it is at least 1, and
                // _mtpm is awaited only in that case.
                result.Add(string.Format("NTPM\t{0}", _stpm.Count));
                if (_stpm.Count >= 1)
                {
                    var stpmLine = string.Empty;
                    foreach (var stpm in _stpm)
                      stpmLine += " " + stpm;

                    // Each STPM entry gets a leading space, so "a" and "b" give "STPM\t a b".
                    result.Add(string.Format("STPM\t{0}", stpmLine));

                    while (_mtpm == null) { System.Threading.Thread.SpinWait(10); }
                    var mtpmLine = string.Empty;
                    foreach (var mtpm in _mtpm)
                        mtpmLine += mtpm + ",";
                    // MTPM entries are joined with commas and the final comma is trimmed, so "a"
                    // and "b" give "MTPM\ta,b " (with a trailing space from the format).
                    mtpmLine = mtpmLine.TrimEnd(',');
                    result.Add(string.Format(CultureInfo.InvariantCulture, "MTPM\t{0} ", mtpmLine));
                }

                result.Add(string.Format("DAMPER\t{0}", 0));
                result.Add(string.Format("MASS\t{0}", 0));
                result.Add(string.Format("FREQ\t{0}", 0));
                result.Add(string.Format("DAMP\t{0}", 0));
                result.Add(string.Format("STATION\t{0}", 0));
                result.Add(string.Format("UNIDIREC\t{0}", 0));
                result.Add(string.Format("ANGLE\t{0}", 0));
                result.Add("MEND");
                result.Add("");
                // Closing lines written after the last MEND.
                result.Add("0TGEOM"); result.Add("0TMASS"); result.Add("0CONSTANTS");

                return result;
            }
            catch (Exception ex)
            {
                // An exception at any step, including from an extractor's Start or from
                // AddFoundations, discards the partial result; the caller, and through
                // ThreadStarter the event, gets an empty list.
                Console.WriteLine("Exception in:{0} => {1}", System.Reflection.MethodBase.GetCurrentMethod(), ex);
                return new List<string>();
            }

        }

        /// <summary>
        /// Density is rho * (1 + mean of Item7). For example, rho 1025 with Item7 values 0.2 and
        /// 0.4 gives 1025 * 1.3 = 1332.5. A rho of zero or below is replaced by 1025 first. Without
        /// rows the density is rho.
        /// </summary>
        private static double GetTOWMGD(double rho,List<Tuple<double, double, double, double, double, int, double>> mgrw)
        {
            // A null growth table throws inside Select, and the catch then returns rho after its
            // 1025 substitution.
            try
            {
                if (rho <= 0)
                    rho = 1025;
                return rho * (1+mgrw.Select(x => x.Item7).Average()); 
            }
            catch
            {
                return rho;
            }

        }

        /// <summary>
        /// Gives one "Z1 Z2" row per beam whose section type is exactly PipeSection; subclasses are
        /// excluded by the GetType comparison. Growth is looked up by element number and by the
        /// first and last point heights measured from the mudline.
        /// </summary>
        private static List<string> GetMarineGrowth(SuperElement superElement
                                                      , double mudlinieZPositon
                                                      , List<Tuple<double, double, double, double, double, int, double>> mgrw16
                                                      , List<Tuple<int, int, int, int, int, int>> memgrw16)
        {
            
            try
            {
                var retVal = new List<string>();
                var intepreter = new GetMarineGrowthFor(mgrw16, memgrw16);

                foreach (var beam in superElement.Beams.Where(x => x.Section.GetType() == typeof(PipeSection)))
                {
                    var nodalPosition = beam.GetPoints(superElement);

                    // For example, with mudline Z −30 and end points at Z −10 and 5, TwoNodedBeam
                    // gets heights 20 and 35.
                    var growth = intepreter.TwoNodedBeam(beam.ElementNumber, nodalPosition.First().Z - mudlinieZPositon, nodalPosition.Last().Z - mudlinieZPositon);
                    // Both values go through Helper.GetDoubleInBladedFormat and are then printed
                    // with five decimals in the invariant culture.
                    retVal.Add(String.Format(CultureInfo.InvariantCulture,"{0:0.00000} {1:0.00000}", Helper.GetDoubleInBladedFormat(growth.Item1), Helper.GetDoubleInBladedFormat(growth.Item2)));
                }                                      
                return retVal;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception in:{0} => {1}", System.Reflection.MethodBase.GetCurrentMethod(), ex);
                return new List<string>();
            }
        }

        /// <summary>
        /// Writes the FOUNDATION block. Spring names and FOUNDNODES are numbered from 1 up to the
        /// spring count, while NUMDEFINITIONS, NUMFOUNDNODES and the extra FOUNDnnMASS blocks use
        /// the boundary count.
        /// </summary>
        private void AddFoundations(List<string> result)
        {
            result.Add("MSTART FOUNDATION");
            result.Add("FOUNDTYPE 4");
            result.Add("ISSYMMETRIC\t-1");
            result.Add("INTERPTYPE 2");

            while (_boundaries == null) { System.Threading.Thread.SpinWait(10); }
            result.Add(string.Format(CultureInfo.InvariantCulture, "NUMDEFINITIONS {0}",  _boundaries.Count));

            while (_springs == null) { System.Threading.Thread.SpinWait(10); }

            for (int i = 1; i <= _springs.Count; i++)
            {
                // One generated name per spring, e.g. "SpringFromSesam1", "SpringFromSesam2".
                result.Add(string.Format(CultureInfo.InvariantCulture, "SpringFromSesam{0}", i));
            }
            result.Add(string.Format(CultureInfo.InvariantCulture, "NUMFOUNDNODES\t{0}", _boundaries.Count));
            string foundnodeCard = string.Empty;
            foundnodeCard += "FOUNDNODES ";
            for (int i = 1; i <= _springs.Count; i++)
            {
                // Gives "FOUNDNODES 1 2 3 " for three springs, with a trailing space.
                foundnodeCard += string.Format(CultureInfo.InvariantCulture, "{0} ", i);
            }
            result.Add(foundnodeCard);

            while (_founddofs == null) { System.Threading.Thread.SpinWait(10); }
            // First() throws on an empty DOF list, and that exception reaches PasreSuperElement's
            // catch, so the whole conversion returns an empty list.
            result.Add(string.Format(CultureInfo.InvariantCulture, "FOUNDDOF {0}",_founddofs.First()));
            if (_founddofs.Count >= 2)
            {
                for (int i = 1; i < _founddofs.Count; i++)
                {
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "FOUND{1:00}DOF {0}", _founddofs[i], i + 1));
                    // Later DOF entries carry a two-digit index starting at 02, e.g. the second
                    // entry gives "FOUND02DOF …".
                    result.Add(string.Format(CultureInfo.InvariantCulture, "FOUND{1:00}DOF {0}", _founddofs[i], i + 1));
                }
            }

            while (_springs == null) { System.Threading.Thread.SpinWait(10); }
            // With no spring lists, a 6×6 block of ones is written for FOUNDSTIFF, and another for
            // each boundary from the second on, named FOUND02STIFF, FOUND03STIFF and so on.
            if (_springs.Count == 0)
            {
                result.Add(string.Format("FOUNDSTIFF {0} {1} {2} {3} {4} {5}", 1, 1, 1, 1, 1, 1));
                result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 1, 1, 1, 1, 1, 1));
                result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 1, 1, 1, 1, 1, 1));
                result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 1, 1, 1, 1, 1, 1));
                result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 1, 1, 1, 1, 1, 1));
                result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 1, 1, 1, 1, 1, 1));

                if (_boundaries.Count >= 2)
                {
                    for (int i = 2; i <= _boundaries.Count; i++)
                    {
                        result.Add(string.Format("FOUND{6:00}STIFF {0} {1} {2} {3} {4} {5}", 1, 1, 1, 1, 1, 1, i));
                        result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 1, 1, 1, 1, 1, 1));
                        result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 1, 1, 1, 1, 1, 1));
                        result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 1, 1, 1, 1, 1, 1));
                        result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 1, 1, 1, 1, 1, 1));
                        result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 1, 1, 1, 1, 1, 1));
                    }
                }
            }
                else
                {
                    // Spring i (0-based) heads FOUNDSTIFF when i is 0, and FOUND{i+1:00}STIFF
                    // otherwise; its remaining items are copied as rows exactly as they are.
                    for (int i = 0; i < _springs.Count; i++)
                    {
                        var spring = _springs[i];
                        if (i == 0)
                            result.Add(string.Format(CultureInfo.InvariantCulture, "FOUNDSTIFF {0}", spring[0]));
                        else
                            result.Add(string.Format(CultureInfo.InvariantCulture, "FOUND{1:00}STIFF {0}", spring[0], i + 1));
                        for (int j = 1; j < spring.Count; j++)
                        {
                            result.Add(spring[j]);
                        }
                    }
                }

            // Mass blocks are always 6×6 zeros: FOUNDMASS first, then FOUND02MASS and so on up to
            // the boundary count.
            result.Add(string.Format("FOUNDMASS {0} {1} {2} {3} {4} {5}", 0, 0, 0, 0, 0, 0));
            result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 0, 0, 0, 0, 0, 0));
            result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 0, 0, 0, 0, 0, 0));
            result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 0, 0, 0, 0, 0, 0));
            result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 0, 0, 0, 0, 0, 0));
            result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 0, 0, 0, 0, 0, 0));

            if (_boundaries.Count >= 2)
            {
                for (int i = 2; i <= _boundaries.Count; i++)
                {
                    result.Add(string.Format("FOUND{6:00}MASS {0} {1} {2} {3} {4} {5}", 0, 0, 0, 0, 0, 0, i));
                    result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 0, 0, 0, 0, 0, 0));
                    result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 0, 0, 0, 0, 0, 0));
                    result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 0, 0, 0, 0, 0, 0));
                    result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 0, 0, 0, 0, 0, 0));
                    result.Add(string.Format("{0} {1} {2} {3} {4} {5}", 0, 0, 0, 0, 0, 0));
                }
            }

            result.Add("MEND");
            result.Add(string.Empty);
        }

        /// <summary>
        /// Returns the 1-based position of the entry whose third space-separated field is largest;
        /// on ties the first such entry wins. For example, "0 0 0", "0 0 10", "0 0 5" give 2. An
        /// empty sequence gives 1.
        /// </summary>
        private static int GetNodeWithHighestZ(IEnumerable<string> tclocal)
        {
            int nacelleNode = 1;
            try
            {
                double maxZ = double.MinValue;

                int i = 1;
                // An entry with fewer than three fields, or a field that does not parse, throws;
                // the catch logs it and returns the best position found before that entry.
                foreach (string deltaZ in tclocal.Select(point => point.Split(' ')[2]))
                {
                    if (Convert.ToDouble(deltaZ, CultureInfo.InvariantCulture) > maxZ)
                    {
                        maxZ = Convert.ToDouble(deltaZ, CultureInfo.InvariantCulture);
                        nacelleNode = i;
                    }
                    i++;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Nacelle Nodefinder has Exception: {0}", ex);
            }
            return nacelleNode;
        }

        /// <summary>
        /// materialLine is a local string copy, so the caller's variable is unchanged; only the
        /// single line added to result carries the items.
        /// </summary>
        private void AddToResultFromListInOneLineSpaceSeparated(List<string> listOfItems, string materialLine, ICollection<string> result)
        {
            try
            {
                Console.WriteLine("Writing to {0}", materialLine);
                foreach (var item in listOfItems)
                {
                    materialLine += item; materialLine += " ";
                }

                result.Add(materialLine);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception in:{0} => {1}", System.Reflection.MethodBase.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Writes the card name and the first entry on one tab-separated line, then each remaining
        /// entry on its own line. An empty list throws at list[0] before anything is added, so the
        /// card is left out entirely.
        /// </summary>
        private void AddNewCardToList(ICollection<string> result, string cardName, IReadOnlyList<string> list)
        {
            try
            {
                Console.WriteLine("Creating Card: {0}, count: {1}", cardName, list.Count);
                result.Add(string.Format(CultureInfo.InvariantCulture, "{0}\t{1}", cardName, list[0]));
                for (int i = 1; i < list.Count; i++)
                {
                    result.Add(list[i]);
                }            
            }
            catch (Exception ex)
            {
                Console.WriteLine("Creating Card: {0} has Exception: {1}", cardName, ex.InnerException);
            }
        }

        #region EventHandlers
        /// <summary>
        /// Each handler only stores its extractor's list; assigning the field is the signal that
        /// ends the matching spin loop.
        /// </summary>
        private void GetTCLOCALOnNotifyCompleteEvent(List<string> tclocal)
        {
            _tclocal = tclocal;
        }
        private void GetELSTNOnNotifyCompleteEvent(List<string> elstns)
        {
            _elstns = elstns;
        }
        private void GetWALLTHICKOnNotifyCompleteEvent(List<string> wallthick)
        {
            _wallthick = wallthick;
        }
        private void GetTDIAMOnNotifyCompleteEvent(List<string> tdiam)
        {
            _tdiam = tdiam;
        }
        private void GetCDTOWSTOnNotifyCompleteEvent(List<string> cdtowst)
        {
            _cdtowst = cdtowst;
        }
        private void GetCMTOWSTOnNotifyCompleteEvent(List<string> cmtowst)
        {
            _cmtowst = cmtowst;
        }
        private void GetTZORNTOnNotifyCompleteEvent(List<string> tzornt)
        {
            _tzornt = tzornt;
        }
        private void GetNOMATSOnNotifyCompleteEvent(List<string> nomats)
        {
            _nomats = nomats;
        }
        private void GetMATERIALOnNotifyCompleteEvent(List<string> material)
        {
            _material = material;
        }

        
        private void GetFOUNDSOnNotifyCompleteEvent(List<string> founds)
        {
            _boundaries = founds;
        }
        private void GetFOUNDDOFSOnNotifyCompleteEvent(List<string> founds)
        {
            _founddofs = founds;
        }
        private void GetFOUNDSTIFFSOnNotifyCompleteEvent(List<List<string>> stiffnesses)
        {
            _springs = stiffnesses;
        }
        
        private void GetFloodedOnNotifyCompleteEvent(List<string> floods)
        {
            _flooded = floods;
        }

        private void GetSTPMOnNotifyCompleteEvent(List<string> stpm)
        {
            _stpm = stpm;
        }

        private void GetMTPMOnNotifyCompleteEvent(List<string> mtpm)
        {
            _mtpm = mtpm;
        }

        

        #endregion
    }
}
