/*
 * Builds one text line per pipe-section beam holding its first and last node numbers, counted from
 * 1. Start runs ParseXml on a new thread and passes the list to NotifyCompleteEvent from that
 * thread; ParseXml can also be called directly.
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
    public class GetELSTNS
    {
        public delegate void NotifyComplete(List<string> elstnsList);
        public event NotifyComplete NotifyCompleteEvent;

        public void Start(SuperElement superElement)
        {
            // The thread is not joined, so Start returns at once and the result reaches the caller
            // only through the event.
            var thread = new Thread(() => ThreadStarter(superElement));
            thread.Start();
        }

        private void ThreadStarter(SuperElement superElement)
        {
            var blitz = ParseXml(superElement);
            if (NotifyCompleteEvent != null) NotifyCompleteEvent(blitz);
        }

        /// <summary>
        /// Reads the super element, then returns a list of ELSTNS (first and last node of each tube member), starts from 1, not 0!
        /// </summary>
        /// <param name="superElement"></param>
        public static List<string> ParseXml(SuperElement superElement)
        {
            try
            {
                var elstns = new List<string>();
                // GetType equality matches PipeSection itself and not derived section types; a
                // beam with a null Section throws here, and the catch returns an empty list.
                foreach (var beam in superElement.Beams.Where(x => x.Section.GetType() == typeof(PipeSection)))
                {
                    if (beam.Section is PipeSection)
                    {
                        // Middle nodes are skipped: NodeIndices 4, 7, 9 give "5 10".
                        elstns.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1}", beam.NodeIndices.First() + 1, beam.NodeIndices.Last() + 1));
                    }
                }

                return elstns;
            }
            catch (Exception ex)
            {
                Console.WriteLine(@"Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                return new List<string>();
            }
        }
    }
}
