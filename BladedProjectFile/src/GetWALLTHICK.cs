/*
 * Computes the wall thickness of each pipe-section beam and writes it twice per line with five
 * decimals. Start runs the work on a new thread and raises NotifyCompleteEvent from it; ParseXml
 * can also be called on its own.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using GALDALOR.Sesam.Commons.ElementModel;

namespace BladedProjectFile
{
    public class GetWALLTHICK
    {
        public delegate void NotifyComplete(List<string> wallthickList);
        public event NotifyComplete NotifyCompleteEvent;

        public void Start(SuperElement superElement)
        {
            var thread = new Thread(() => ThreadStarter(superElement));
            thread.Start();
        }

        private void ThreadStarter(SuperElement superElement)
        {
            var blitz = ParseXml(superElement);
            if (NotifyCompleteEvent != null) NotifyCompleteEvent(blitz);
        }

        /// <summary>
        /// Reads the super element, then returns list of WALLTHICK => wall thickness
        /// Wallthick is half the difference between outer and inner diameter
        /// </summary>
        /// <param name="superElement"></param>
        public static List<string> ParseXml(SuperElement superElement)
        {
            try
            {
                var wallthick = new List<string>();
                // Filtering and ordering match the diameter and node-pair lists, so each output
                // line pairs with the same beam in those lists.
                var pipeBeams = superElement.Beams.Where(x => x.Section.GetType() == typeof(PipeSection));
                foreach (var beam in pipeBeams)
                {
                    var section = (PipeSection)beam.Section;
                    if (section != null)
                    {
                        // Math.Abs keeps the result positive even if the two diameters are stored
                        // the other way round: outer 0.50 and inner 0.46 give 0.02, written as
                        // "0.02000 0.02000".
                        var ss = Helper.GetDoubleInBladedFormat(Math.Abs(section.OuterDiameter - section.InnerDiameter) / 2.0);
                        wallthick.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.00000} {1:0.00000}", ss, ss));
                    }
                }

                return wallthick;
            }
            catch (Exception ex)
            {
                // Any exception empties the result, dropping lines built before the failure.
                Console.WriteLine(@"Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                return new List<string>();
            }
        }
    }
}
