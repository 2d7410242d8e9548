/*
 * Builds one text line per pipe-section beam: the mean of the Y and Z inertia coefficients from
 * the hydrodynamic concept keyed to that beam, written twice. Start runs ParseSuperElement on a
 * new thread and raises NotifyCompleteEvent with the result on that thread. The static method can
 * also be called directly. An absent Concepts collection, empty coefficient maps or any exception
 * all return an empty list.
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
    public class GetCMTOWST
    {
        public delegate void NotifyComplete(List<string> floodedList);
        
        public event NotifyComplete NotifyCompleteEvent;

        /// <summary>
        /// Starts an untracked thread per call, so the event must already have its handlers when
        /// Start is called.
        /// </summary>
        public void Start(SuperElement superElement)
        {
            Thread t1 = new Thread(() => ThreadStarter(superElement));
            t1.Start();
        }

        void ThreadStarter(SuperElement superElement)
        {
            var returnList = ParseSuperElement(superElement);

            // Handlers execute on the worker thread created by Start.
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
                // Keys are the ExternalElementNumber of each concept's first element, and values
                // are read from InertiaCoefficientY. A duplicate key, or a first attribute of
                // another type, throws and is handled by the catch.
                var inertiaCoefficientX = superElement.Concepts.Where(x => x.PropertyAttributes.OfType<HydrodynamicConceptPropertyAttributes>().Any())
                    .ToDictionary(elem => elem.GetElements(superElement).First().ExternalElementNumber, elem => ((HydrodynamicConceptPropertyAttributes) elem.PropertyAttributes.First()).InertiaCoefficientY);

                var inertiaCoefficientZ = superElement.Concepts.Where(x => x.PropertyAttributes.OfType<HydrodynamicConceptPropertyAttributes>().Any())
                    .ToDictionary(elem => elem.GetElements(superElement).First().ExternalElementNumber, elem => ((HydrodynamicConceptPropertyAttributes) elem.PropertyAttributes.First()).InertiaCoefficientZ);
                    

                if (inertiaCoefficientX.Count <= 0 || inertiaCoefficientZ.Count <= 0)
                {
                    Console.WriteLine("No Inertia Coefficients defined");
                    return new List<string>();
                }
                if (inertiaCoefficientX.Count != inertiaCoefficientZ.Count)
                {
                    Console.WriteLine("Not the same number of Y and Z Inertia Coefficients defined");
                    return new List<string>();
                }
                var returnString = new List<string>();
                // Only beams whose section type is exactly PipeSection are emitted, in Beams
                // order. The line count therefore equals the number of such beams.
                var beams = superElement.Beams.Where(x => x.Section.GetType() == typeof (PipeSection));
                foreach (var beam in beams)
                {
                    // Beams without entries keyed by their ElementNumber get "0 0" instead of
                    // being skipped, which keeps one line per pipe beam.
                    if (inertiaCoefficientX.ContainsKey(beam.ElementNumber) && inertiaCoefficientZ.ContainsKey(beam.ElementNumber))
                    {
                        // Example: Y 2.0 and Z 1.6 average to 1.8, giving "1.8 1.8".
                        returnString.Add(string.Format(CultureInfo.InvariantCulture, "{0} {0}", (inertiaCoefficientX[beam.ElementNumber]+inertiaCoefficientZ[beam.ElementNumber])/2));
                    }
                    else
                    {
                        returnString.Add(string.Format(CultureInfo.InvariantCulture, "{0} {0}", 0.0));
                    }
                }
                return returnString;
            }
            catch (Exception e)
            {
                // Failures are logged with the method name and swallowed, returning an empty list.
                Console.WriteLine("Exception in CMTOWST:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                return new List<string>();
            }
        }
    }
}
