/*
 * Marks each pipe-section beam as flooded or not, from hydrodynamic concepts whose flooding
 * coefficient is about 1. Start runs ParseSuperElement on a new thread and passes the result to
 * NotifyCompleteEvent handlers on that thread. Each output line holds one flag written twice, in
 * Beams order.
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
    public class GetFLOODED
    {
        public delegate void NotifyComplete(List<string> floodedList);

        public event NotifyComplete NotifyCompleteEvent;

        public void Start(SuperElement superElement)
        {
            var t1 = new Thread(() => ThreadStarter(superElement));
            t1.Start();
        }

        void ThreadStarter(SuperElement superElement)
        {
            var returnList = ParseSuperElement(superElement);

            if (NotifyCompleteEvent != null)
            {
                NotifyCompleteEvent(returnList);
            }
        }

        public static List<string> ParseSuperElement(SuperElement superElement)
        {
            try
            {
                if (superElement.Concepts == null)
                {
                    Console.WriteLine("No concepts in model.");
                    return new List<string>();
                }
                // A concept counts as flooded when its first attribute's FloodingCoefficient is
                // within 0.01 of 1.0. For example, 0.995 counts and 0.98 does not. The list holds
                // the ExternalElementNumber of each such concept's first element.
                var floodedList = superElement.Concepts.Where(x => x.PropertyAttributes.OfType<HydrodynamicConceptPropertyAttributes>().Any()).Where
                    (y => Math.Abs(((HydrodynamicConceptPropertyAttributes) y.PropertyAttributes.First()).FloodingCoefficient - 1.0) < 0.01).Select(structureConcept => structureConcept.GetElements(superElement).First().ExternalElementNumber).ToList();

                floodedList.Sort();

                // With no flooded concepts, the result is an empty list rather than one "0 0" line
                // per beam.
                if (floodedList.Count <= 0)
                {
                    Console.WriteLine("No flooded elements");
                    return new List<string>();
                }
                var beams = superElement.Beams.Where(x => x.Section.GetType() == typeof(PipeSection));
                var returnString = new List<string>();
                foreach (var beam in beams)
                {
                    // A flooded beam gives "-1 -1" and any other pipe beam gives "0 0". Membership
                    // is tested against ElementNumber.
                    returnString.Add(string.Format(CultureInfo.InvariantCulture, "{0} {0}", floodedList.Contains(beam.ElementNumber) ? -1 : 0));
                }
                return returnString;
            }
            catch (Exception e)
            {
                // All exceptions, including failed casts or an empty element list, end here with
                // an empty list.
                Console.WriteLine("Exception in FLOODED:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                return new List<string>();
            }
        }
    }
}
