/*
 * Produces the quoted material name of each pipe-section beam, added twice in a row, so every beam
 * contributes two entries. Start runs ParseXml on a new thread and delivers the list through
 * NotifyCompleteEvent on that thread. Order follows Beams, and names are not deduplicated.
 */
using GALDALOR.Sesam.Commons.ElementModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace BladedProjectFile
{
    public class GetMATERIAL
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

                // Only sections whose runtime type is exactly PipeSection are included.
                foreach (var material in superElement.Beams.Where(x => x.Section.GetType() == typeof(PipeSection)))
                {
                    // The two identical entries per beam keep two lines per beam; removing one
                    // halves the list.
                    returnList.Add(string.Format("'{0}'", material.Material.Name));
                    returnList.Add(string.Format("'{0}'", material.Material.Name));
                }
                return returnList;
            }
            catch (Exception e)
            {
                // Exceptions, such as a null Material, are logged and produce an empty list.
                Console.WriteLine("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                return new List<string>();
            }
        }
    }
}
