/*
 * Stores element results as two maps from an integer key to a list of values, one real and one
 * imaginary, on top of the component codes and names from BasicComponents. Print writes, for each
 * map that is not null, a heading, the component names and then one line per key. A null map is
 * skipped entirely.
 */
using System;
using System.IO;
using System.Collections.Generic;
using GALDALOR.Sesam.Commons.SifTool;
using GALDALOR.Sesam.Commons.IO;

namespace GALDALOR.Sesam.Commons.SifTool {
    /// <summary>
    /// Storage container for element results
    /// </summary>
    public class  ElementComponents : BasicComponents {
        private SortedDictionary<int, List<double>> realComponents;
        private SortedDictionary<int, List<double>> imagComponents;

        public ElementComponents() {

        }
        /// <summary>
        /// Both maps are kept by reference and either may be null; Print checks each one before
        /// writing it.
        /// </summary>
        public ElementComponents(List<int> componentCodes, List<String> components, SortedDictionary<int,List<double>> realComponents, SortedDictionary<int,List<double>> imagComponents) {
            SetBasicComponents(componentCodes, components);
            this.realComponents=realComponents;
            this.imagComponents=imagComponents;
        }

        public SortedDictionary<int, List<double>> RealComponents { 
            get { return realComponents; }
        }

        public SortedDictionary<int, List<double>> ImaginaryComponents {
            get { return imagComponents; }
        }

        /// <summary>
        /// Print all components stored in this instance to file for testing
        /// </summary>
        /// <param name="anSW">StreamWriter instance to output to</param>
        public void Print(StreamWriter anSW) {
            if (anSW!=null) {
                if (realComponents!=null) {
                    anSW.WriteLine(" Real Components");
                    PrintComponentNames(anSW);
                    PrintComponent(anSW, realComponents);
                }
                if (imagComponents!=null) {
                    anSW.WriteLine(" Imaginary Components");
                    PrintComponentNames(anSW);
                    PrintComponent(anSW, imagComponents);
                }
            }
        }
    	
        /// <summary>
        /// The map is a SortedDictionary, so lines come out in ascending key order. Each line holds
        /// the key followed by its values, three spaces apart. Example: key 12 with values 1.5 and
        /// 2 gives "   12   1.5   2 ". A null map would throw NullReferenceException, which is why
        /// Print checks first.
        /// </summary>
        protected void PrintComponent(StreamWriter anSW, SortedDictionary<int, List<double>> components) {
            if (anSW!=null) {
                foreach (KeyValuePair<int, List<double>> kv in components) {
                    anSW.Write("   "+kv.Key.ToString());                    
                    foreach (double db in kv.Value) {
                        anSW.Write("   "+db.ToString());
                    }
                    anSW.WriteLine(" ");
                }
            }
        }
    }
}
