/*
 * Reduces each node mass entry to a single value: the average of its first three components. Start
 * runs ParseXml on a new thread and raises NotifyCompleteEvent with the resulting strings on that
 * thread. A null NodeMasses collection gives an empty list and a console message.
 */
using GALDALOR.Sesam.Commons.ElementModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace BladedProjectFile
{
    public class GetMTPM
    {
        public delegate void NotifyComplete(List<string> elstnsList);

        public event NotifyComplete NotifyCompleteEvent;

        public void Start(SuperElement superElement)
        {
            var t1 = new Thread(() => ThreadStarter(superElement));
            t1.Start();
        }

        private void ThreadStarter(SuperElement superElement)
        {
            var returnList = ParseXml(superElement);

            if (NotifyCompleteEvent != null)
            {
                NotifyCompleteEvent(returnList);
            }
        }

        public static List<string> ParseXml(SuperElement superElement)
        {
            try
            {
                var returnList = new List<string>();
                if (superElement.NodeMasses != null)
                {
                    Console.WriteLine("Node Masses: {0}", superElement.NodeMasses.ToList().Count);
                    // Entries are read by index in stored order.
                    for (var i = 0; i < superElement.NodeMasses.Count; i++)
                    {
                        var nodeMass = superElement.NodeMasses[i];
                        // Null entries are skipped without a placeholder, so the output can have
                        // fewer lines than NodeMasses.
                        if (nodeMass != null)
                        {
                            // Example: components 3, 3 and 6 average to 4, formatted with
                            // invariant culture as "4".
                            returnList.Add(string.Format(CultureInfo.InvariantCulture, "{0}", (nodeMass[0] + nodeMass[1] + nodeMass[2]) / 3.0));
                        }
                    }
                }
                else
                {
                    Console.WriteLine("superElement.NodeMasses == null");
                }

                return returnList;
            }
            catch (Exception e)
            {
                // Any exception during reading or formatting is logged and turns into an empty
                // list.
                Console.WriteLine("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                return new List<string>();
            }
        }
    }
}
