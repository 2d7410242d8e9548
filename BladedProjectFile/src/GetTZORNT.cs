/*
 * Writes, per pipe-section beam, the X, Y and Z components of the first vector in its LocalZ as a
 * space-separated line. Start computes the list on a separate thread and delivers it through
 * NotifyCompleteEvent on that thread.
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
    public class GetTZORNT
    {
        public delegate void NotifyComplete(List<string> elstnsList);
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
        /// Reads the super element, returns list of TZORNT => local Z orientation of each tube member
        /// </summary>
        /// <param name="superElement"></param>
        public static List<string> ParseXml(SuperElement superElement)
        {
            try
            {
                var tzornt = new List<string>();
                var pipeBeams = superElement.Beams.Where(x => x.Section.GetType() == typeof(PipeSection));
                foreach (var beam in pipeBeams)
                {
                    // No format specifier is given, so components use default invariant
                    // formatting; the helper turns a near-zero component such as 1E-12 into "0"
                    // instead of "1E-12", and a vector (0, 0, 1) becomes "0 0 1". An empty LocalZ
                    // throws, and the catch returns an empty list.
                    tzornt.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", Helper.GetDoubleInBladedFormat(beam.LocalZ.First().X), Helper.GetDoubleInBladedFormat(beam.LocalZ.First().Y), Helper.GetDoubleInBladedFormat(beam.LocalZ.First().Z)));
                }

                return tzornt;
            }
            catch (Exception ex)
            {
                Console.WriteLine(@"Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                return new List<string>();
            }
        }
    }
}
