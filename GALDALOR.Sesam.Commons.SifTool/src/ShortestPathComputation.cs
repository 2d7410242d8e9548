/*
 * Searches the model's node graph outward from P1 towards P2, where two nodes are neighbours when
 * they share an element in the connectivity maps. Nodes are taken from a priority queue keyed by
 * straight-line distance to P2. Each taken node other than P1 is read from the record
 * administrator, GNODE data then GCOORD coordinates, and appended to the returned list. Discovered
 * neighbours are read for GCOORD only, so they can be ranked. The search ends once P2 turns up as
 * a neighbour of a taken node.
 */
using System;
using System.Collections.Generic;
using GALDALOR.Commons.Geometry;
using GALDALOR.Sesam.IO;

namespace GALDALOR.Sesam.Commons.SifTool
{
    internal class ShortestPathComputation
    {
        /// <summary>
        /// Supplies the node-to-element and element-to-node maps that decide which nodes are
        /// neighbours.
        /// </summary>
        ModelConnectivity connectivityContainers;
        /// <summary>
        /// One record administrator is created per instance and reused by every gres73 read in
        /// Dijkstra.
        /// </summary>
        AdministrateDataRecord recordAdministrator;

        internal ShortestPathComputation(ModelConnectivity connectivityContainers)
        {
            this.connectivityContainers = connectivityContainers;
            this.recordAdministrator = new AdministrateDataRecord();
        }

        /// <summary>
        /// Reverses numeric order: (0, 5) gives 1, (5, 0) gives -1 and equal values give 0, so a
        /// smaller distance compares as greater in the queue.
        /// </summary>
        private static int PriorityQueueComparer(double x, double y)
        {
            int result = 0;

            if (x < y)
            {
                result = 1;
            }
            else if (x > y)
            {
                result = -1;
            }

            return result;
        }

        internal List<ResultNode> Dijkstra(int superElementReference, ResultNode P1, ResultNode P2)
        {
            int nErr = 0;
            int Ifatal = 1;
            // Only buffer[0] is used here; it is set to the node number before each gres73 read.
            int[] buffer = new int[3];

            // Initialization

            int numberOfNodes = this.connectivityContainers.NodeToElementConnectivity.Count;

            // Indexed by node number minus one, so node numbers are taken to run from 1 to the
            // count of the node-to-element map. A value of 0 marks a node not yet seen; otherwise
            // it holds the node it was reached from, and a taken node holds its own number.
            int[] NextNode = new int[numberOfNodes];

            double distanceEndPoints = P1.NodeCoordInComparablePointForm().DistanceToPoint(
                                                                P2.NodeCoordInComparablePointForm());

            List<ResultNode> Path2T1 = new List<ResultNode>();

            PriorityQueue<int, double> priorityQueue = new PriorityQueue<int, double>(
                                                            new Comparison<double>(PriorityQueueComparer));

            for (int i = 0; i < numberOfNodes; i += 1)
            {
                NextNode[i] = 0;

                // Every node starts ranked by the P1–P2 distance, so a discovered node is weighed
                // by comparing its own distance to P2 against that value. For example, with P1–P2
                // = 10, a neighbour 7 from P2 compares as greater than the unseen nodes.
                priorityQueue.Enqueue(i + 1, distanceEndPoints);
            }

            // reset source distance to 0
            priorityQueue.Remove(P1.InternalNodeNumber);
            // Remove followed by Enqueue is how a queued node's priority is changed; here it gives
            // P1 priority 0.
            priorityQueue.Enqueue(P1.InternalNodeNumber, 0);

            bool found = false;
            while (priorityQueue.Count > 0)
            {
                PriorityQueueItem<int, double> first = priorityQueue.Dequeue();

                int currentINode = first.Value;

                ResultNode currentResultNode = null;

                // P1 is already a complete result node, so it is not read again and is not added
                // to the returned list.
                if (currentINode == P1.InternalNodeNumber)
                {
                    currentResultNode = P1;
                }
                else
                {
                    currentResultNode = new ResultNode();

                    buffer[0] = currentINode;

                    // The same buffer serves the GNODE read and then the GCOORD read; the nErr
                    // from each read is handed to SetSuperElementResults.
                    SIFToolLowerCase.gres73(this.recordAdministrator, "GNODE", buffer, ref Ifatal, out nErr);

                    currentResultNode.SetData(SuperElementRecordReader.SetSuperElementResults(
                                                                this.recordAdministrator,
                                                                superElementReference,
                                                                "GNODE",
                                                                nErr));

                    SIFToolLowerCase.gres73(this.recordAdministrator, "GCOORD", buffer, ref Ifatal, out nErr);

                    currentResultNode.SetNodalCoordinates(SuperElementRecordReader.SetSuperElementResults(
                                                                this.recordAdministrator,
                                                                superElementReference,
                                                                "GCOORD",
                                                                nErr));
                    Path2T1.Add(currentResultNode);
                }

                List<int> currentElementList = null;

                // A node with no entry leaves the list null and the foreach below would throw, so
                // every taken node is expected to be in the map.
                this.connectivityContainers.NodeToElementConnectivity.TryGetValue(currentINode, out currentElementList);

                // Marking the node before its neighbours are scanned keeps it from being queued
                // again as a neighbour of itself through its own elements.
                NextNode[currentINode - 1] = currentINode;

                foreach (int ICont9 in currentElementList)
                {
                    List<int> currentNodeList = null;

                    this.connectivityContainers.ElementToNodeConnectivity.TryGetValue(ICont9, out currentNodeList);

                    foreach (int ICont1 in currentNodeList)
                    {
                        // Only nodes never seen are handled, so each node's predecessor and
                        // priority are set at first discovery and are not changed later.
                        if (NextNode[ICont1 - 1] == 0)
                        {
                            // Clearing the queue ends the while loop, after this break leaves the
                            // node list and the found check leaves the element list.
                            if (ICont1 == P2.InternalNodeNumber)
                            {
                                found = true;
                                priorityQueue.Clear();
                                break;
                            }

                            NextNode[ICont1 - 1] = currentINode;

                            // A neighbour gets only its number and coordinates, enough to measure
                            // its distance to P2; its GNODE data is read only if it is taken
                            // later.
                            ResultNode tempResultNode = new ResultNode();
                            tempResultNode.SetInternalNodeNumber(ICont1);

                            buffer[0] = ICont1;

                            SIFToolLowerCase.gres73(this.recordAdministrator, "GCOORD", buffer, ref Ifatal, out nErr);

                            tempResultNode.SetNodalCoordinates(SuperElementRecordReader.SetSuperElementResults(
                                                                this.recordAdministrator,
                                                                superElementReference,
                                                                "GCOORD",
                                                                nErr));

                            double distance = P2.NodeCoordInComparablePointForm().DistanceToPoint(
                                                                tempResultNode.NodeCoordInComparablePointForm());

                            // Replaces the neighbour's starting priority with its straight-line
                            // distance to P2.
                            priorityQueue.Remove(ICont1);
                            priorityQueue.Enqueue(ICont1, distance);

                        }
                    }

                    if (found)
                    {
                        break;
                    }
                }
            }

            // If P2 is never found as a neighbour, the loop runs until the queue is empty and
            // every taken node is in the list.
            return Path2T1;
        }
    }
}
