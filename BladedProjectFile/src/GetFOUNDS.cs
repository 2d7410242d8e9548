/*
 * Lists the node number of every boundary-condition node as a string, logging each one to the
 * console. Start runs ParseXml on a new thread and hands the list to NotifyCompleteEvent handlers
 * on that thread. Output order follows BoundaryConditonNodes.
 */
using GALDALOR.Sesam.Commons.ElementModel;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace BladedProjectFile
{
    public class GetFOUNDS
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

                // BoundaryConditonNodes is not checked for null. If it is null, the loop throws
                // and the catch returns an empty list.
                foreach (var boundaryConditonNode in superElement.BoundaryConditonNodes)
                {
                    Console.WriteLine("FoundationNode: {0}", boundaryConditonNode.NodeNumber);
                    // Only the number is written, one entry per node, with no deduplication.
                    returnList.Add(string.Format("{0}", boundaryConditonNode.NodeNumber));
                }
                return returnList;
            }
            catch (Exception e)
            {
                // Any exception is logged and reported as an empty list.
                Console.WriteLine("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                return new List<string>();
            }
        }
    }
}
