/*
 * Builds one text line per pipe-section beam: the mean of the Y and Z drag coefficients from the
 * hydrodynamic concept keyed to that beam, written twice. Start runs ParseSuperElement on a new
 * thread and then raises NotifyCompleteEvent with the list on that worker thread.
 * ParseSuperElement can also be called directly and synchronously. Missing data or any exception
 * gives an empty list, not an error.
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
    public class GetCDTOWST
    {
        /// <summary>
        /// Handlers receive the finished list of formatted lines.
        /// </summary>
        public delegate void NotifyComplete(List<string> floodedList);

        public event NotifyComplete NotifyCompleteEvent;

        /// <summary>
        /// Each call starts its own thread and returns at once, keeping no handle. Callers learn of
        /// completion only through the event, so they should subscribe before calling Start.
        /// </summary>
        public void Start(SuperElement superElement)
        {
            var t1 = new Thread(() => ThreadStarter(superElement));
            t1.Start();
        }

        void ThreadStarter(SuperElement superElement)
        {
            var returnList = ParseSuperElement(superElement);

            // The handler runs on the worker thread, not on the thread that called Start.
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
                // Only the first concept's PropertyAttributes is checked. If Concepts is empty,
                // First throws, and the catch turns that into an empty list.
                if (superElement.Concepts.First().PropertyAttributes == null)
                {
                    Console.WriteLine("No properties attributes concepts in model.");
                    return new List<string>();
                }
                // Keys are the ExternalElementNumber of each concept's first element, and values
                // are read from DragCoefficientY. If two concepts share that key, ToDictionary
                // throws. If a concept's first attribute is not the hydrodynamic type, the cast
                // throws. Both cases end in the catch.
                var dragCoefficientX = superElement.Concepts.Where(x => x.PropertyAttributes.OfType<HydrodynamicConceptPropertyAttributes>().Any()).ToDictionary
                    (elem => elem.GetElements(superElement).First().ExternalElementNumber,
                    elem => ((HydrodynamicConceptPropertyAttributes)elem.PropertyAttributes.First()).DragCoefficientY);

                var dragCoefficientZ = superElement.Concepts.Where(x => x.PropertyAttributes.OfType<HydrodynamicConceptPropertyAttributes>().Any()).ToDictionary
                    (elem => elem.GetElements(superElement).First().ExternalElementNumber,
                    elem => ((HydrodynamicConceptPropertyAttributes)elem.PropertyAttributes.First()).DragCoefficientZ);

                

                if (dragCoefficientX.Count <= 0 || dragCoefficientZ.Count <= 0)
                {
                    Console.WriteLine("No Dragcoefficients defined");
                    return new List<string>();
                }
                if (dragCoefficientX.Count != dragCoefficientZ.Count)
                {
                    Console.WriteLine("Not the same number of Y and Z Dragcoefficients defined");
                    return new List<string>();
                }
                var returnString = new List<string>();
                // GetType equality matches PipeSection exactly, so beams with subclasses of it are
                // skipped. Output order follows Beams.
                var beams = superElement.Beams.Where(x => x.Section.GetType() == typeof(PipeSection));
                foreach (var beam in beams)
                {
                    // Beams are looked up by ElementNumber against keys taken from
                    // ExternalElementNumber. A beam missing from either dictionary still produces
                    // a line, set to zero.
                    if (dragCoefficientX.ContainsKey(beam.ElementNumber) && dragCoefficientZ.ContainsKey(beam.ElementNumber))
                    {
                        // Example: Y 0.7 and Z 0.9 give 0.8, written as "0.8 0.8" with invariant
                        // culture.
                        returnString.Add(string.Format(CultureInfo.InvariantCulture, "{0} {0}", (dragCoefficientX[beam.ElementNumber] + dragCoefficientZ[beam.ElementNumber]) / 2));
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
                // Errors are only logged, so callers see the same empty list as for a model with
                // no coefficients.
                Console.WriteLine("Exception in CDTOWST:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                return new List<string>();
            }
        }
    }
}
