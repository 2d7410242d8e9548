/*
 * Holds the real and imaginary component values of one node. Print writes each list that is not
 * null as a labelled line. The vector getters split the real list into a translational triple
 * (indices 0–2) and a rotational triple (indices 3–5), so they need at least six real values.
 */
using System.IO;
using System.Collections.Generic;
using GALDALOR.Sesam.Commons.SifTool;
using GALDALOR.Sesam.Commons.IO;

namespace GALDALOR.Sesam.Commons.SifTool {
    public class NodeComponents {
        private List<double> realComponents;
        private List<double> imagComponents;

        public NodeComponents() {

        }

        public NodeComponents(List<double> realComponents, List<double> imagComponents) {
            this.realComponents=realComponents;
            this.imagComponents=imagComponents;
        }
        public void Print(StreamWriter anSW) {
            if (anSW!=null) {
                if (realComponents!=null) {
                    anSW.Write("Real Components =");
                    printComponent(anSW, ref realComponents);
                }
                if (imagComponents!=null) {
                    anSW.Write("Imag Components =");
                    printComponent(anSW, ref imagComponents);
                }
            }
        }
        /// <summary>
        /// Writes the values three spaces apart after the label already written, then ends the
        /// line; the list is not reassigned despite being passed by ref.
        /// </summary>
        private void printComponent(StreamWriter anSW, ref List<double> Comps) {
            if (anSW!=null) {
                foreach (double db in Comps) {
                    anSW.Write("   "+db.ToString());
                }
                anSW.WriteLine(" ");
            }
        }
        /// <summary>
        /// Fewer than three real values makes the List indexer throw ArgumentOutOfRangeException,
        /// and the rotational getter needs six.
        /// </summary>
        internal ComparableVector GetRealTranslationalComponentVector() {
            return new ComparableVector(realComponents[0], realComponents[1], realComponents[2]);
        }
        internal ComparableVector GetRealRotationalComponentVector() {
            return new ComparableVector(realComponents[3], realComponents[4], realComponents[5]);
        }
    }
}
