/*
 * Produces one line per pipe-section beam giving its outer diameter twice, each with five
 * decimals. Start runs ParseXml on a new thread and passes the list to NotifyCompleteEvent from
 * that thread.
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
    public class GetTDIAM
    {
        public delegate void NotifyComplete(List<string> piepDiameterList);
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
        /// Reads the super element, then returns a list of TDIAM => Tube Diameter.
        /// Tdiam gets the outer diameter value
        /// </summary>
        /// <param name="superElement"></param>
        public static List<string> ParseXml(SuperElement superElement)
        {
            try
            {
                var tdiam = new List<string>();
                // GetELSTNS, GetTZORNT and GetWALLTHICK use the same filter and beam order, so
                // line i here lines up with line i of the node-pair, orientation and
                // wall-thickness lists.
                var pipeBeams = superElement.Beams.Where(x => x.Section.GetType() == typeof(PipeSection));
                foreach (var beam in pipeBeams)
                {
                    var section = (PipeSection)beam.Section;
                    // An outer diameter of 0.5 is written as "0.50000 0.50000"; magnitudes below
                    // 1E-10 become zero first.
                    if (section != null)
                        tdiam.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.00000} {1:0.00000}", Helper.GetDoubleInBladedFormat(section.OuterDiameter), Helper.GetDoubleInBladedFormat(section.OuterDiameter)));
                }

                return tdiam;
            }
            catch (Exception ex)
            {
                // On any exception the partial list is dropped and an empty one returned.
                Console.WriteLine(@"Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                return new List<string>();
            }
        }
    }
}
