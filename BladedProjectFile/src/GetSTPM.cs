/*
 * Lists, as 1-based node numbers, the positions in NodeMasses that hold an entry. Start runs
 * ParseXml on a separate thread and raises NotifyCompleteEvent there with the result; ParseXml
 * itself is static and synchronous.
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
    public class GetSTPM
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
        /// Reads the super element, then returns a list of STPM entries: the numbers of the nodes that carry a mass, starts from 1, not 0!
        /// </summary>
        /// <param name="superElement"></param>
        public static List<string> ParseXml(SuperElement superElement)
        {
            try
            {
                var stpm = new List<string>();
                // A missing NodeMasses collection is logged and gives an empty list rather than an
                // exception.
                if (superElement.NodeMasses != null)
                {
                    Console.WriteLine(@"Node Masses: {0}", superElement.NodeMasses.ToList().Count);
                    for (var i = 0; i < superElement.NodeMasses.Count; i++)
                    {
                        // Null slots mark nodes without a mass and are left out, so NodeMasses of
                        // mass, null, mass yields "1" and "3".
                        if (superElement.NodeMasses[i] != null)
                        {
                            stpm.Add(string.Format(CultureInfo.InvariantCulture, "{0}", i + 1));
                        }
                    }
                }
                else
                {
                    Console.WriteLine(@"superElement.NodeMasses == null");
                }

                return stpm;
            }
            catch (Exception ex)
            {
                // Any exception drops the entries gathered so far and returns an empty list, so
                // callers cannot tell a failure from a model without masses.
                Console.WriteLine(@"Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                return new List<string>();
            }
        }
    }
}
