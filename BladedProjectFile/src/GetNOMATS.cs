/*
 * Builds one tab-separated line per distinct pipe-section material: the quoted name, density,
 * Young's modulus and the shear modulus derived from it. Start runs ParseXml on a new thread and
 * delivers the lines through NotifyCompleteEvent on that thread. Lines keep the order in which
 * they first appear among the beams.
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
    public class GetNOMATS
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

        /// <summary>
        /// Computes shear modulus as E / (2(1 + ν)). For example, E 2.1e11 and ν 0.3 give about
        /// 8.07692E+10. A ratio within 1e-6 of zero returns 0 instead.
        /// </summary>
        private static double GetShear(double young, double poissons)
        {
            if (Math.Abs(poissons - 0.0) < 0.000001)
            {
                return 0.0;
            }
            return young/((poissons + 1) * 2);
        }

        public static List<string> ParseXml(SuperElement superElement)
        {
            try
            {
                var returnList = new List<string>();

                foreach (var material in superElement.Beams.Where(x => x.Section.GetType() == typeof(PipeSection)))
                {

                    // Numbers use five-decimal scientific notation with invariant culture, so a
                    // density of 7850 is written "7.85000E+03".
                    var newString = string.Format(CultureInfo.InvariantCulture, "'{0}'\t{1:0.00000E+00}\t{2:0.00000E+00}\t{3:0.00000E+00}", material.Material.Name, material.Material.Density, material.Material.YoungsModulus, GetShear(material.Material.YoungsModulus, material.Material.PoissonsRatio));
                    // Duplicates are dropped by comparing the whole formatted line. Materials that
                    // share a name but differ in any printed value still appear separately.
                    if (!returnList.Contains(newString))
                    {
                        returnList.Add(newString);
                    }
                }

                return returnList;
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                return new List<string>();
            }
        }
    }
}
