/*
 * Turns each ground spring's stiffness matrix into a line of 0/1 flags, one per matrix row. A row
 * is flagged 1 when any of its entries is nonzero. Start runs ParseXml on a new thread and raises
 * NotifyCompleteEvent with the lines on that thread. A null GroundSprings gives an empty list.
 */
using GALDALOR.Sesam.Commons.ElementModel;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace BladedProjectFile
{
    public class GetFOUNDDOFS
    {
        public delegate void NotifyComplete(List<string> elstnsList);

        public event NotifyComplete NotifyCompleteEvent;

        /// <summary>
        /// Each call starts a separate, untracked thread, so handlers must be attached first.
        /// </summary>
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
                if (superElement.GroundSprings == null)
                {
                    return returnList;
                }
                foreach (var groundSpring in superElement.GroundSprings)
                {
                    var tempString = string.Empty;
                    // One flag is emitted per row, so a 6×6 matrix yields six flags.
                    for (var i = 0; i < groundSpring.StiffnessMatrix.StiffnessMatrix.GetLength(0); i++)
                    {
                        var allZeros = true;
                        for (var j = 0; j < groundSpring.StiffnessMatrix.StiffnessMatrix.GetLength(1); j++)
                        {
                            // Values no larger than 1e-9 in magnitude count as zero, so tiny
                            // numerical noise does not set a flag.
                            if (Math.Abs(groundSpring.StiffnessMatrix.StiffnessMatrix[i, j]) > 0.000000001)
                            {
                                allZeros = false;
                            }
                        }
                        if (allZeros)
                        {
                            tempString += 0;
                        }
                        else
                        {
                            tempString += 1;
                        }
                        // Every flag is followed by a space, so lines end with a trailing space.
                        // For example, rows 0–2 nonzero and rows 3–5 zero give "1 1 1 0 0 0 ".
                        tempString += " ";
                    }
                    returnList.Add(tempString);
                }
                return returnList;
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                return new List<string>();
            }
        }

        /// <summary>
        /// Returns 1 when index i is beyond DegreesOfFreedom or the code list, or when the code at
        /// i is positive. Otherwise it returns 0.
        /// </summary>
        private static int GetNodeBoundaryConditonCode(NodeBoundaryCondition boundaryConditonNode, int i)
        {
            if (boundaryConditonNode.DegreesOfFreedom <= i || boundaryConditonNode.NodeBoundaryConditonCodes.Count <= i)
            {
                return 1;
            }
            if (boundaryConditonNode.NodeBoundaryConditonCodes[i] > 0)
            {
                return 1;
            }
            return 0;
        }
    }
}
