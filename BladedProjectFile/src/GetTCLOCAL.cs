/*
 * Writes the X, Y and Z coordinates of each node as one space-separated line, with each coordinate
 * formatted by Helper.GetDoubleInBladedFormat. Start runs ParseXml on a new thread and passes the
 * lines to NotifyCompleteEvent handlers on that thread. Output order follows Nodes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using GALDALOR.Sesam.Commons.ElementModel;

namespace BladedProjectFile
{
    public class GetTCLOCAL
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

                // Nodes is not checked for null. A null collection or null Position throws and is
                // handled by the catch.
                foreach (var node in superElement.Nodes)
                {
                    returnList.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", Helper.GetDoubleInBladedFormat(node.Position.X),
                        Helper.GetDoubleInBladedFormat(node.Position.Y),
                        Helper.GetDoubleInBladedFormat(node.Position.Z)));
                }
                return returnList;
            }
            catch (Exception e)
            {
                // Exceptions are logged with the method name and reported as an empty list, so
                // partial results are discarded.
                Console.WriteLine("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                return new List<string>();
            }
        }
    }
}
