/*
 * Holds a list of component codes and a list of component names, both set through the constructor
 * or SetBasicComponents. The lists are kept by reference, not copied, so later changes by the
 * caller show through the properties.
 */
using System;
using System.IO;
using System.Collections.Generic;
using GALDALOR.Sesam.Commons.SifTool;
using GALDALOR.Sesam.Commons.IO;

namespace GALDALOR.Sesam.Commons.SifTool {
     public class BasicComponents {
        private List<int> theComponentCodes;
        private List<String> theComponents;
        public BasicComponents() {
        }
        public BasicComponents(List<int> theComponentCodes, List<String> components) {
            SetBasicComponents(theComponentCodes, components);
        }
        protected void SetBasicComponents(List<int> theComponentCodes, List<String> components) {
            this.theComponentCodes=theComponentCodes;
            this.theComponents=components;
        }	
        public List<int> ComponentCodes{
            get { return theComponentCodes; }
        }
        public List<String> Components {
            get { return theComponents; }
        }
        /// <summary>
        /// Writes "Component Definition =" followed by every name, three spaces apart, on one line.
        /// Nothing is written when either the writer or the name list is null.
        /// </summary>
        protected void PrintComponentNames(StreamWriter anSW) {
            if (anSW!=null && theComponents!=null) {
                anSW.Write("Component Definition =");
                foreach (String s in theComponents) {
                    anSW.Write("   "+s);
                }
                anSW.WriteLine(" ");
            }
        }
        /// <summary>
        /// Gives other classes in the assembly access to the protected name printer.
        /// </summary>
        internal void PrintNames(StreamWriter anSW) {
            PrintComponentNames(anSW);
        }
    } 
}
