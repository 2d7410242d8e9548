/*
 * Builds element-to-node and node-to-element maps for one super element from its GELMNT1 records,
 * once per instance. Element numbers are the 1-based record indices, not values taken from the
 * records. Until ComputeConnectivities has run, both map properties return null and
 * ContainersAreNotBuilt is true.
 */
#region Using directives

using System.Collections.Generic;

#endregion

namespace GALDALOR.Sesam.Commons.SifTool {
    /// <summary>
    /// Model connectivity. 
    /// </summary>
    internal class ModelConnectivity {
        
        #region Properties.
        public SortedDictionary<int, List<int>> ElementToNodeConnectivity {
            get { return this.elementToNode; }
        }

        public SortedDictionary<int, List<int>> NodeToElementConnectivity {
            get { return this.nodeToElement; }
        }

        public bool ContainersAreNotBuilt {
            get { return this.connectivityContainersAreNotBuilt; }
        }
        #endregion

        #region Internals.
        /// <summary>
        /// Method for computing element and node connectivities from SIF file.
        /// </summary>
        /// <param name="recordAdministrator">Data structure with all records from SIF file.</param>
        /// <param name="superElementReference">Value internal super element reference.</param>
        public void ComputeConnectivities(AdministrateDataRecord recordAdministrator, int superElementReference) {
            // After the first call, later calls do nothing even when a different super element
            // reference is passed.
            if (this.connectivityContainersAreNotBuilt) {
                SIFToolLowerCase.csel73(ref superElementReference);
                this.elementToNode = new SortedDictionary<int, List<int>>();
                this.nodeToElement = new SortedDictionary<int, List<int>>();
                int Nstat = 0;
                int NREF = 0;
                int[] IREF = new int[3];
                SIFToolLowerCase.gnrc73("GELMNT1", IREF, ref NREF, out Nstat);
                int result = Nstat;
                if (result > 0) {
                    for (int i = 0; i < result; i++) {
                        int element = i + 1;
                        IREF[0] = element;
                        SIFToolLowerCase.gres73(recordAdministrator, "GELMNT1", IREF, ref NREF, out Nstat);
                        // Records whose lookup status is not positive are skipped, so those
                        // element numbers are simply absent from both maps.
                        if (Nstat > 0) {
                            gElmnt1 ge = new gElmnt1();
                            ge.SetData(SuperElementRecordReader.SetSuperElementResults(recordAdministrator, superElementReference, "GELMNT1", Nstat));
                            List<int> nodes = ge.ElementNodes;
                            foreach (int node in nodes) {
                                List<int> aList = null;
                                // The existing list is taken out and re-added with the new
                                // element. Example: element 1 with nodes 10 and 11, then element 2
                                // with nodes 11 and 12, gives node 11 the list [1, 2]. A node
                                // listed twice in one element gets that element twice.
                                if (this.nodeToElement.TryGetValue(node, out aList)) {
                                    this.nodeToElement.Remove(node);
                                } else {
                                    aList = new List<int>();
                                }
                                aList.Add(element);
                                this.nodeToElement.Add(node, aList);
                            }
                            // The node list from the element record is stored as is, not copied.
                            this.elementToNode.Add(element, nodes);
                        }
                    }
                }
                this.connectivityContainersAreNotBuilt = false;
            }
        }
        #endregion

        #region Privates.
        bool connectivityContainersAreNotBuilt = true;
        SortedDictionary<int, List<int>> elementToNode;
        SortedDictionary<int, List<int>> nodeToElement;
        #endregion
    }
}
